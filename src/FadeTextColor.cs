/*
 * Fades a TextMesh's alpha from 1 to 0 over time seconds with a linear iTween value tween and
 * keeps its RGB; the fade runs in Start unless FadeAlphaStart is off.
 */
using UnityEngine;

public class FadeTextColor : MonoBehaviour {

	TextMesh text;
	public bool FadeAlphaStart = true;
	public float time = 1.0f;

	// Use this for initialization
	void Start ()
	{
		text = GetComponent<TextMesh>();
	
		if(FadeAlphaStart)
		{
			FadeOutAlpha();
		}
	}

	public void FadeOutAlpha()
	{
		iTween.ValueTo(gameObject, iTween.Hash("time", time, "from", 1, "to", 0, "onupdate", "FadeAlpha", "easetype", iTween.EaseType.linear));
	}

	/// <summary>
	/// iTween calls this through onupdate with each interpolated alpha.
	/// </summary>
	void FadeAlpha(float alpha)
	{
		text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
	}
}
