/*
 * Inspector toggles that switch LangParser to French, English or Russian; each flag clears itself
 * after one switch.
 */
using UnityEngine;

public class LanguageSwitch : MonoBehaviour {
	public bool french;
	public bool english;
	public bool russian;
	// Update is called once per frame
	void Update () {
		if (french) {
			LangParser.SetLanguage("French");
			french = false;	
		}
		if (english) {
			LangParser.SetLanguage("English");
			english = false;
		}
		if (russian) {
			LangParser.SetLanguage("Russian");
			russian = false;
		}
	}
}
