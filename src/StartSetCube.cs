/*
 * Colors the "CubeToSet" objects at Start from per-color shares. CalculatePercOfOccurence turns
 * percOfOccurence from fractions into cube counts in place. SetBigVerges then grows one patch per
 * bigVerge entry from a random start cube through grid neighbours, colors it with one tag and
 * lowers that color's remaining count. percOfOccurence, cubeTagDisponible and cubeMaterials are
 * read by shared index, with 0, 1 and 2 standing for "Red", "Green" and "Blue".
 */
using UnityEngine;
using System.Collections.Generic;

public class StartSetCube : MonoBehaviour {

	GameObject[] cubesToSetArray;
	public Material[] cubeMaterials;
	public string[] cubeTagDisponible;
	public float[] percOfOccurence;
	public int[] bigVerge;
	List<GameObject> cubesToSet = new List<GameObject>();
	List<GameObject> cubesOfVergeAlreadySet = new List<GameObject>();
	static Dictionary<string, int> gs;
	static Dictionary<string, int> gt;

	void Start () {
		cubesToSetArray = GameObject.FindGameObjectsWithTag("CubeToSet");

		for(int i = 0; i <  cubesToSetArray.Length; i++){
			cubesToSet.Add(cubesToSetArray[i]);
		}
		CalculatePercOfOccurence();
		SetBigVerges();
	}

	void CalculatePercOfOccurence(){
		int blockRemaining = cubesToSet.Count;
		float totalOccurence = 0;
		for(int i = 0; i < percOfOccurence.Length; i++){
			totalOccurence += percOfOccurence[i];
		}
		// Float sums such as 0.33 + 0.33 + 0.34 may miss 1 by a rounding error, which is allowed.
		if(Mathf.Abs(totalOccurence - 1) > 0.001f){
			Debug.LogError("Total perc Ocurrence != 1 (in startCube)");
		}

		for(int i = 0; i < percOfOccurence.Length; i++){
			// Counts come from rounding each share; for example, 10 cubes at 0.33, 0.33 and 0.34
			// give 3, 3 and 3, and the leftover 1 goes to index 0, which becomes 4.
			percOfOccurence[i] = Mathf.RoundToInt(percOfOccurence[i] * blockRemaining);
		}

		for(int i = 0; i < percOfOccurence.Length; i++){
			blockRemaining -= (int)percOfOccurence[i];
		}

		// Any rounding surplus or shortfall falls entirely on the first color.
		if(blockRemaining > 0){
			while(blockRemaining != 0){
				percOfOccurence[0] ++;
				blockRemaining --;
			}
		}
		if(blockRemaining < 0){
			while(blockRemaining != 0){
				percOfOccurence[0] --;
				blockRemaining ++;
			}
		}
	}

	void SetBigVerges(){
		for(int i = 0; i < bigVerge.Length; i++){

			List<GameObject> cubesInVerge = new List<GameObject>();
			GameObject cubeToCheckFrom = GetACubeForVerge();
			string cubeTag = ChooseColorOfCube();
			cubesInVerge.Add(cubeToCheckFrom);
			// Each of the bigVerge[i] tries adds at most one new cube, so a patch holds at most
			// bigVerge[i] + 1 cubes; a failed or repeated pick adds nothing.
			for(int j = 0; j < bigVerge[i]; j++){
				// Any cube of the patch, the last added included, can grow it.
				GameObject nextStartCube = GetNeighborCube(cubesInVerge, cubesInVerge[Random.Range(0, cubesInVerge.Count)]);
				if(!cubesInVerge.Contains(nextStartCube) && nextStartCube != null){
					cubesInVerge.Add(nextStartCube);
				}
			}
			for(int j = 0; j < cubesInVerge.Count; j++){
				// SetType changes the tag to the color, so GetNeighborCube, which accepts only
				// "CubeToSet" cubes, skips these cubes in later patches.
				SetType(cubeTag, cubesInVerge[j]);
				cubesToSet.Remove(cubesInVerge[j]);
				cubesOfVergeAlreadySet.Add(cubesInVerge[j]);

				switch(cubeTag){
				case "Red":
					percOfOccurence[0] --;
					break;
				case "Green":
					percOfOccurence[1] --;
					break;
				case "Blue":
					percOfOccurence[2] --;
					break;
				default:
					break;
				}

			}
		}
	}

	GameObject GetNeighborCube(List<GameObject> cubesInVerge, GameObject cubeToCheckFrom){

		float xToCheck = cubeToCheckFrom.transform.position.x;
		float yToCheck = cubeToCheckFrom.transform.position.y;
		// One axis is drawn per call: 1 tries along x and -1 along y, with each try stepping one
		// cell either way from the start cube.
		int plusOrMinus = RandomMinusPlus();
		
		Vector2 posTocheck = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(new Vector2(xToCheck, yToCheck));
		
		GameObject neighborCube = null;

		// CHECK IF THE RANDOM POINT CONTAINS A CUBE TO SET, IF NOT TRYING 25 TIMES TO GET ONE (to avoid freeze)

		// Only a neighbour counts, never the start cube's own point; null if none is found.
		for(int i = 0; neighborCube == null && i < 25; i++){
			if(plusOrMinus == 1){
				xToCheck = cubeToCheckFrom.transform.position.x + RandomMinusPlus();
			}
			else{
				yToCheck = cubeToCheckFrom.transform.position.y + RandomMinusPlus();
			}
			posTocheck = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(new Vector2(xToCheck, yToCheck));

			CubeState foundCube = Singleton<GridManager>.Instance.gridPoints[new Vector3(posTocheck.x, posTocheck.y, 0)].CubeItContains;
			neighborCube = foundCube != null && foundCube.transform.tag == "CubeToSet" ? foundCube.gameObject : null;
		}

		return neighborCube;
	}

	void SetType(string typeOfCube, GameObject cubeToSet){
		// Tags other than the three colors are set without changing the material.
		cubeToSet.transform.tag = typeOfCube;
		switch(typeOfCube){
		case "Red":
			cubeToSet.GetComponent<Renderer>().material = cubeMaterials[0];
			break;
		case "Green":
			cubeToSet.GetComponent<Renderer>().material = cubeMaterials[1];
			break;
		case "Blue":
			cubeToSet.GetComponent<Renderer>().material = cubeMaterials[2];
			break;
		default:
			break;
		}
	}

	string ChooseColorOfCube(){
		int i = 0;
		string tag;
		int randomNum = Random.Range(0, cubeTagDisponible.Length);
		tag = cubeTagDisponible[randomNum];
		// Draws again up to 10 times while the drawn color has no count left; after that the last
		// draw is returned even if it is used up.
		while(percOfOccurence[randomNum] <= 0 && i < 10){
			i++;
			randomNum = Random.Range(0, cubeTagDisponible.Length);
			tag = cubeTagDisponible[randomNum];
		}
		return tag;
	}

	GameObject GetACubeForVerge(){
		// The upper bound is exclusive, so any cube in cubesToSet can be picked as a start.
		GameObject cubeToStart = cubesToSet[Random.Range(0, cubesToSet.Count)];
		if(cubesOfVergeAlreadySet.Count > 0){
			float closestCube = 1000;
			for(int i = 0; i < cubesOfVergeAlreadySet.Count; i++){
				if(Vector3.Distance(cubeToStart.transform.position, cubesOfVergeAlreadySet[i].transform.position) < closestCube){
					closestCube = Vector3.Distance(cubeToStart.transform.position, cubesOfVergeAlreadySet[i].transform.position);
				}
			}
		}
		return cubeToStart;
	}

	int RandomMinusPlus(){
		// Range(0, 2) gives 0 or 1, mapped to -1 or 1 with equal chance.
		int i = Random.Range(0, 2);
		if(i == 1){
			i = 1;
		}
		else if(i == 0){
			i = -1;
		}
		return i;
	}
	
	void Update () {

	}
}
