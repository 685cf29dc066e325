/*
 * Freezes every cube of the given combos for effectDuration seconds. Each combo's timer is stopped
 * and the combo is marked inactive, each cube's tag is swapped to "Frozen" with its old tag saved,
 * and an ice visual is spawned on each cube. A coroutine fades the ice, then ResetCubes restores
 * the saved tags, restarts each combo's timer, bursts and removes the visuals, and ends the
 * effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlueEffect: CubeEffect {

	float timer;
	HashSet<ComboMain> comboRef = new HashSet<ComboMain>();
	public float effectDuration = 1;

	/// <summary>
	/// FrozenVisual and FrozenVisualSprite are filled together, so index i in one list belongs to
	/// index i in the other.
	/// </summary>
	List<GameObject> FrozenVisual = new List<GameObject>();
	List<SpriteRenderer> FrozenVisualSprite = new List<SpriteRenderer>();

	//Free the cubes
	void ResetCubes(){

		foreach(ComboMain combo in comboRef){
			foreach(CubeState cube in combo.cubesInCombo){
				cube.gameObject.tag = cube.lastTag;
			}
		}

		foreach(ComboMain combo in comboRef){
			Singleton<ComboManager>.Instance.SetComboTimer(combo);
			combo.isActive = true;
		}

		for(int i = 0; i< FrozenVisual.Count; i++){
			FrozenVisual[i].GetComponent<ParticleSystem>().Play();
			// The ice sprite is hidden while its particle system plays, and the object itself is
			// removed two seconds later.
			FrozenVisualSprite[i].color = new Color(1,1,1,0);
			Destroy(FrozenVisual[i],2);
		}

		DestroyEffect();
	}


	//This is the core of the effect, put stuff here, and it will be reset when the timer ends
	public override void ActivateEffectSpecific(HashSet<ComboMain> Combos){

		foreach(ComboMain combo in Combos){
			combo.visualComboTimerRef.ImmediateStopTimer();
			combo.isActive = false;
			foreach(CubeState cube in combo.cubesInCombo){

				// The old tag must be saved before "Frozen" is written, or ResetCubes would
				// restore "Frozen".
				cube.lastTag = cube.tag;
				cube.gameObject.tag = "Frozen";

				GameObject newIce = Instantiate(Singleton<FXManager>.Instance.FrozenFx,cube.truePosition,Quaternion.identity) as GameObject;
				FrozenVisual.Add(newIce);
				FrozenVisualSprite.Add(newIce.GetComponent<SpriteRenderer>());

			}
			comboRef.Add(combo);
		}

		StartCoroutine(AlphaIceTimer());
	}

	IEnumerator AlphaIceTimer(){
		timer = Time.time;
		while(Time.time - timer < effectDuration){
			// Alpha falls linearly from 1.2 to 0.2 over the duration; with effectDuration 1, at
			// 0.5 s it is 1.2 - 0.5 = 0.7.
			float alpha = 1.2f - (Time.time - timer) * 1 / effectDuration;
			Color CurrentColor = new Color(1,1,1,alpha);
			for(int i = 0; i < FrozenVisualSprite.Count; i++){
				FrozenVisualSprite[i].color = CurrentColor;	
			}
			yield return null;
		}
		ResetCubes();
	}
}
