/*
 * Fades the sprite's alpha from a given start value to zero with a linear iTween value tween, then
 * destroys the object when the tween completes.
 */
using UnityEngine;

public class TrailFade : MonoBehaviour
{
	float timeToFade;

	SpriteRenderer thisSpriteRend;

	// Use this for initialization
	void Start ()
	{
		thisSpriteRend = GetComponent<SpriteRenderer>();
	}


	public void StartAlphaOff(float time, float startAlpha)
	{
		timeToFade = time;

		// iTween reaches ChangeAlpha and DestroyNow by name, through its onupdate and oncomplete
		// messages.
		iTween.ValueTo(gameObject, iTween.Hash("time", timeToFade, "from", startAlpha, "to", 0.0f, "onupdate", "ChangeAlpha", "easetype", iTween.EaseType.linear, "oncomplete", "DestroyNow"));
	}

	void ChangeAlpha(float alpha)
	{
		thisSpriteRend.color = new Color(thisSpriteRend.color.r, thisSpriteRend.color.g, thisSpriteRend.color.b, alpha);
	}

	public void DestroyNow()
	{
		Destroy(gameObject);
	}
}
