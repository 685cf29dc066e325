/*
 * Fits a rounded backing to a TextMesh: the side pieces go at the text's horizontal half-extent on
 * either side and the middle piece is stretched between them.
 */
using UnityEngine;

public class SetBackTextSize : MonoBehaviour {
	TextMesh textmesh;
	public GameObject LeftSide;
	public GameObject RightSide;
	public GameObject Middle;
	public bool printSize;
	

	public void SetBackRoundText() {
		textmesh = GetComponent<TextMesh>();
		Bounds bounds = textmesh.GetComponent<Renderer>().bounds;
		LeftSide.transform.localPosition = Vector3.zero; 
		LeftSide.transform.localPosition = new Vector3(-bounds.extents.x, 0, 0);
		RightSide.transform.localPosition = Vector3.zero;
		RightSide.transform.localPosition = new Vector3(bounds.extents.x, 0, 0);
		Middle.transform.localPosition = Vector3.zero;
		var dist = Vector3.Distance(LeftSide.transform.localPosition, RightSide.transform.localPosition);
		// Middle width is the gap between the sides minus one: text 4 units wide puts the sides at
		// -2 and 2, so the middle gets x scale 3.
		Middle.transform.localScale = new Vector3(dist-1f, Middle.transform.localScale.y, Middle.transform.localScale.z);

		if (printSize) {
		}
	}
}
