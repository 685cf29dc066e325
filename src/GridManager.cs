/*
 * Builds a dictionary of grid cells between two marker transforms, records which cubes sit on
 * which cell, and mirrors the minimum column and row onto the opposite edge with clone cubes.
 * StartGrid must run first: it fills gridPoints, snaps cubes already in the scene to cells, draws
 * optional lines and, 0.1 seconds later, spawns the clones. Afterwards cubes enter and leave cells
 * through SetCubeStatusRelativeToGrid and RemoveCubeOffGrid, which keep a cell's clone in step
 * with it, and SeeIfPointToCheckIsOutOfGrid wraps points that cross an edge. Cell keys are the
 * bottom-left marker plus whole offsets, with z of 0, so lookups need positions on that lattice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GridManager : Singleton < GridManager > {

	public LayerMask cubesLayer;
	public bool CreateGrid = true;
    public bool seeGridPoints = false;

	public Material VisualGridMaterial;
	public Color GridColor;

	/// <summary>
	/// Grid bounds from the markers: x holds the minimum and y the maximum coordinate on that axis.
	/// </summary>
	internal Vector2 minMaxX;
	internal Vector2 minMaxY;

    /// <summary>
    /// One entry per cell, keyed by its position; keys must match exactly, so callers pass rounded
    /// or snapped positions.
    /// </summary>
    public Dictionary<Vector3, GridPoint> gridPoints = new Dictionary<Vector3, GridPoint>();

	public HashSet<MoveThrow> MoveThrowCubes = new HashSet<MoveThrow>();
	public bool cloneX = true;
	public bool cloneY = true;
	public GameObject clonePrefab;

	internal bool isCharacterSelection = false;

	void OnApplicationQuit(){
	}
    void Awake () {

		// Markers are looked up by name only when the top-right one is unassigned; the bottom-left
		// one is then replaced too.
		if (GridMarkerTopRight == null) {
			GridMarkerTopRight = GameObject.Find("GridMarker_TopRight").transform;
			GridMarkerBottomLeft = GameObject.Find ("GridMarker_BotLeft").transform;
		}

		// Extra GridManager instances only log a warning; none is removed.
		GridManager[] list = FindObjectsOfType ( typeof(GridManager) ) as GridManager[];
		if( list.Length > 1 )
		{
			Debug.LogWarning("PROBLEM HOUSTON");

		}
	}
	public Transform GridMarkerBottomLeft;
	public Transform GridMarkerTopRight;

	Vector3[] dir;

	void Start(){
		// Eight neighbour offsets, clockwise from the left; SetCubeStatusRelativeToGrid scales
		// them into search rings, so Start must have run before a cube lands on an occupied cell.
		dir = new Vector3[8];
		dir[0] = new Vector3 (-1, 0 , 0);
		dir[1] = new Vector3 (-1, +1 , 0);
		dir[2] = new Vector3 (0, +1 , 0);
		dir[3] = new Vector3 (+1, +1 , 0);
		dir[4] = new Vector3 ( +1, 0 , 0);
		dir[5] = new Vector3 ( +1, -1 , 0);
		dir[6] = new Vector3 (0, -1 , 0);
		dir[7] = new Vector3 ( -1 , -1 , 0);
	}

	/// <summary>
	/// Cells must exist before cubes are detected on them, and clones are spawned last, after a
	/// delay, once cells are filled.
	/// </summary>
	public void StartGrid(){

		isCharacterSelection = Singleton<GridManager>.Instance.isCharacterSelection;

		SetGrid();
		DetectCubesOnGrid ();
		if (CreateGrid) {
			CreateVisualGrid ();
		}

		Singleton<SetCubeAtStartTemp>.Instance.StartSetCube ();

		StartCoroutine ("CreateCloneDelay");
	}

	IEnumerator CreateCloneDelay (){

		yield return new WaitForSeconds (0.1f);

		CreateClones ();


	}

	/// <summary>
	/// One horizontal line per row, taken from the points in the minimum column, and one vertical
	/// line per column, from the points in the minimum row; each is shifted half a cell to run
	/// between centres, extends 3 units past the grid and sits 5 units further along z.
	/// </summary>
	void CreateVisualGrid(){

		foreach (KeyValuePair<Vector3, GridPoint> point in gridPoints) {

			if (point.Key.x == minMaxX.x ) {
				GameObject go = new GameObject ();
				go.AddComponent<LineRenderer> ();
				LineRenderer lr = go.GetComponent<LineRenderer> ();
				lr.material = VisualGridMaterial;
				lr.SetWidth ( 0.01f , 0.01f);
				lr.SetColors (GridColor, GridColor);
				lr.SetVertexCount (2);

				lr.SetPosition (0, new Vector3 (point.Key.x - 3, point.Key.y + 0.5f ,point.Key.z + 5));
				lr.SetPosition (1, new Vector3 (minMaxX.y +3, point.Key.y + 0.5f, point.Key.z+5));
			}
			if (point.Key.y == minMaxY.x) {
				GameObject go = new GameObject ();
				go.AddComponent<LineRenderer>();
				LineRenderer lr = go.GetComponent<LineRenderer>();
				lr.material = VisualGridMaterial;
				lr.SetWidth ( 0.01f , 0.01f);
				lr.SetColors (GridColor, GridColor);
				lr.SetVertexCount (2);
				
				lr.SetPosition (0, new Vector3 (point.Key.x - 0.5f , point.Key.y - 3f  ,point.Key.z + 5));
				lr.SetPosition (1, new Vector3 (point.Key.x - 0.5f, minMaxY.y + 3f  , point.Key.z + 5));
			}
		}
	}


	
	void CreateClones () {
		
		if (cloneX)
			CreateClonesForOneAxe(minMaxX, true);
		
		if (cloneY)
			CreateClonesForOneAxe(minMaxY, false);

	}

	/// <summary>
	/// Copies one edge onto the opposite edge. With CheckX, minMaxX (0,10) and minMaxY (0,6), i
	/// runs 1 to 5 and cell (0,i) gets a clone at (10,i); otherwise cell (i,0) gets a clone at
	/// (i,6) for i from 1 to 9. Corner cells get no clone.
	/// </summary>
	void CreateClonesForOneAxe( Vector2 minMax, bool CheckX ){

		Vector3 oldPoint;
		Vector3 newPoint;

		int length;

		if (CheckX)
			length = (int)minMaxY.y;
		else
			length = (int)minMaxX.y;


		for (int i = 1; i < length; i++) {


			if (CheckX) {

				oldPoint = new Vector3 (minMax.x, minMax.x + i, 0) ; 
				newPoint = new Vector3 (minMax.y, minMax.x + i, 0); 	
			}
			else {

		
				oldPoint = new Vector3 (minMax.x + i  , minMax.x, 0); 	
				newPoint = new Vector3 (minMax.x + i, minMax.y, 0); 
			}


			// Both cells must exist and the target must still be empty, so a cell that already
			// holds a cube or clone is not given another.
			if (!gridPoints.ContainsKey (oldPoint))
				continue;
			if (!gridPoints.ContainsKey (newPoint))
				continue;

			if (gridPoints [newPoint].CubeItContains != null)
				continue;

			// Links run both ways: the child cell points to its parent, the parent cell records
			// its clone and passes it to any cube it holds; SetStatus runs after every link is
			// set.
			GameObject cloneCube = Instantiate (clonePrefab, newPoint, Quaternion.identity) as GameObject;
			cloneCube.transform.position = newPoint;
			cloneCube.GetComponent<CubeClone> ().ParentPointPos = oldPoint;
			cloneCube.GetComponent<CubeClone> ().ParentPoint = gridPoints [oldPoint];
			gridPoints [newPoint].CubeItContains = cloneCube.GetComponent<CubeState> ();
			gridPoints [newPoint].isCloneChild = true;
			gridPoints [newPoint].GridPointParent = gridPoints [oldPoint];

			gridPoints [oldPoint].isCloneParent = true;
			gridPoints [oldPoint].CloneChild = cloneCube.GetComponent<CubeClone> ();
			if (gridPoints [oldPoint].CubeItContains != null) {
				gridPoints [oldPoint].CubeItContains.cloneCube = cloneCube.GetComponent<CubeClone> ();
			}
			cloneCube.GetComponent<CubeClone> ().SetStatus ();
		}
	}
    void SetGrid()
    {
		// The camera-based sizes are overwritten below; the counts used come from the markers and
		// include both edges: markers at (0,0) and (10,6) give 11 columns and 7 rows.
		float pushDown = 0.5f;
		int CamHeight = Mathf.RoundToInt(Camera.main.orthographicSize * 2) +1;
		int CamWidth = Mathf.RoundToInt(Camera.main.orthographicSize * Camera.main.pixelWidth/Camera.main.pixelHeight * 2) +1;
	
		CamHeight = (int) (GridMarkerTopRight.position.y + 1 - GridMarkerBottomLeft.position.y);; 
		CamWidth = (int)  (GridMarkerTopRight.position.x + 1 - GridMarkerBottomLeft.position.x);; ;

		minMaxX = new Vector2 (GridMarkerBottomLeft.position.x, GridMarkerTopRight.position.x);
		minMaxY = new Vector2 (GridMarkerBottomLeft.position.y, GridMarkerTopRight.position.y);

		// With those sizes, integer division puts the camera at x 5 and y 3 + 0.5 - 1 = 2.5.
		if (isCharacterSelection) {
			Camera.main.transform.position = new Vector3 (CamWidth/2,CamHeight/2+pushDown-1 ,Camera.main.transform.position.z);
		}
		for (int i = 0; i < CamHeight ; i++) {
				for (int j = 0; j < CamWidth ; j++) {

				// Dictionary.Add throws on an existing key, so this must run on an empty
				// dictionary.
				gridPoints.Add (new Vector3 (GridMarkerBottomLeft.position.x + j, GridMarkerBottomLeft.position.y + i ,0), new GridPoint (new Vector3 (GridMarkerBottomLeft.position.x + j, GridMarkerBottomLeft.position.y + i, 0))); 
			}
		}
    }

	void DetectCubesOnGrid(){

		foreach  (KeyValuePair<Vector3, GridPoint> point in gridPoints ) {

			List <Transform> cubeDetected = new List<Transform>();
			// A cube on cubesLayer within 0.3 of a cell centre counts as lying on that cell.
			Collider[] hitColliders = Physics.OverlapSphere(point.Key, 0.3f , cubesLayer);

			for (int i = 0; i < hitColliders.Length ; i++ ) {

				cubeDetected.Add (hitColliders[i].transform);

			}

			// Two or more cubes on one cell are all destroyed; the count stays above one, so the
			// single-cube branch is skipped.
			if ( cubeDetected.Count > 1){

				for (int s =0 ; s < cubeDetected.Count ; s++){
					Destroy (cubeDetected[s].gameObject);
				}
			}

			if ( cubeDetected.Count == 1) {
				cubeDetected [0].transform.position = point.Key;
				point.Value.CubeItContains = cubeDetected[0].GetComponent<CubeState>();
				point.Value.CubeItContains.isOnGrid = true;
				point.Value.CubeItContains.isActive = true;
				point.Value.CubeItContains.truePosition = cubeDetected [0].transform.position;
			}
		}

	}
	
	/// <summary>
	/// Empties the cube's cell and returns the cube the caller should move. On a clone cell the
	/// real cube lives on the parent cell, so that cube is returned, the parent emptied and its
	/// clone refreshed. truePosition must be a key of gridPoints.
	/// </summary>
	public CubeState RemoveCubeOffGrid (CubeState cubeToAffect) {



		CubeState cubeToMove = cubeToAffect;

		if (gridPoints [cubeToAffect.truePosition].isCloneChild) {

			cubeToMove = gridPoints[cubeToAffect.truePosition].GridPointParent.CubeItContains;
			gridPoints [cubeToAffect.truePosition].GridPointParent.CubeItContains = null;
			gridPoints [cubeToAffect.truePosition].GridPointParent.CloneChild.SetStatus();

			Debug.LogWarning ("SUPPOSED TO WORK DAMN");

		} else {
			gridPoints [cubeToAffect.truePosition].CubeItContains = null;
		}

		// A cell that owns a clone refreshes it so the clone reflects the emptied cell.
		if (gridPoints [cubeToAffect.truePosition].isCloneParent) {
			gridPoints [cubeToAffect.truePosition].CloneChild.SetStatus ();
		}

		return cubeToMove;

	}
	  
	/// <summary>
	/// Puts a cube on the cell nearest newPos, or on a nearby free cell when that one is taken,
	/// then queues match tests and squashes players on the cell or its clone.
	/// </summary>
	public void SetCubeStatusRelativeToGrid (CubeState cubeToAffect, bool checkAdjacents , Vector3 newPos) {

		// The maximum column and row hold clones, so a cube landing there is stored on the
		// opposite edge: with minMaxX (0,10), (9.6, 3.2) rounds to (10,3) and becomes (0,3).
		newPos = new Vector3 (Mathf.RoundToInt (newPos.x), Mathf.RoundToInt (newPos.y), 0);

		if (newPos.x == minMaxX.y)
			newPos = new Vector3 (minMaxX.x, newPos.y, newPos.z);

		if (newPos.y == minMaxY.y)
			newPos = new Vector3 (newPos.x, minMaxY.x, newPos.z);
		
		cubeToAffect.truePosition = newPos;
		
		cubeToAffect.GetComponent<Collider>().isTrigger = false;

		// Another cube holds the cell, so both are renamed and a free cell is searched outward
		// from newPos.
		if (gridPoints[cubeToAffect.truePosition].CubeItContains != null && gridPoints[cubeToAffect.truePosition].CubeItContains != cubeToAffect) {
			
			Debug.LogError ("Cube empile wth");
			cubeToAffect.transform.name = "cubeAdded";

			gridPoints[cubeToAffect.truePosition].CubeItContains.transform.name = "cubeWasThere";
			
			Vector3 nextPoint = new Vector3 ( -1, -1, -1);
			Vector3 point = newPos;
			int RadiusLimit = 1;
			int limit = 0;
			// A ring counts only if wrapping leaves the point unchanged. The loop ends when a free
			// cell is found or after 100 rings.
			while (nextPoint == new Vector3 ( -1, -1, -1) && limit < 100 ) {
				// Each ring tests only the eight offsets in dir times the radius, in order; at
				// radius 2 from (3,3) it starts with (1,3), then (1,5), and the first empty cell
				// wins.
				for (int i = 0; i < dir.Length ; i++ ) {
					
					Vector3 newPointToCheck = point + (dir[i] * RadiusLimit);
					Vector3 newPointOut = newPointToCheck;
					newPointToCheck = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(newPointToCheck);
					
					if (newPointOut == newPointToCheck) {
						
						GridPoint CheckCube;
						if (Singleton<GridManager>.Instance.gridPoints.TryGetValue (newPointToCheck, out CheckCube)) {
							if (CheckCube.CubeItContains == null) {
								nextPoint = newPointToCheck;
								break;
							}
						}
					}
				}
				RadiusLimit++;
				limit++;
			}
			// If no free cell was found, the cube is not placed.
			if (nextPoint != new Vector3 ( -1, -1, -1))
				Singleton<GridManager>.Instance.SetCubeStatusRelativeToGrid (cubeToAffect, checkAdjacents, nextPoint);
			
			return;
		}
        
		gridPoints[cubeToAffect.truePosition].CubeItContains = cubeToAffect ;
        cubeToAffect.isOnGrid = true;
		
		// The clone takes the cube's tag before SetStatus so it shows the new cube.
		if ( gridPoints[newPos].isCloneParent ) {

			gridPoints[newPos].CloneChild.tag =  cubeToAffect.tag;
			gridPoints[newPos].CloneChild.SetStatus ();
		}

		// Cubes tagged Solidified are never queued for match checks.
		if (checkAdjacents && cubeToAffect.transform.tag != "Solidified")
	  		Singleton<CheckAdjacentManager>.Instance.CubesToTestMatch.Add (cubeToAffect);
		
		// Players at the clone's position are squashed as well, but both calls pass the cube's own
		// truePosition and direction.
		List<GameObject> player = new List<GameObject> (PlayerOnGrid (newPos));
		if (player.Count > 0) {
			for (int i = 0; i < player.Count; i++){
				player[i].GetComponent<PlayerSquash>().Squash (cubeToAffect.truePosition, cubeToAffect.direction);
			}
		}
		
		if ( gridPoints[newPos].isCloneParent ) {
			player.Clear();
			player  = new List<GameObject> (PlayerOnGrid (gridPoints[newPos].CloneChild.transform.position));
			
			if (player.Count > 0) {
				for (int i = 0; i < player.Count; i++){
					player[i].GetComponent<PlayerSquash>().Squash (cubeToAffect.truePosition, cubeToAffect.direction);
				}
			}
		}
		
	}


	/// <summary>
	/// No layer mask is given, so every collider within 0.1 is tested and only objects on layer 9
	/// are kept.
	/// </summary>
	List<GameObject> PlayerOnGrid (Vector3 testPos){

		List<GameObject> PlayersCaught = new List<GameObject> ();
		Collider[] places = Physics.OverlapSphere (testPos, 0.1f);
		for (int i = 0; i < places.Length; i++) {
			if (places [i].gameObject.layer == 9) {
				PlayersCaught.Add (places [i].gameObject);
			}
		}
		return PlayersCaught;
	}

	/// <summary>
	/// Wraps a point that left the grid. For a non-corner point the maximum column and row count as
	/// outside: with minMaxX (0,10), x of -1 becomes 9 and x of 10 or 11 becomes 0; y wraps the
	/// same way.
	/// </summary>
	public Vector3 SeeIfPointToCheckIsOutOfGrid (Vector3 pointToCheck) {
		
		// A corner here means x is 0 or the maximum and y is 0 or the maximum; no test in the
		// corner branch can then hold, so a corner is returned unchanged.
		bool isCorner = false;
		
		if (pointToCheck.x == 0) {
			if (pointToCheck.y == 0 || pointToCheck.y == minMaxY.y ) {
				isCorner = true;
			}
		}
		if (pointToCheck.x == minMaxX.y) {
			if (pointToCheck.y == 0 || pointToCheck.y == minMaxY.y ) {
				isCorner = true;
			}
		}
		
		if (!isCorner) {
			if (pointToCheck.x < 0) {
				pointToCheck = new Vector3 (minMaxX.y - 1, pointToCheck.y, pointToCheck.z);
			}
			else if (pointToCheck.x > (minMaxX.y - 1)) {
				pointToCheck = new Vector3 (0, pointToCheck.y, pointToCheck.z);
			}
			
			if (pointToCheck.y  < 0) {
				pointToCheck = new Vector3 (pointToCheck.x, minMaxY.y - 1, pointToCheck.z);
			}
			else if (pointToCheck.y > (minMaxY.y -1)) {
				pointToCheck = new Vector3 ( pointToCheck.x, 0, pointToCheck.z);
			}
			
			
			if (gridPoints[pointToCheck].isCloneChild) {
				
				
				if (pointToCheck.x == (minMaxX.y)) {
					pointToCheck = new Vector3 (minMaxX.x, pointToCheck.y, pointToCheck.z);
				}
				if (pointToCheck.y == (minMaxY.y)) {
					pointToCheck = new Vector3 (pointToCheck.x, minMaxY.x, pointToCheck.z);
				}
			}
		} else {
			if (pointToCheck.x < 0) {
				pointToCheck = new Vector3 (minMaxX.y , pointToCheck.y, pointToCheck.z);
			}
			else if (pointToCheck.x > (minMaxX.y)) {
				pointToCheck = new Vector3 (0, pointToCheck.y, pointToCheck.z);
			}
			
			if (pointToCheck.y  < 0) {
				pointToCheck = new Vector3 (pointToCheck.x, minMaxY.y , pointToCheck.z);
			}
			else if (pointToCheck.y > minMaxY.y) {
				pointToCheck = new Vector3 ( pointToCheck.x, 0, pointToCheck.z);
			}
		}
		
		return pointToCheck;
	}

    /// <summary>
    /// Cells are emptied first and refilled afterwards, so a cube moving back to its start cannot
    /// meet another cube that has not yet left it. Clone cells keep their clones, which follow
    /// their parent cells.
    /// </summary>
    public void ResetLevelLayout()
    {
        List<CubeState> listToDestroy = new List<CubeState>();

        // Clone cells are skipped so a parent's cube is not gathered twice. RemoveCubeOffGrid's
        // own code changes GridPoint fields, not the dictionary, so the loop can keep enumerating.
        foreach (GridPoint gridPoint in gridPoints.Values)
        {
            if (gridPoint.CubeItContains != null && !gridPoint.isCloneChild)
            {
                listToDestroy.Add(gridPoint.CubeItContains);
                RemoveCubeOffGrid(gridPoint.CubeItContains);
            }
        }

        for (int i = 0; i < listToDestroy.Count; i++)
        {
            // checkAdjacents is false, so resetting queues no match tests.
            SetCubeStatusRelativeToGrid(listToDestroy[i], false, listToDestroy[i].StartPosition);
            listToDestroy[i].transform.position = listToDestroy[i].StartPosition;
        }
    }
		
	void OnDrawGizmosSelected() {
        
        // Colour shows each cell's role, checked in this order: clone parent yellow, clone child
        // red, occupied magenta, empty white and smaller.
        if (seeGridPoints && gridPoints.Count > 0)
        {
            foreach (KeyValuePair<Vector3, GridPoint> point in gridPoints)
            {
                if (point.Value.isCloneParent)
                {
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawSphere(point.Key, 0.2f);
                }
                else if (point.Value.isCloneChild)
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawSphere(point.Key, 0.2f);
                }
                else if (point.Value.CubeItContains != null)
                {
                    Gizmos.color = Color.magenta;
                    Gizmos.DrawSphere(point.Key, 0.2f);
                }
                else
                {
                    Gizmos.color = Color.white;
                    Gizmos.DrawSphere(point.Key, 0.1f);
                }
            }
        }
	}

	/// <summary>
	/// Pause and Unpause only flip isActive on each registered MoveThrow.
	/// </summary>
	public void Pause () {
		foreach (var item in MoveThrowCubes) {
			item.isActive = false;
		}
	}
	
	public void Unpause () {
		foreach (var item in MoveThrowCubes) {
			item.isActive = true;
		}
	}

	public void DestroyThrowingCubes(){

		// The set is copied to a list before destroying and is not cleared here.
		List<GameObject> cubeList = new List<GameObject> ();

		foreach (var item in MoveThrowCubes) {
			cubeList.Add(item.gameObject);
		}
		for (int i = 0; i < cubeList.Count; i++) {
			Destroy (cubeList[i].gameObject);
		}
	}

}


/// <summary>
/// One grid cell: the cube on it and, on mirrored edges, links between a parent cell and its clone
/// cell.
/// </summary>
public class GridPoint {
	
	public CubeState CubeItContains;
    internal bool isCloneParent;
	internal bool isCloneChild;
	internal GridPoint GridPointParent;
	internal CubeClone CloneChild;
    internal Vector3 truePosition;
	
	/// <summary>
	/// The parameter is a Vector2, so z is dropped and truePosition ends with z of 0.
	/// </summary>
	public GridPoint (Vector2 truePositionToSet) {
		truePosition = truePositionToSet;
	}
}
