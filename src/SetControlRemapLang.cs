/*
 * Sets the Rewired ControlMapper's language on Awake from the language name saved in PlayerData.
 */
using UnityEngine;
using Rewired.UI.ControlMapper;

public class SetControlRemapLang : MonoBehaviour {
	public LanguageData[] languages;
	ControlMapper _controlMap;
	// Use this for initialization
	void Awake() {
		_controlMap = GetComponent<ControlMapper>();
		_controlMap.language = GetLang();
	}

	/// <summary>
	/// Maps each name to a fixed slot, so the inspector array must hold ten entries in this order;
	/// unknown names fall back to slot 0, the English entry.
	/// </summary>
	LanguageData GetLang() {
		switch (PlayerData.languageValue) {
			case "English":
				return languages[0];
			case "French":
				return languages[1];
			case "Russian":
				return languages[2];
			case "Chinese":
				return languages[3];
			case "Japanese":
				return languages[4];
			case "German":
				return languages[5];
			case "Italian":
				return languages[6];
			case "Spanish":
				return languages[7];
			case "Portugese":
				return languages[8];
			case "Turkish":
				return languages[9];
			default:
				return languages[0];
		}
	}
}
