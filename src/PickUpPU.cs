/*
 * A pickup that hands its PU object to the CollectPU of a layer-9 collider that touches it, then
 * despawns. Despawn removes the collider, hides the visual, plays particles and destroys the
 * object two seconds later; MoveThrow also calls it when a thrown cube hits.
 */
using UnityEngine;
using System.Collections;

// Pick Up that give the CollectPU a PU
public class PickUpPU : MonoBehaviour {
	
	void OnTriggerEnter(Collider col){

		if(col.gameObject.layer == 9){

			col.gameObject.GetComponent<CollectPU>().SetPU(PU);
			Despawn();

		}	

	}

	public void Despawn(){
		
		Destroy(GetComponent<Collider>());
		Visual.SetActive(false);
		FXpickUp.Play();
		Destroy(this.gameObject,2);
	}

	public IEnumerator ActiveCollider(){
		// The collider is off for half a second, then enabled again.
		GetComponent<Collider>().enabled = false;

		yield return new WaitForSeconds(0.5f);
		GetComponent<Collider>().enabled = true;

	}

	public CubeState thisCube;
	public GameObject PU;
	public GameObject Visual;
	public ParticleSystem FXpickUp;


	void SetOnGrid(){

	}
	
	
}
