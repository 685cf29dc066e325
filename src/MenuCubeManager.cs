/*
 * Restores each player's set of menu cubes to where they stood at Start, clearing their grid cells
 * and tearing down combos linked to them. Start records positions in cube order, and
 * ResetPlayersBlock relies on cubes and originalPos sharing indices.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Cube manager of the menu cube.
/// </summary>
public class MenuCubeManager : Singleton < MenuCubeManager>  {

	public SetOfCubesPerPlayer [] setOfCubesPerPlayer;

	public bool test;
	public int testPlayer = 1;

	void Start () {

		for (int i = 0; i < setOfCubesPerPlayer.Length; i++) {
			for (int j = 0; j < setOfCubesPerPlayer[i].cubes.Count; j++) {
				setOfCubesPerPlayer[i].originalPos.Add (setOfCubesPerPlayer[i].cubes[j].transform.position);
			}
		}
	}

	void Update(){

		// Setting test in the inspector triggers one reset of testPlayer on the next frame, then
		// clears itself.
		if (test) { 
			ResetPlayersBlock (testPlayer);
			test = false;
		}
	}

	public void ResetBlocks (int player) {
		StartCoroutine (DelayBeforeReset (player));
	}

	/// <summary>
	/// The reset runs before the first yield, so it completes inside the ResetBlocks call.
	/// </summary>
	private IEnumerator DelayBeforeReset (int player) {

		ResetPlayersBlock (player);

		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Three passes: clear cells and combos, reset each cube and take it off the grid, then move it
	/// back and add it to the grid. player indexes setOfCubesPerPlayer directly.
	/// </summary>
	void ResetPlayersBlock (int player) {

		SetOfCubesPerPlayer target = setOfCubesPerPlayer [player];

		for (int i = 0; i < target.cubes.Count; i++) {

			Singleton<GridManager>.Instance.gridPoints [target.originalPos [i]].CubeItContains = null;
			
			ComboMain ComboOnCube = target.cubes [i].hisCombo;
			
			if (ComboOnCube != null) {
				
				if (Singleton<ComboManager>.Instance.listOfActiveCombos.Contains (ComboOnCube)) {
					Singleton<ComboManager>.Instance.listOfActiveCombos.Remove (ComboOnCube);
					
					ComboOnCube.SetComboOff (false);
				}
				
				if (ComboOnCube != null) {
					Destroy (ComboOnCube.gameObject);
				}
				
			}
			
			ComboMain cubeComboLast = target.cubes [i].hisComboLast; 
		
			if ( cubeComboLast != null) {
				
				// Only a combo found in the inactive list has its monster destroyed; the combo
				// object is destroyed either way.
				if (Singleton<ComboManager>.Instance.listOfInactiveCombos.Contains (cubeComboLast)) {
					Singleton<ComboManager>.Instance.listOfInactiveCombos.Remove (cubeComboLast);

					if (cubeComboLast.GetComponent<ComboMonster>()) {
						cubeComboLast.GetComponent<ComboMonster>().DestroyMonster();
					}
				}
				
				if (cubeComboLast != null) {
					Destroy (cubeComboLast.gameObject);
				}
			}
			
		}

		for (int i = 0; i < target.cubes.Count; i++) {
			
			target.cubes [i].ResetToViringCube ();
			Singleton<SetCubeAtStartTemp>.Instance.DirectSet (target.cubes [i], "Red", false);

			if (target.cubes [i].isOnGrid) {
				Singleton<GridManager>.Instance.RemoveCubeOffGrid (target.cubes [i]);
			}
		}
		
		
		for (int i = 0; i < target.cubes.Count; i++) {

			target.cubes [i].moveThrowRef.enabled = false;
			target.cubes [i].transform.position = target.originalPos[i];
			target.cubes[i].AddCubeToGrid(false, target.originalPos[i]);
		}



	}
	
	[System.Serializable]
	public class SetOfCubesPerPlayer {

		public List<CubeState> cubes = new List<CubeState> ();
		internal List<Vector3> originalPos = new List<Vector3> ();

	}

}
