/*
 * Sets a TextMesh label's text in Start and shows button states by alpha on white: 0.4 idle, 0.7
 * Hover, 1 Selected, 0 Confirmed.
 */
using UnityEngine;

public class SimpleButton : MonoBehaviour {

    TextMesh textRef;
    public string buttonText = "Credits";

	// Use this for initialization
	void Start () {

        // The state methods use textRef, so they rely on Start having run.
        textRef = GetComponent<TextMesh>();
        textRef.text = buttonText;
        textRef.color = new Color(1f,1f,1f,.4f);

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Selected () {

        textRef.color = new Color (1f, 1f, 1f, 1f);
    }

    public void Hover () {

        textRef.color = new Color (1f, 1f, 1f, .7f);
    }

    public void Confirmed () {
        textRef.color = new Color (1f, 1f, 1f, 0);
    }

}
