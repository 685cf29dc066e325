/*
 * Mirrors the cube held at a grid point onto this duplicate cube, or hides the duplicate when that
 * point is empty. SetStatus copies tag, rotation, colour, sprite and colour block from the grid
 * cube and restarts its animation. WaitAndSetStatus does the same refresh after 0.1 seconds and
 * has to be started as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CubeClone : MonoBehaviour {

	public CubeState thisCubeState;

	public GridPoint ParentPoint;
	internal Vector3 ParentPointPos;

	internal CubeState parentCube;
		
	void Start () {
		thisCubeState = GetComponent<CubeState> ();
	}
	
	public void SetStatus()
	{
		if (thisCubeState == null) {
			thisCubeState = GetComponent<CubeState> ();

		}
		if (thisCubeState.thisSpriteRenderer == null) {
			thisCubeState.ExpressStart ();

		}

		// parentCube is cached, and looked up again when it is missing or its truePosition no
		// longer equals ParentPointPos, so a cube that moved away is replaced by the one now at
		// that point.
		if (GridManager.Instance.gridPoints [ParentPointPos].CubeItContains != null) {
			if (parentCube == null) {
				parentCube = GridManager.Instance.gridPoints [ParentPointPos].CubeItContains ;}
			if (parentCube.truePosition != ParentPointPos) {
				parentCube = GridManager.Instance.gridPoints [ParentPointPos].CubeItContains ;
			}
			GetComponent<Collider> ().enabled = true;
			transform.tag = parentCube.tag;
			thisCubeState.thisSpriteRenderer.enabled = true;
			thisCubeState.thisSpriteRenderer.transform.rotation = parentCube.transform.rotation;

			thisCubeState.cubeAnimationManagerRef.lastRotation = parentCube.cubeAnimationManagerRef.lastRotation;
			thisCubeState.CubeVisual.transform.localRotation = parentCube.CubeVisual.transform.localRotation;

			thisCubeState.cubeAnimationManagerRef.harcodecolor = parentCube.cubeAnimationManagerRef.harcodecolor;
			thisCubeState.cubeAnimationManagerRef.colorToShow = parentCube.cubeAnimationManagerRef.colorToShow;

			thisCubeState.thisSpriteRenderer.sprite = parentCube.thisSpriteRenderer.sprite;

			thisCubeState.thisSpriteRenderer.color = parentCube.thisSpriteRenderer.color;

			// Update his animation
			thisCubeState.cubeAnimationManagerRef.colorBlockDefault = parentCube.cubeAnimationManagerRef.colorBlockDefault;

			thisCubeState.cubeAnimationManagerRef.SwitchAnim ("New State", parentCube.cubeAnimationManagerRef.SpriteToShow);

		} else {
			GetComponent<Collider> ().enabled = false;
			thisCubeState.thisSpriteRenderer.enabled = false;
		}
	}

	public IEnumerator WaitAndSetStatus()
	{
		yield return new WaitForSeconds (0.1f);
		SetStatus ();
	}
}
