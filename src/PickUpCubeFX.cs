/*
 * On pickup, detaches from its parent, hides the sprite, plays the burst and destroys the object
 * after timeBeforeDestroy seconds.
 */
using UnityEngine;

public class PickUpCubeFX : MonoBehaviour {

	public float timeBeforeDestroy;
	public SpriteRenderer visual;
	public ParticleSystem pickUpFX;

	public void PickedUp()
	{
		transform.parent = null;
		visual.enabled = false;
		pickUpFX.Play();

		Destroy(gameObject, timeBeforeDestroy);
	}
}
