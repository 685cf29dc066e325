/*
 * Rerolls the colours of the given combos' cubes. switchCounterMax times, every switchInterval
 * seconds, each cube still in a combo gets a random tag from tagOfAvaiableBlocks through DirectSet
 * and plays a quick pump animation; then the effect ends. With the defaults that is four rerolls
 * over one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RedEffect: CubeEffect {

	ComboMain comboRef;

	public int switchCounterMax = 4;
	public float switchInterval = 0.25f;
	int switchCounter;

	List<string> typeOfTagActual = new List<string>();


	List<CubeState> cubeToAffect = new List<CubeState>();


	public override void ActivateEffectSpecific(HashSet<ComboMain> Combos){

		foreach(ComboMain combo in Combos){
			foreach(CubeState cube in combo.cubesInCombo){
				cubeToAffect.Add(cube);
			}	

		}
		StartCoroutine("SwitchColorsAllAvailable");

	}

	//Switch Colors on the red cubes for every cube AVAILABLE, dirty is not smooth
	IEnumerator SwitchColorsAllAvailable(){
		List<string> typeOfTagCopy = new List<string>();


		int numberOfSwitch = 0;
		while(numberOfSwitch < switchCounterMax){

			foreach(CubeState cube in cubeToAffect){
				// Cubes that left their combo while the effect runs are skipped.
				if(cube.isInCombo){
					Singleton<SetCubeAtStartTemp>.Instance.DirectSet(cube,Singleton<SetCubeAtStartTemp>.Instance.tagOfAvaiableBlocks[Random.Range(0,Singleton<SetCubeAtStartTemp>.Instance.tagOfAvaiableBlocks.Count)],false);
					cube.cubeAnimationManagerRef.SwitchAnim("cube_pumpQuick",cube.cubeAnimationManagerRef.colorBlockDefault.MainSprite);
				}
			}

			yield return new WaitForSeconds(switchInterval);
			numberOfSwitch ++;
		}

		DestroyEffect();
	}


}
