/*
 * Fills a TextMesh with the localized string for elementName once LangParser is ready, then picks
 * the font for the current language and refits any SetBackTextSize backing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetTextAtStart : MonoBehaviour {
	TextMesh _textMesh;
	public string elementName;
	public Font normalFont;
	public Font alternateFont;
	SetBackTextSize setBackText;
	// Use this for initialization
	void Awake () {
		_textMesh = GetComponent<TextMesh>();	
	}
	
	void OnEnable() {
		// An empty key leaves the authored text untouched.
		if (elementName == string.Empty) {
			return;
		}
		StartCoroutine ("WaitForInitialized");
	}

	IEnumerator WaitForInitialized() {
		// Polls each frame because strings cannot be looked up before the parser is initialized.
		while(!LangParser.initialized) {
			yield return null;
		}
		_textMesh.text = LangParser.GetString(elementName);
		SwapFont();
	}

	public void UpdateText() {
		_textMesh.text = LangParser.GetString(elementName);
		SwapFont();
	}

	public void SwapFont() {
		if (PlayerData.languageValue == "Russian" ||
			PlayerData.languageValue == "Chinese" ||
			PlayerData.languageValue == "Japanese"
		) {
			if (alternateFont != null) {
				_textMesh.font = alternateFont;
				gameObject.GetComponent<Renderer>().material = alternateFont.material;
			}
		} else {
			if (normalFont != null) {
				_textMesh.font = normalFont;
				gameObject.GetComponent<Renderer>().material = normalFont.material;
			}
		}
		// The backing is refitted after the font swap because a new font changes the rendered
		// bounds it measures.
		setBackText = GetComponent<SetBackTextSize>();
		if (setBackText != null) {
			setBackText.SetBackRoundText();
		}
	}
}
