/*
 * Surrounds the cubes of the given combos with destructable blocks. For each cube, the grid cells
 * directly left, above, right and below that hold no cube each get a DestructableCube placed on
 * the grid, one every 0.1 seconds. The effect is destroyed once every cube has been handled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GreenEffect : CubeEffect {

	ComboMain comboRef;

	bool AlreadyPlayed;

	Vector3[] direction;

	List<CubeState> cubeToAffect = new List<CubeState>();

	public override void ActivateEffectSpecific(HashSet<ComboMain> Combos){

		foreach(ComboMain combo in Combos){
			foreach(CubeState cube in combo.cubesInCombo){
				cubeToAffect.Add(cube);
			}	

		}

		direction = new Vector3[4];
		direction[0] = new Vector3(-1,0,0);
		direction[1] = new Vector3(0,1,0);
		direction[2] = new Vector3(1,0,0);
		direction[3] = new Vector3(0,-1,0);

		StartCoroutine(SpawnGrayBoxAllRound());

	}

	IEnumerator SpawnGrayBoxAllRound(){

		Vector3 LastSpawn = cubeToAffect[Random.Range(0,cubeToAffect.Count)].truePosition;

		for(int i = 0; i < cubeToAffect.Count; i ++){
			Vector3 posForSpawn = cubeToAffect[i].truePosition;
			for(int j = 0; j < direction.Length; j++){
				Vector3 posAround = posForSpawn+direction[j];

				GridPoint gridPointRef;
				// Only positions that are keys of gridPoints and hold no cube are filled.
				if(GridManager.Instance.gridPoints.TryGetValue(posAround,out gridPointRef) && gridPointRef.CubeItContains == null){
					GameObject destructuable = Instantiate(Singleton<PowerUpManager>.Instance.DestructableCube,posAround,Quaternion.identity) as GameObject;
					destructuable.GetComponent<DestructableCube>().PutOnGrid();
					// The pause comes only after an actual spawn, so skipped cells cost no time.
					yield return new WaitForSeconds(0.1f);
				}
			}
		}

		DestroyEffect();
	}

}
