/*
 * Plays the pick-up effect once, then drops its reference.
 */
using UnityEngine;

public class CubeVisual : MonoBehaviour
{
	public PickUpCubeFX pickUpEffect;

	public void PickUp()
	{
		this.pickUpEffect.PickedUp();
		this.pickUpEffect = null;
	}
}
