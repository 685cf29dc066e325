/*
 * A power-up box on the grid. When picked up, its collider is destroyed, its grid cell is freed
 * and the spawner's special count is lowered so another can appear. After the "Collected"
 * animation it plays its particles again and is destroyed two seconds later.
 */
using UnityEngine;
using System.Collections;


public class PUbox : MonoBehaviour,IPickable {
	public CubeState thisCubeState;
 	public Animator thisAnimator;
 	public ParticleSystem collectedFX;


	public void ActivatePickable(){

		Destroy(GetComponent<Collider>());
		GridManager.Instance.RemoveCubeOffGrid(thisCubeState);
		Singleton<EffectCubeSpawnerManager>.Instance.currentNumOfSpecial--;
		collectedFX.Play();
		thisAnimator.Play("Collected");

		StartCoroutine(DropPU());

	}

	IEnumerator DropPU(){
		// Waiting for the end of the frame lets the animator enter "Collected" before its length
		// is read.
		yield return new WaitForEndOfFrame();

		float timeTowait = thisAnimator.GetCurrentAnimatorStateInfo(0).length;
		yield return new WaitForSeconds(timeTowait);

		collectedFX.Play();

		Destroy(this.gameObject,2);
	}

	public void ReleasePU(){

	}
}
