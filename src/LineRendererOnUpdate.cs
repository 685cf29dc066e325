/*
 * Each frame, moves the line's vertices to the world positions of ObjectForLine in array order;
 * the vertex count is fixed at Start.
 */
using UnityEngine;

public class LineRendererOnUpdate : MonoBehaviour 
{
	public GameObject[] ObjectForLine;

	private LineRenderer thisLine;

	void Start () 
	{
		thisLine = GetComponent<LineRenderer> ();
		thisLine.SetVertexCount( ObjectForLine.Length );
	}
		 
	void Update () 
	{
		for (int i = 0; i < ObjectForLine.Length; i++) 
		{
			thisLine.SetPosition( i, ObjectForLine[i].transform.position );
		}
	}
}
