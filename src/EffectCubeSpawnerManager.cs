/*
 * In power-up mode, spawns special cubes at intervals drawn at random between TimeInterval.x and
 * TimeInterval.y. Each spawn picks an unused spawn point whose 3x3 area on the grid holds no cube.
 * It shows a marker there for three seconds, then checks the cap and the cell again before
 * instantiating a power-up prefab chosen by a random tag and registering it on the grid.
 * currentNumOfSpecial counts placed specials against maxSpecialAllowed, and PUbox lowers it when
 * one is picked up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class EffectCubeSpawnerManager : Singleton<EffectCubeSpawnerManager> {

	//This manager spawn somme special cube

	 
 	void Start () {

 		// Disabling stops Update and so the timed spawns, but the rest of Start still runs and
 		// SpawnSpecial can still be started from outside.
 		if(!Singleton<GameModeManager>.Instance.isPowerUp){
 			enabled = false;
 		}
			
		// The eight neighbours plus the centre, used to require a clear 3x3 area around a spawn
		// point.
		allDir = new Vector3[9];
		allDir[0] = new Vector3(-1,0,0);
		allDir[1] = new Vector3(-1,1,0);
		allDir[2] = new Vector3(0,1,0);
		allDir[3] = new Vector3(1,1,0);
		allDir[4] = new Vector3(1,0,0);
		allDir[5] = new Vector3(1,-1,0);
		allDir[6] = new Vector3(0,-1,0);
		allDir[7] = new Vector3(-1,-1,0);
		allDir[8] = new Vector3(0,0,0);

		timeBetweenSpawn = Random.Range(TimeInterval.x,TimeInterval.y);
		time = Time.time;

	}

 	void Update () {

 		if(testSpawn){
			StartCoroutine(SpawnSpecial());
			testSpawn = false;
 		}

 		if(Time.time - time >= (timeBetweenSpawn)){

 			StartCoroutine(SpawnSpecial());			
 			timeBetweenSpawn = Random.Range(TimeInterval.x,TimeInterval.y);
 			time = Time.time;
 		}

		// Pressing Y sets testSpawn, which the next Update turns into an extra spawn outside the
		// timer.
		if(Input.GetKeyDown(KeyCode.Y)){

			testSpawn = true;

		}


 	}

 	List<Transform> SpawnPointsAvailable = new List<Transform>();

	Vector3[] allDir;
	public Transform[] SpawnPoints;
	public Vector2 TimeInterval;
	public float PointsInterval;
	public GameObject TestPreSpawn;
	public GameObject TestSpawn;

	public int maxSpecialAllowed;
	internal int currentNumOfSpecial;

	public bool testSpawn = false;

	float time;
	float timeBetweenSpawn;

	public IEnumerator SpawnSpecial() {

		if(currentNumOfSpecial >= maxSpecialAllowed){
			yield break;
		}

		// When two or fewer points remain, the pool is refilled from all SpawnPoints, so points
		// are drawn without repeat until the pool is nearly used up.
		if(SpawnPointsAvailable.Count <= 2){
			SpawnPointsAvailable.Clear();
			SpawnPointsAvailable = SpawnPoints.ToList();
		}


		Vector3 posForSpawn = Vector3.zero;
		bool canSpawn = false;
		int tryCount = 0;

		bool spawnPointApproved = false;

		// Each attempt removes its picked point from the pool whether or not it passes, so a
		// refused point is not tried again until the next refill.
		while(!canSpawn && tryCount < SpawnPoints.Length){
			tryCount++;

			canSpawn = true;
			int randomPick = Random.Range(0,SpawnPointsAvailable.Count);

			// With an empty pool Random.Range(0,0) returns 0, which this check catches, ending the
			// spawn.
			if(randomPick >= SpawnPointsAvailable.Count || randomPick <0 || SpawnPointsAvailable.Count == 0){
				yield break;
			}

			posForSpawn = SpawnPointsAvailable[randomPick].position;


			SpawnPointsAvailable.Remove(SpawnPointsAvailable[randomPick]);

			for(int i = 0; i < allDir.Length; i++){
				Vector3 posToTest = posForSpawn+allDir[i];

				if(GridManager.Instance.gridPoints.ContainsKey(posToTest)){
					if(GridManager.Instance.gridPoints[posToTest].CubeItContains != null){
						canSpawn = false;
						break;
					}
				}else{
					// A neighbour that is not a grid key is passed through
					// SeeIfPointToCheckIsOutOfGrid and tested again at the returned point.
					posToTest = GridManager.Instance.SeeIfPointToCheckIsOutOfGrid(posToTest);
					if(GridManager.Instance.gridPoints.ContainsKey(posToTest) && GridManager.Instance.gridPoints[posToTest].CubeItContains != null){
						canSpawn = false;
						break;
					}
				}
			}

			if(canSpawn){
				spawnPointApproved = true;
			}
		}

		// If every attempt found an occupied cell, nothing spawns this time.
		if(!spawnPointApproved){
			yield break;
		}
			
		GameObject spawnAnim = Instantiate(TestPreSpawn,posForSpawn,Quaternion.identity) as GameObject;
		// The cell can fill during the marker's three seconds, so it is tested again below.
		yield return new WaitForSeconds(3);

		Destroy(spawnAnim);

		// The cap is checked again too, as another spawn may have ended its wait meanwhile.
		if(currentNumOfSpecial >= maxSpecialAllowed || GridManager.Instance.gridPoints.ContainsKey(posForSpawn) && GridManager.Instance.gridPoints[posForSpawn].CubeItContains != null){
			yield break;
		}

		GameObject puSelected = GetPU();
		if(puSelected == null){
			Debug.LogError("PU returned NULL");
			yield break;
		}
		GameObject newSpecialCube = Instantiate(puSelected,posForSpawn,Quaternion.identity) as GameObject;
		GridManager.Instance.SetCubeStatusRelativeToGrid(newSpecialCube.gameObject.GetComponent<CubeState>(),false,newSpecialCube.transform.position);

		// The count rises only after a cube is actually placed.
		currentNumOfSpecial ++;

	}


	GameObject GetPU(){

		GameObject prefabToReturn = null;

		// A random entry of SpecialEffectCubesTag decides the power-up, and GetPu turns that tag
		// into a prefab; a null result is logged and the spawn is dropped.
		string tagToCheck = Singleton<GameModeManager>.Instance.SpecialEffectCubesTag[Random.Range(0,Singleton<GameModeManager>.Instance.SpecialEffectCubesTag.Count)];

		prefabToReturn = Singleton<PowerUpManager>.Instance.GetPu(tagToCheck);	

		return prefabToReturn;
	}
	
	
}
