/*
 * Keeps a cube's sprite, colour and rotation under script control while an Animator plays its
 * states. Awake picks a starting sprite and state. SwitchAnim resolves combo and entry state names
 * and repeats the call on any clone cube. LateUpdate writes the chosen values over whatever the
 * animation left.
 */
using UnityEngine;

public class CubeAnimationManager : MonoBehaviour
{
	internal colorBlocks colorBlockSprite;
	internal CubeState cubeState;

	private Animator animator;
	private Animator cloneAnimator;
	
	public Sprite SpriteToShow;
	internal Vector3 lastRotation;

	public colorBlocks colorBlockDefault;

	public Color colorToShow = Color.white;
	internal bool skipLateUpdate;

	bool test;
	public bool harcodecolor;

	public bool SetAnAnimOnStart;
	public bool NoAnim;

	void Awake ()
	{
		// Disabling the component stops LateUpdate, and the early return leaves cubeState and
		// animator unset; SwitchAnim returns before using them while NoAnim is true.
		if (NoAnim) {
			this.enabled = false;
			colorBlockSprite = colorBlockDefault;

			return;
		}

		cubeState = GetComponent<CubeState>();

		animator = GetComponentInChildren<Animator>();

		if (SetAnAnimOnStart) {

			colorBlockSprite = colorBlockDefault;
			SpriteToShow = GetComponentInChildren<SpriteRenderer>().sprite;
			lastRotation = transform.GetChild(0).eulerAngles;

			SwitchAnim ("cube_solidify_breath", SpriteToShow);
		} else {
			if (colorBlockSprite == null) {
				colorBlockSprite = colorBlockDefault;
				SpriteToShow = colorBlockDefault.MainSprite;
				SwitchAnim ("New State", colorBlockSprite.MainSprite);
			}
		}
	}


	public void SolidifyAnim()
	{
		if (cubeState.isInCombo) {
			SwitchAnim ("cubeInCombo", colorBlockSprite.InComboSprite);
		} else {
			SwitchAnim ("New State", colorBlockSprite.MainSprite);
		}
	}

	public void SwitchAnim(string NextAnim , Sprite spriteToShowRef)
	{
		if (NoAnim) {
			return;
		}

		if (spriteToShowRef == null) {
			spriteToShowRef = SpriteToShow;

		}

		// Solidified cubes skip only the combo animation; every other state is still played.
		if (cubeState.transform.CompareTag ("Solidified") && NextAnim == "Cube_In_Combo") {
			return;
		}

		animator.enabled = true;

		if (NextAnim == "Cube_In_Combo") {

			// Example: pointsPerBlock 6 at single-player level 2 gives 6 / 3 = 2, so
			// Cube_In_Combo_2 plays. Integer division drops remainders, and values other than 2, 3
			// or 4 fall back to _1.
			int ComboValue = this.cubeState.hisCombo.pointsPerBlock;
			if (GameModeManager.Instance.isSinglePlayer) {
				ComboValue /= (SinglePlayerManager.Instance.CurrentLevel + 1);
			}
			NextAnim = "Cube_In_Combo_1";
			if (ComboValue == 2) {
				NextAnim = "Cube_In_Combo_2";
			} else if (ComboValue == 3) {
				NextAnim = "Cube_In_Combo_3";
			} else if (ComboValue == 4) {
				NextAnim = "Cube_In_Combo_4";
			}
		}
		if (NextAnim == "Cube_Enter_In_Combo") {
			// A direction other than the four unit steps keeps the plain Cube_Enter_In_Combo
			// state.
			Vector3 DirectionToLook = this.cubeState.hisCombo.lastBlockAdded.direction;
			if (DirectionToLook == new Vector3 (1, 0, 0)) {
				NextAnim = "Cube_Enter_In_ComboRight";
			} else if (DirectionToLook == new Vector3 (-1, 0, 0)) {
				NextAnim = "Cube_Enter_In_ComboLeft";
			} else if (DirectionToLook == new Vector3 (0, 1, 0)) {
				NextAnim = "Cube_Enter_In_ComboUp";
			} else if (DirectionToLook == new Vector3 (0, -1, 0)) {
				NextAnim = "Cube_Enter_In_ComboDown";
			}
		}
		SpriteToShow = spriteToShowRef;
		animator.Play (NextAnim, 0, 0f);

		// The clone receives the already resolved state name and the same sprite argument, after
		// its colour settings are copied.
		if (this.cubeState.cloneCube != null) {
			this.cubeState.cloneCube.thisCubeState.cubeAnimationManagerRef.harcodecolor = this.cubeState.cubeAnimationManagerRef.harcodecolor;
			this.cubeState.cloneCube.thisCubeState.cubeAnimationManagerRef.colorToShow = this.cubeState.cubeAnimationManagerRef.colorToShow;
			this.cubeState.cloneCube.thisCubeState.cubeAnimationManagerRef.SwitchAnim (NextAnim, spriteToShowRef);
		}
	}

	/// <summary>
	/// Runs after the Animator has evaluated, so the fixed sprite, rotation and, with harcodecolor,
	/// colorToShow replace what the animation wrote this frame.
	/// </summary>
	void LateUpdate()
	{
		cubeState.thisSpriteRenderer.sprite = SpriteToShow;
		if (harcodecolor) {
			cubeState.thisSpriteRenderer.color = colorToShow;
		}
		cubeState.CubeVisual.transform.rotation = Quaternion.Euler (lastRotation);
	}
}
