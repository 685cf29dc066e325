using UnityEngine;

/// <summary>
/// Picks one random sprite and colour at Start; both arrays must be non-empty.
/// </summary>
public class RandomSpriteSelect : MonoBehaviour
{
	public Sprite[] SpriteImage;
	public Color[] RandomColor;

	// Use this for initialization
	void Start ()
	{
		GetComponent<SpriteRenderer>().sprite = SpriteImage[Random.Range(0, SpriteImage.Length)];
		GetComponent<SpriteRenderer>().color = RandomColor[Random.Range(0, RandomColor.Length)];
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
