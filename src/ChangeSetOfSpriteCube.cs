/*
 * Chooses edge, corner, tunnel or middle sprites for a group of cubes from how each cube touches
 * the others in the same group. ChangeSetOfCube first collects the grid position of every cube in
 * the set and drops null entries. Then, for each cube, getRelativeNeighbor turns its four side
 * neighbours into a shape code, and SetTileSprite maps that code to one of the sprite fields. The
 * sprite goes to the cube's CubeAnimationManager, which draws it in its own LateUpdate. Clones of
 * the switched cubes are refreshed last. SetRotation and GetRandomColor turn the same codes into a
 * rotation or a tint.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeSetOfSpriteCube : MonoBehaviour
{
	public string WhatSpriteHeChange;
	public Sprite S_UpLeft_7;
	public Sprite S_UpMid_15;
	public Sprite S_UpRight_8;
	public Sprite S_MidLeft_14;
	public Sprite S_MidMid_1;
	public Sprite S_MidRight_16;
	public Sprite S_DownLeft_6;
	public Sprite S_DownMid_17;
	public Sprite S_DownRight_9;
	public Sprite S_BoutLeft_4;
	public Sprite S_BoutTop_5;
	public Sprite S_BoutRight2;
	public Sprite S_BoutDown_3;
	public Sprite S_TunnelHoriz_12;
	public Sprite S_TunnelVert_13;
	public Sprite[] SpriteTwoSidesExposed;
	public Sprite[] SpriteOneSideExposed;
	public Sprite[] SpriteMiddle;
	public Sprite[] SpriteBout;
	public Sprite[] SpriteCorner;

	/// <summary>
	/// RandomColor is used for every tile and RandomColorInside only for code 11. GetRandomColor
	/// indexes them with Random.Range(0, Length), so each must hold at least one entry when it is
	/// read.
	/// </summary>
	public Color[] RandomColor;
	public Color[] RandomColorInside ;

	/// <summary>
	/// Written to the sorting order of every cube passed to ChangeSetOfCube.
	/// </summary>
	public int SortingOrder = 2;
	public int SortingOrderBonus = 1;


	/// <summary>
	/// Set to ColorToGo for each switched cube; GetRandomColor reads it only while isForcingColor
	/// is true.
	/// </summary>
	private Color forcedColor;
	private bool isForcingColor;

	/// <summary>
	/// Null entries are removed from cubesToSwitch itself, so the caller's set shrinks too.
	/// Neighbours are looked up only among positions from this same call, so all cubes of one shape
	/// must arrive together; a cube passed alone gets code 1.
	/// </summary>
	public void ChangeSetOfCube(HashSet<CubeState> cubesToSwitch,Color ColorToGo)
	{
		// Filled completely before any sprite is chosen, because each cube's shape depends on
		// every other cube in the set.
		List<Vector3> CubeToSwitchList = new List<Vector3>();

		// Get all the point inside the list to us in the get random point 
		List<CubeState> nullcube = new List<CubeState>();
		foreach (CubeState Cube in cubesToSwitch)
		{
			if (Cube != null)
			{
				// A zero truePosition is treated as not yet set and is filled from the transform,
				// so the list and the later neighbour checks both read the same field.
				if (Cube.truePosition == Vector3.zero)
				{
					Cube.truePosition = Cube.transform.position;
				}
				CubeToSwitchList.Add(Cube.truePosition);
				if (Cube.thisSpriteRenderer == null)
				{
					Cube.thisSpriteRenderer = Cube.GetComponent<SpriteRenderer>();
				}
				Cube.thisSpriteRenderer.sortingOrder = SortingOrder;
			}
			else
			{
				// Nulls are only collected here; removing them while the foreach walks the HashSet
				// would throw, because the set changed during enumeration.
				nullcube.Add(Cube);
			}
		}

		for (int i = 0; i < nullcube.Count; i++) {
			cubesToSwitch.Remove (nullcube [i]);
		}

		foreach (CubeState Cube in cubesToSwitch)
		{
			forcedColor = ColorToGo;

			if (Cube.thisSpriteRenderer == null)
			{
				Cube.thisSpriteRenderer = Cube.GetComponent<SpriteRenderer>();
			}

			// Example: a cube with neighbours to its left and right but none above or below gets
			// 12, and SetTileSprite then gives it S_TunnelHoriz_12.
			int relativePos = getRelativeNeighbor(Cube, CubeToSwitchList);
			SetTileSprite (relativePos, Cube.cubeAnimationManagerRef);

			// Runs after this cube's sprite is set, so SetStatus, which copies SpriteToShow from
			// the cube at its parent grid point, reads the new value.
			if (Cube.cloneCube != null) {
				Cube.cloneCube.SetStatus ();
			}
		}
	}

	/// <summary>
	/// Turns a shape code into a z rotation in 90 degree steps. It writes the rotation both to
	/// lastRotation, which CubeAnimationManager reapplies every LateUpdate, and directly to
	/// CubeVisual so it shows at once. Code 1 picks one of four quarter turns at random so middle
	/// tiles vary; codes 10, 11 and any other value leave the rotation as it was.
	/// </summary>
	void SetRotation(int relativePos, CubeState cubeToRotate)
	{
		switch (relativePos)
		{
		case 1:
			// Integer Random.Range excludes the upper bound, so this yields 0 to 3 and the inner
			// default branch is never reached.
			int random = Random.Range (0, 4);
			switch (random) {
			case 0:
				cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 0);
				cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
				break;
			case 1:
				cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 90);
				cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 90));
				break;
			case 2:
				cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 180);
				cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 180));
				break;
			case 3:
				cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 270);
				cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 270));
				break;
			default:
				cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 0);
				cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
				break;
			}
			break;
		case 2:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 270);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 270));
			break;
		case 3:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 180);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 180));
			break;
		case 4:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 90);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 90));
			break;
		case 5:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 0);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
			break;
		case 6:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 180);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 180));
			break;
		case 7:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 90);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 90));
			break;
		case 8:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 0);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
			break;
		case 9:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 270);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 270));
			break;

		case 12:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 0);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
			break;
		case 13:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 90);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 90));
			break;

		case 14:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 0);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
			break;
		case 15:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 270);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 270));
			break;
		case 16:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 180);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 180));
			break;
		case 17:
			cubeToRotate.cubeAnimationManagerRef.lastRotation = new Vector3 (0, 0, 90);
			cubeToRotate.CubeVisual.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 90));
			break;
		default:
			break;
		}
	}


	//This function detect how cube is relatively to the other, see on the sprite, we get the naming and to which 
	// position it match to. To get it ,check witch Raw Material sprite you can see of how cube position are name
	// M_Index_XXX where XXX is the number which give the position
	int getRelativeNeighbor(CubeState currentCube, List<Vector3> cubesToSwitch)
	{
		//Default is the middle, so when cube will be all alone it will still have a good sprite (can't have hole in the middle of the shape ththanks to code in the gridmanager)
		// then this will be checked by this code. This will be the middle cube!
		int relativePos = 1;

		// Indexes match listVectorCheck: 0 left, 1 up, 2 right, 3 down. True means that neighbour
		// is in the same set.
		bool[] checkColor = new bool[4];

		Vector3[] listVectorCheck = new Vector3[4];
		listVectorCheck[0] = new Vector3(-1,0, 0);
		listVectorCheck[1] = new Vector3(0, 1, 0);
		listVectorCheck[2] = new Vector3(1, 0,0);
		listVectorCheck[3] = new Vector3(0, -1, 0);

		for (int i = 0; i < listVectorCheck.Length; i++)
		{
			Vector3 posToCheck = currentCube.truePosition + listVectorCheck[i];
			// It is simplify this getting point out of grid will be handle the same way as the original point, but will be one block more. In the grid Manager it will detect there are no cube on the grid in the outisde. So cube will be still normal.
			posToCheck = GridManager.Instance.SeeIfPointToCheckIsOutOfGrid(posToCheck);
			// List.Contains uses Vector3.Equals, which compares components exactly, so a neighbour
			// counts only if its stored truePosition equals the offset point. Each check is a
			// linear scan of the list.
			if (cubesToSwitch.Contains(posToCheck))
			{
				checkColor[i] = true;
			} 
		}

		// 1 - MID
		// 2 - BOUTRIGHT
		// 3 - BOUTDOWN
		// 4 - BOUTLEFT
		// 5 - BOUTTOP
		// 6 - DOWNLETF
		// 7 - UPLEFT
		// 8 - UPRIGHT
		// 9 - DOWNRIGHT
		if (checkColor[0] && checkColor[2] && checkColor[1] && checkColor[3])
		{
			relativePos = 1;
		} else if (checkColor[0] && !checkColor[1] && !checkColor[2] && !checkColor[3])
		{
			// Example: with only a left neighbour the code is 2, so the right end of a horizontal
			// run takes S_BoutRight2.
			relativePos = 2;
		} else if (!checkColor[0] && checkColor[1] && !checkColor[2] && !checkColor[3])
		{
			relativePos = 3;
		} else if (!checkColor[0] && !checkColor[1] && checkColor[2] && !checkColor[3])
		{
			relativePos = 4;
		} else if (!checkColor[0] && !checkColor[1] && !checkColor[2] && checkColor[3])
		{
			relativePos = 5;
		} else if (!checkColor[0] && checkColor[1] && checkColor[2] && !checkColor[3])
		{
			relativePos = 6;
		} else if (!checkColor[0] && !checkColor[1] && checkColor[2] && checkColor[3])
		{
			relativePos = 7;
		} else if (checkColor[0] && !checkColor[1] && !checkColor[2] && checkColor[3])
		{
			relativePos = 8;
		} else if (checkColor[0] && checkColor[1] && !checkColor[2] && !checkColor[3])
		{
			relativePos = 9;
		} else if (checkColor[0] && !checkColor[1] && checkColor[2] && !checkColor[3])
		{
			relativePos = 12;
		} else if (!checkColor[0] && checkColor[1] && !checkColor[2] && checkColor[3])
		{
			relativePos = 13;
		} else if (!checkColor[0] && checkColor[1] && checkColor[2] && checkColor[3])
		{
			relativePos = 14;
		} else if (checkColor[0] && !checkColor[1] && checkColor[2] && checkColor[3])
		{
			relativePos = 15;
		} else if (checkColor[0] && checkColor[1] && !checkColor[2] && checkColor[3])
		{
			relativePos = 16;
		} else if (checkColor[0] && checkColor[1] && checkColor[2] && !checkColor[3])
		{
			relativePos = 17;
		}

		return relativePos;
	}

	/// <summary>
	/// Maps a shape code to its sprite field; a code with no branch, such as 10 or 11, puts null
	/// into SpriteToShow. Only the animation manager is updated here; the renderer receives the
	/// sprite when CubeAnimationManager.LateUpdate copies SpriteToShow.
	/// </summary>
	void SetTileSprite(int position , CubeAnimationManager cubeAnimatorManager)
	{
		Sprite spriteToChange = null;
		if(position == 1)
		{
			spriteToChange = S_MidMid_1;
		}
		if (position == 2)
		{
			spriteToChange = S_BoutRight2;
		}
		if (position == 3)
		{
			spriteToChange = S_BoutDown_3;
		}		
		if (position == 4)
		{
			spriteToChange = S_BoutLeft_4;
		}		
		if (position == 5)
		{
			spriteToChange = S_BoutTop_5;
		}
		if (position == 6)
		{
			spriteToChange = S_DownLeft_6;
		}
		if (position == 7)
		{
			spriteToChange = S_UpLeft_7;
		}
		if (position == 8)
		{
			spriteToChange = S_UpRight_8;
		}
		if (position == 9)
		{
			spriteToChange = S_DownRight_9;
		}
		if (position == 12)
		{
			spriteToChange = S_TunnelHoriz_12;
		}
		if (position == 13)
		{

			spriteToChange = S_TunnelVert_13;
		}

		if (position == 14)
		{
			spriteToChange = S_MidLeft_14;
		}
		if (position == 15)
		{
			spriteToChange = S_UpMid_15;
		}
		if (position == 16)
		{
			spriteToChange = S_MidRight_16;	}
		if (position == 17)
		{
			spriteToChange = S_DownMid_17;
		}

		cubeAnimatorManager.SpriteToShow = spriteToChange;
	}

	/// <summary>
	/// While isForcingColor is set, the forced colour wins. Otherwise the tint is a random entry of
	/// RandomColor, replaced by a random entry of RandomColorInside when position is 11.
	/// </summary>
	void GetRandomColor(SpriteRenderer spriteRend ,  int position)
	{
		if (isForcingColor) {
			spriteRend.color = forcedColor;
		}
		else {
			spriteRend.color = RandomColor [Random.Range (0, RandomColor.Length)];
			if (position == 11) {
				spriteRend.color = RandomColorInside [Random.Range (0, RandomColorInside.Length)];
			}
		}
	}
}
