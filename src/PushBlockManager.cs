/*
 * Pushes a set of grid cubes one cell in a direction, moving only the chains that are not stopped
 * by a cube outside the set. PushBlock splits the set into chains with the recursive
 * CheckInDirectionForBlock, which reports through the shared cubesBeingVerified list and isBlocked
 * flag that PushBlock reads right after each call. Every free cube leaves the grid before any is
 * re-added at its shifted cell. Each is then tweened there, clears a pick-up in its path and
 * carries along any player on that cell.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PushBlockManager : Singleton<PushBlockManager> {

	/// <summary>
	/// Reset at the start of each push; a chain that runs into an already judged cube takes that
	/// cube's verdict.
	/// </summary>
	List<CubeState> cubesBlocked = new List<CubeState>();
	List<CubeState> cubesNotBlocked = new List<CubeState>();
	List<CubeState> cubesInComboCopy = new List<CubeState>();
	List<CubeState> cubesBeingVerified = new List<CubeState>();
	HashSet<CubeState> cubesToBePushed = new HashSet<CubeState>();
	bool isBlocked;
	public LayerMask playerSquashMask;

	public void PushBlock(Vector3 direction, HashSet<CubeState> blocksToPush){

		// START PUSHING SOUND
		Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.MakeComboSound, false);

		cubesBlocked = new List<CubeState>();
		cubesNotBlocked = new List<CubeState>();
		cubesInComboCopy = new List<CubeState>();
		cubesToBePushed = new HashSet<CubeState>();

		Vector3 directionTmp = direction;

		cubesToBePushed.UnionWith(blocksToPush);
		cubesInComboCopy = blocksToPush.ToList();

		int blocksCount = 0;
		// Each pass judges one whole chain and drops its cubes from the copy. The index wraps to 0
		// once it passes the end of the shrinking list, and 300 passes cap the loop.
		for (int i = 0; cubesInComboCopy.Count > 0 && i < 300; i++) {
			isBlocked = false;
			cubesBeingVerified = new List<CubeState>();
			if(blocksCount > cubesInComboCopy.Count - 1){
				blocksCount = 0;
			}
			CheckInDirectionForBlock(cubesInComboCopy[blocksCount], directionTmp);
			if(isBlocked){
				for (int j = 0; j < cubesBeingVerified.Count; j++) {
					cubesBlocked.Add(cubesBeingVerified[j]);
					cubesInComboCopy.Remove(cubesBeingVerified[j]);
				}
			}
			else{
				for (int j = 0; j < cubesBeingVerified.Count; j++) {
					cubesNotBlocked.Add(cubesBeingVerified[j]);
					cubesInComboCopy.Remove(cubesBeingVerified[j]);
				}
			}
			blocksCount++;
		}

		// Clearing all free cubes first means a cube stepping into a cell that another cube of its
		// chain is leaving does not find that cell taken.
		for (int i = 0; i < cubesNotBlocked.Count; i++) {
			cubesNotBlocked[i].RemoveCubeFromGrid();
		}

		for (int i = 0; i < cubesNotBlocked.Count; i++) {
			Vector3 newPosition = new Vector3(cubesNotBlocked[i].truePosition.x + directionTmp.x, cubesNotBlocked[i].truePosition.y + directionTmp.y);
			Vector3 finalPosition = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(newPosition);
			cubesNotBlocked[i].AddCubeToGrid(false, finalPosition);
			// When the grid adjusted the point, the cube first jumps to one step behind the new
			// cell; direction (1,0) and final cell (0,2) put it at (-1,2) before the tween.
			if(newPosition != finalPosition){
				cubesNotBlocked[i].transform.position = new Vector3(finalPosition.x - directionTmp.x, finalPosition.y - directionTmp.y, 0);
			}

			// DO THE MOVE
			iTween.MoveTo(cubesNotBlocked[i].gameObject, iTween.Hash("time", 0.5f, "position", finalPosition, "easetype", iTween.EaseType.spring));

			// DESTROY PU IF STILL THERE
			Vector3 posToSeeIfPU = Vector3.Normalize(cubesNotBlocked[i].truePosition - cubesNotBlocked[i].gameObject.transform.position);
			// The ray runs 0.7 units from the cube's current position toward its truePosition.
			Ray ray = new Ray(cubesNotBlocked[i].gameObject.transform.position, posToSeeIfPU);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 0.7f)) {
				if(hit.collider.gameObject.GetComponent<PickUpPU>()){
					hit.collider.gameObject.GetComponent<PickUpPU>().Despawn();
				}
			}


			List<GameObject> playerToPush = PlayerOnGrid(finalPosition);
			if(playerToPush.Count > 0){
				for (int j = 0; j < playerToPush.Count; j++) {
					playerToPush[j].GetComponent<PlayerSquash>().MovePlayer(finalPosition, directionTmp);
				}
			}
		}
	}

	/// <summary>
	/// Gathers objects on layer 9 that overlap a sphere of radius 0.1 at the point; PushBlock
	/// expects each to carry PlayerSquash.
	/// </summary>
	List<GameObject> PlayerOnGrid(Vector3 testPos){
		List<GameObject> gos = new List<GameObject>();
		Collider[] hitColliders = Physics.OverlapSphere(testPos, 0.1f);
		
		for (int i = 0; i < hitColliders.Length; i++) {
			if(hitColliders[i].gameObject.layer == 9){
				gos.Add(hitColliders[i].gameObject);
			}
		}
		
		return gos;
	}

	/// <summary>
	/// Recursive: adds the cube, then follows the next grid cell. The chain is blocked by a cube
	/// outside the pushed set or already found blocked; it is free on an empty cell, a cube
	/// already found free, or a cube of this chain (a whole row or column turning round).
	/// </summary>
	void CheckInDirectionForBlock(CubeState cube, Vector3 direction){
		// Make the point to verify
		cubesBeingVerified.Add(cube);
		Vector3 newPosition = new Vector3(cube.truePosition.x + direction.x, cube.truePosition.y + direction.y);
		newPosition = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(newPosition);
		// The adjusted point is indexed without a ContainsKey check, so it must be a grid key.
		if(Singleton<GridManager>.Instance.gridPoints[newPosition].CubeItContains != null){
			CubeState nextCubeInGrid = Singleton<GridManager>.Instance.gridPoints[newPosition].CubeItContains;
			if(!cubesToBePushed.Contains(nextCubeInGrid) || cubesBlocked.Contains(nextCubeInGrid)){
				isBlocked = true;
			}
			else{
				if(cubesNotBlocked.Contains(nextCubeInGrid) || cubesBeingVerified.Contains(nextCubeInGrid)){
					isBlocked = false;
				}
				else{
					CheckInDirectionForBlock(nextCubeInGrid, direction);
				}
			}
		}
		else{
			isBlocked = false;
		}
	}
}
