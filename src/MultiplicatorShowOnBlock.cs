/*
 * Shows "Nx" over the block for two seconds each time the component is enabled. The label follows
 * the block's screen position, and an iTween raises its font from 1 to 30 over one second through
 * ScaleUpFont. After two seconds the component disables itself with the font back at 1.
 */
using UnityEngine;

public class MultiplicatorShowOnBlock : MonoBehaviour {

	internal int multiplicatorValue;
	Vector3 positionOfText;
	float timer;
	public GUIStyle textStyle;

	bool isAnimStarted;
	internal Color colorForText;

	void Start(){
		textStyle.fontSize = 1;
		GetComponent<MultiplicatorShowOnBlock>().enabled = false;
	}

	void OnEnable(){
		textStyle.fontSize = 1;
		positionOfText = Camera.main.WorldToScreenPoint(transform.position);
		textStyle.normal.textColor = colorForText;
		timer = 0;
	}

	void Update(){

		if(!isAnimStarted){
			iTween.ValueTo(this.gameObject, iTween.Hash("time", 1, "from", 1, "to", 30, "onupdate", "ScaleUpFont", "easetype", iTween.EaseType.easeOutSine));
			isAnimStarted = true;
		}

		timer += Time.deltaTime;
		positionOfText = Camera.main.WorldToScreenPoint(transform.position);

		if(timer > 2){
			timer = 0;
			isAnimStarted = false;
			textStyle.fontSize = 1;
			GetComponent<MultiplicatorShowOnBlock>().enabled = false;
		}
	}

	void ScaleUpFont(int fontSize){
		textStyle.fontSize = fontSize;
	}

	void OnGUI(){
		// GUI y runs down from the top, so the screen y is flipped, and the rect is shifted left
		// and up by half the font size to keep the growing text centred; at size 30 that is 15
		// pixels each way.
		GUI.Label(new Rect(positionOfText.x - Mathf.RoundToInt(textStyle.fontSize /2), Screen.height - positionOfText.y - Mathf.RoundToInt(textStyle.fontSize/2), 20, 20),multiplicatorValue + "x",textStyle);
	}
}
