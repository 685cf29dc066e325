/*
 * Spawns afterimage copies of the player sprite at this position. Each copy is tinted
 * colorToStart, scaled to 85% of the sprite, given the same rotation and set to fade out over 0.3
 * seconds. ActivateTrail is rate-limited, so calls made less than delayBetweenSpawn after the last
 * spawn do nothing.
 */
using UnityEngine;

public class TrailFX : MonoBehaviour {

	bool spawnFX;

	float delayBetweenSpawn = 0.01f;

	public float alphaDelay;
	public GameObject fxTrailPart;

	public Color colorToStart;
	float timeStamp;

	public SpriteRenderer spriteOriginal;

	// Use this for initialization
	void Start ()
	{
		// Finds the source sprite by child name under the root object.
		spriteOriginal = transform.root.transform.FindChild("Visual_player").GetComponent<SpriteRenderer>();

		colorToStart = new Color(colorToStart.r, colorToStart.g, colorToStart.b, 0.5f);
	}
	
	public void ActivateTrail(float startAlpha)
	{
		if(Time.time - timeStamp >= delayBetweenSpawn)
		{
			GameObject trailPart = Instantiate(fxTrailPart, transform.position, Quaternion.identity) as GameObject;
			
			TrailFade trailFade = trailPart.GetComponent<TrailFade>();
			
			trailPart.GetComponent<SpriteRenderer>().color = colorToStart;
			
			
			trailPart.transform.localScale = spriteOriginal.transform.localScale * 0.85f;
			trailPart.transform.rotation = spriteOriginal.transform.rotation;
			trailPart.GetComponent<SpriteRenderer>().sprite = spriteOriginal.sprite;

			// The fade starts from startAlpha, so the half alpha set on colorToStart only shows
			// until the tween's first update.
			trailFade.StartAlphaOff(0.3f, startAlpha);

			timeStamp = Time.time;
		}
		
	}

}
