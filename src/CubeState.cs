/*
 * Holds the gameplay flags and component links for one grid cube, and switches its visuals between
 * the normal and in-combo states. Awake and Start cache sibling components. Ghost cubes skip both;
 * their ExpressStart call only registers them with the grid. AddCubeToGrid and RemoveCubeFromGrid
 * go through the GridManager singleton and attach or drop the grid point's clone. The combo
 * methods and the reset change the flags and the CubeAnimationManager colour state, and each one
 * asks the linked clone to refresh itself through SetStatus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CubeState : MonoBehaviour
{
	public bool isBlack;

	public bool isOnGrid;

	public bool isInCombo;

	public bool isActive;

	public bool isShoot;

	public bool isPushing;

	public bool isComboReset;

	public ComboMain hisCombo;

	internal int playerWhoActivated;

	public Vector3 truePosition;

	internal float timeItTouched;

	internal Vector3 direction;

	public GameObject InComboSprite;

	internal SpriteRenderer InComboSpriteRend;

	public GameObject CubeVisual;

	public GameObject MonsterVisual;

	internal SpriteRenderer thisSpriteRenderer;

	internal Animator animatorRef;

	public CubeAnimationManager cubeAnimationManagerRef;

	internal string lastTag = null;

	public bool isCloned;

	internal CubeClone cloneCube;

	internal LastBlockAddedProprieties lastBlockAddedRef;

	internal MoveThrow moveThrowRef;

	public SpriteRenderer MonsterSpriteRenderer;

	public Sprite InComboSpriteSprite;

	public Sprite InComboTargetSprite;

	internal ComboMain hisComboLast;

	public CubeVisual cubeVisual;

	public bool isHardcodedMonster = false;

	/// <summary>
	/// Captured once in StartCubeState; ExpressStart refreshes truePosition but leaves this
	/// unchanged.
	/// </summary>
	internal Vector3 StartPosition;

	internal GameObject PU;

	public bool ghostCube;

	internal bool isBeingCheck;

	private void Awake()
	{
		// Ghost cubes leave thisSpriteRenderer, moveThrowRef and animatorRef null, so methods that
		// use them are not meant for ghosts.
		if (this.ghostCube)
		{
			return;
		}
		this.thisSpriteRenderer = this.CubeVisual.GetComponent<SpriteRenderer>();
		this.moveThrowRef = base.GetComponent<MoveThrow>();
		this.animatorRef = this.thisSpriteRenderer.gameObject.GetComponent<Animator>();
		this.cubeVisual = base.GetComponent<CubeVisual>();
	}

	private void Start()
	{
		if (this.ghostCube)
		{
			return;
		}
		this.StartCubeState();
	}

	/// <summary>
	/// Each call adds a further LastBlockAddedProprieties component, since AddComponent never
	/// reuses an existing one.
	/// </summary>
	public void StartCubeState()
	{
		this.lastBlockAddedRef = base.gameObject.AddComponent<LastBlockAddedProprieties>();
		if (this.InComboSprite != null)
		{
			this.InComboSpriteRend = this.InComboSprite.GetComponent<SpriteRenderer>();
		}
		this.cubeAnimationManagerRef = base.GetComponent<CubeAnimationManager>();
		this.truePosition = base.transform.position;
		this.StartPosition = this.truePosition;
	}

	/// <summary>
	/// Re-caches renderers on demand. If CubeVisual is unassigned, it falls back to the components
	/// on this object. Unlike StartCubeState, it does not add LastBlockAddedProprieties or reset
	/// StartPosition.
	/// </summary>
	public void ExpressStart()
	{
		if (this.ghostCube)
		{
			Singleton<GridManager>.Instance.SetCubeStatusRelativeToGrid(this, false, base.transform.position);
			return;
		}
		if (this.CubeVisual != null)
		{
			this.thisSpriteRenderer = this.CubeVisual.GetComponent<SpriteRenderer>();
			this.animatorRef = this.thisSpriteRenderer.gameObject.GetComponent<Animator>();
		}
		else
		{
			this.thisSpriteRenderer = base.GetComponent<SpriteRenderer>();
			this.animatorRef = base.GetComponent<Animator>();
		}
		if (this.InComboSprite != null)
		{
			this.InComboSpriteRend = this.InComboSprite.GetComponent<SpriteRenderer>();
		}
		this.cubeAnimationManagerRef = base.GetComponent<CubeAnimationManager>();
		this.truePosition = base.transform.position;
	}

	/// <summary>
	/// Returns the cube to an active, non-combo state. InComboSprite, MonsterSpriteRenderer,
	/// CubeVisual, thisSpriteRenderer and cubeAnimationManagerRef must already be assigned, or this
	/// throws.
	/// </summary>
	public void ResetToViringCube()
	{
		if (this.hisCombo != null)
		{
			// Runs while hisCombo is still set, so the animation switches back to "New State"
			// before the combo reference is moved to hisComboLast.
			this.SetOutOfCombo();
		}
		this.isInCombo = false;
		this.isActive = true;
		this.isShoot = false;
		this.isPushing = false;
		this.isComboReset = false;
		this.InComboSprite.SetActive(false);
		this.hisComboLast = this.hisCombo;
		this.hisCombo = null;
		this.playerWhoActivated = 0;
		this.lastTag = null;
		this.thisSpriteRenderer.gameObject.transform.localScale = Vector3.one;
		this.MonsterSpriteRenderer.sprite = null;
		this.CubeVisual.transform.eulerAngles = Vector3.zero;
		this.cubeAnimationManagerRef.lastRotation = Vector3.zero;
		if (this.InComboSpriteRend != null)
		{
			this.InComboSpriteRend.sprite = this.InComboSpriteSprite;
		}
		this.thisSpriteRenderer.color = Color.white;
		this.cubeAnimationManagerRef.colorToShow = Color.white;
		this.cubeAnimationManagerRef.harcodecolor = false;
		if (this.cloneCube != null)
		{
			this.cloneCube.SetStatus();
		}
	}

	public CubeState RemoveCubeFromGrid()
	{
		// Passes back whatever GridManager returns. The clone link is cleared because it belongs
		// to the grid point the cube just left.
		CubeState result = Singleton<GridManager>.Instance.RemoveCubeOffGrid(this);
		this.isOnGrid = false;
		if (this.cloneCube != null)
		{
			this.cloneCube = null;
		}
		return result;
	}

	public void AddCubeToGrid(bool checkAdjacent, Vector3 posToAddTo)
	{
		// Zero means "use the current transform position", so a request for the world origin
		// itself is replaced by wherever the cube is now.
		if (posToAddTo == Vector3.zero)
		{
			posToAddTo = new Vector3(base.transform.position.x, base.transform.position.y, base.transform.position.z);
		}
		Singleton<GridManager>.Instance.SetCubeStatusRelativeToGrid(this, checkAdjacent, posToAddTo);
		this.isOnGrid = true;
		// The clone is taken from the target grid point only when that point is a clone parent;
		// otherwise any earlier cloneCube link is kept.
		if (Singleton<GridManager>.Instance.gridPoints[posToAddTo].isCloneParent)
		{
			this.cloneCube = Singleton<GridManager>.Instance.gridPoints[posToAddTo].CloneChild;
		}
	}

	public void SetInCombo(Color colorOfPlayerWinning, ComboMain comboToSet)
	{
		this.isActive = false;
		this.isInCombo = true;
		this.hisCombo = comboToSet;
		this.isComboReset = true;
		this.InComboSprite.SetActive(true);
		if (this.InComboSpriteRend == null)
		{
			this.InComboSpriteRend = this.InComboSprite.GetComponent<SpriteRenderer>();
		}
		// The combo marker is drawn behind (-1) and the cube sprite in front (3).
		this.InComboSpriteRend.sortingOrder = -1;
		this.thisSpriteRenderer.sortingOrder = 3;
		this.InComboSpriteRend.color = colorOfPlayerWinning;
		// The entry animation shows the combo's winner colour with harcodecolor on. The coroutine
		// turns it off again after 0.333 s.
		this.cubeAnimationManagerRef.colorToShow = comboToSet.colorOfWinner;
		this.cubeAnimationManagerRef.harcodecolor = true;
		this.cubeAnimationManagerRef.SwitchAnim("Cube_Enter_In_Combo", this.cubeAnimationManagerRef.colorBlockSprite.BlankSprite);
		base.StartCoroutine(this.SetInComboCubesSprite());
		if (this.cloneCube != null)
		{
			this.cloneCube.SetStatus();
			// The clone's renderer is fetched lazily here, because the clone may never have run
			// its own setup.
			if (this.cloneCube.thisCubeState.InComboSpriteRend == null)
			{
				this.cloneCube.thisCubeState.InComboSpriteRend = this.cloneCube.thisCubeState.InComboSprite.GetComponent<SpriteRenderer>();
			}
			this.cloneCube.thisCubeState.InComboSprite.SetActive(true);
			this.cloneCube.thisCubeState.InComboSpriteRend.color = colorOfPlayerWinning;
		}
	}

	private IEnumerator SetInComboCubesSprite()
	{
		yield return new WaitForSeconds(0.333f);
		// Rechecked after the wait because SetOutOfCombo or ResetToViringCube may have run
		// meanwhile; in that case the cube keeps its newer state.
		if (this.isInCombo)
		{
			this.cubeAnimationManagerRef.harcodecolor = false;
			this.cubeAnimationManagerRef.colorToShow = Color.white;
			this.cubeAnimationManagerRef.SwitchAnim("Cube_In_Combo", this.cubeAnimationManagerRef.colorBlockSprite.MainSprite);
		}
		yield break;
	}

	public void SetOutOfCombo()
	{
		this.isInCombo = false;
		this.cubeAnimationManagerRef.SwitchAnim("New State", this.cubeAnimationManagerRef.colorBlockSprite.MainSprite);
		if (this.cloneCube != null)
		{
			this.cloneCube.SetStatus();
			this.cloneCube.thisCubeState.InComboSprite.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the cube's sprite and tint directly, then lets the clone copy the new look.
	/// </summary>
	public void ChangeSprite(Sprite sprite, Color color)
	{
		this.thisSpriteRenderer.sprite = sprite;
		this.thisSpriteRenderer.color = color;
		if (this.cloneCube != null)
		{
			this.cloneCube.SetStatus();
		}
	}
}
