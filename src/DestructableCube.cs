/*
 * A block placed on the grid when spawned and taken off when picked up. On pickup its collider is
 * disabled so it can't be collected twice, its grid cell is freed, and it is destroyed two seconds
 * later.
 */
using UnityEngine;


public class DestructableCube : MonoBehaviour, IPickable {
	public CubeState thisCubeState;
 	public GameObject visual;
 	public Animator thisAnimator;
 	public ParticleSystem collectedFX;

 	//Actiave when player touch it
	public void ActivatePickable(){
		Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.HarvestSound,true);

		GetComponent<Collider>().enabled = false;
		GridManager.Instance.RemoveCubeOffGrid(thisCubeState);
		collectedFX.Play();
		thisAnimator.Play("Collected");
		Destroy(this.gameObject,2);
	}

	//Put on grid when it is spawn
	public void PutOnGrid(){
		collectedFX.Play();
		thisAnimator.Play("Spawn");

		// truePosition is taken from the spawn position before the cube is registered on the grid.
		thisCubeState.truePosition = transform.position;

		GridManager.Instance.SetCubeStatusRelativeToGrid(thisCubeState,false,transform.position);
	}

}
