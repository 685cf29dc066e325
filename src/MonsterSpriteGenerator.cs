/*
 * Dresses a finished combo of grid cubes as a monster by scattering sprite prefabs over it.
 * CreateMonster first builds candidate points for each cube: its centre, edge midpoints shared
 * with neighbours, corners shared by a 2x2 block, and quarter steps toward open sides. It pools
 * these in shared hash sets. It then runs the bleed, eye, detail and back-texture spawners in that
 * order. Eyes take points out of the shared pool, so later eyes shrink or move, while a backup set
 * remembers every point that ever existed. Each piece is tinted, parented under a cube's visual
 * (or the combo) and recorded in the ComboMonster component added to the combo; Start must have
 * filled allDir before CreateMonster runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonsterSpriteGenerator : MonoBehaviour {

	/// <summary>
	/// Four axis steps (left, up, right, down), with left repeated at index 4 so loops pairing
	/// allDir[i] with allDir[i-1] also reach the down-left pair; allDir[i]+allDir[i-1] then walks
	/// the four diagonals, e.g. i=4 gives (-1,-1).
	/// </summary>
	private Vector3[] allDir;
	/// <summary>
	/// Prefabs for seam sprites; one is picked at random per seam.
	/// </summary>
	public List<GameObject> BleedText=new List<GameObject>() ;
	/// <summary>
	/// Pool of free half-grid points over all cubes (centres, shared edge midpoints, shared
	/// corners); eyes remove points from it as they claim space.
	/// </summary>
	HashSet<Vector3> allPossiblePlacement=new HashSet<Vector3>();
	/// <summary>
	/// Pool of quarter-step points on sides with no neighbouring cube, e.g. (2.25,3) for a cube at
	/// (2,3) with nothing to its right.
	/// </summary>
	HashSet<Vector3> allPossiblePlacementSide=new HashSet<Vector3>();
	/// <summary>
	/// One entry per cube in cubesInCombo order; the eye, detail and back-texture spawners pick
	/// from it by index.
	/// </summary>
	List<CubeSpaceForSpawn> AllCubesSpawnStruct=new List<CubeSpaceForSpawn>();
	/// <summary>
	/// Union of both pools, taken right after they are filled and never reduced, so size checks can
	/// tell a claimed point from one that never existed.
	/// </summary>
	HashSet<Vector3> allPossiblePlacementBackUp=new HashSet<Vector3>();
	HashSet<Vector3> allPossiblePlacementCorners=new HashSet<Vector3>();
	HashSet<CubeState> CornerSideCubes=new HashSet<CubeState>();

	
	public SpritesForCubes[] SpriteCategories;
	public GameObject MonsterSpriteBase;
	private ComboMain comboRef;
	private ComboMonster ComboMonsterRef;

	/// <summary>
	/// Candidate points for one cube. possiblePlacement holds the centre, edge midpoints toward
	/// neighbours and shared corners, with duplicates removed; the other lists split those by kind,
	/// and possiblePlacementSide holds quarter-step points toward open sides. The lookup methods
	/// delete entries from these lists once they find them claimed.
	/// </summary>
	public class CubeSpaceForSpawn
	{
		public string tagOfCube;
		public CubeState cube;
		public List<Vector3> possiblePlacement=new List<Vector3>();
		public List<Vector3> possiblePlacementMiddle=new List<Vector3>();
		public HashSet<Vector3>  possiblePlacementSideConnexion=new HashSet<Vector3>();

		public List<Vector3> possiblePlacementCorner=new List<Vector3>();
		public List<Vector3> possiblePlacementSide=new List<Vector3>();
		/// <summary>
		/// Snapshot of possiblePlacement taken before any lookup prunes it.
		/// </summary>
		public HashSet<Vector3> allPossiblePlacementOriginal=new HashSet<Vector3>();

	}

	private int numOfEyes;
	/// <summary>
	/// Points used for details; SpawnDetails removes each point it decorates, while
	/// AlignedPathOriginal keeps entries as they arrived.
	/// </summary>
	internal List<Vector3> AlignedPath = new List<Vector3>();
	internal List<Vector3> AlignedPathOriginal = new List<Vector3>();

	Color backTextureColor;
	Color colorOfSprite=Color.white;


	void Start () {
		allDir=new Vector3[5]; 
		allDir[0]=new Vector3(-1,0,0);
		allDir[1]=new Vector3(0,1,0);
		allDir[2]=new Vector3(1,0,0);
		allDir[3]=new Vector3(0,-1,0);
		allDir[4]=new Vector3(-1,0,0);


	}

	/// <summary>
	/// Entry point for one combo. playerWinning is used as a 1-based index, so player 1 reads
	/// playerColors[0]. The ComboMonster component is added and linked both ways before any spawner
	/// runs because every spawned piece is appended to its MonsterPieces; SetAnims comes last, once
	/// all pieces exist.
	/// </summary>
	public void CreateMonster(ComboMain combo)
	{
		colorOfSprite=Singleton<PlayerColorsManager>.Instance.playerColors[combo.playerWinning-1].playerColorBase;
		AlignedPath=combo.visualComboTimerRef.AlignedPath;
		// The copy is taken before SpawnDetails starts removing points from AlignedPath.
		for (int i=0;i<AlignedPath.Count;i++) {AlignedPathOriginal.Add(AlignedPath[i]);}
		// Clearing the shared pools lets one generator build several monsters without leftovers
		// from an earlier combo.
		allPossiblePlacement.Clear();
		allPossiblePlacementSide.Clear();
		AllCubesSpawnStruct.Clear();
		allPossiblePlacementBackUp.Clear();
		allPossiblePlacementCorners.Clear();

		comboRef=combo;
		ComboMonsterRef=combo.gameObject.AddComponent<ComboMonster>();
		combo.ComboMonsterRef=ComboMonsterRef;
		ComboMonsterRef.comboRef=combo;

		// Must run before the spawners, since they read AllCubesSpawnStruct or the pools it fills.
		GetPossiblePlacement(combo); //on detecte les differents point possible pour placement pour les yeux et autres

		SpawnBleedText(); //les textes de sang qui font juteux
		SpawnEyes();      //On place aussi les trous et les yeux
		SpawnDetails();	  //on place les details (les 2till) de la creature
		SpawnBackText();  //Les choses jaunes en arriere plan

		ComboMonsterRef.SetAnims();		
	}


	/// <summary>
	/// Marks seams between touching cubes of different tags. Only the left and lower neighbours are
	/// checked, so each seam is visited once, from the cube on its right or top. For a cube at
	/// (3,2) with a differently tagged cube at (2,2), a sprite goes at (2.5,2); a seam below the
	/// cube is rotated 90 degrees.
	/// </summary>
	void SpawnBleedText()//les textes de sang
	{
		foreach (CubeState cubeAdd in comboRef.cubesInCombo)
		{
			Vector3 checkIfToPutSpriteH=cubeAdd.truePosition+new Vector3(-1,0,0);
			
			// gridPoints is indexed by the neighbour's position, which the Contains check has just
			// confirmed belongs to the combo.
			if (comboRef.truePositionOfAllCubes.Contains(checkIfToPutSpriteH) 
			    && Singleton<GridManager>.Instance.gridPoints[checkIfToPutSpriteH].CubeItContains.lastTag!=cubeAdd.lastTag) {

				GameObject BleedTextToPut = Instantiate(BleedText[Random.Range(0,BleedText.Count)],cubeAdd.truePosition+new Vector3(-0.5f,0,0),Quaternion.identity) as GameObject;
				BleedTextToPut.GetComponent<SpriteRenderer>().color=cubeAdd.cubeAnimationManagerRef.colorToShow;
				BleedTextToPut.transform.parent=cubeAdd.MonsterVisual.transform;
				cubeAdd.thisSpriteRenderer.sortingOrder=1;
				ComboMonsterRef.MonsterPieces.Add(BleedTextToPut);
			}
			
			Vector3 checkIfToPutSpriteV=cubeAdd.truePosition+new Vector3(0,-1,0);
			
			if (comboRef.truePositionOfAllCubes.Contains(checkIfToPutSpriteV)
			    && Singleton<GridManager>.Instance.gridPoints[checkIfToPutSpriteV].CubeItContains.lastTag!=cubeAdd.lastTag) {
				
				GameObject BleedTextToPut = Instantiate(BleedText[Random.Range(0,BleedText.Count)],cubeAdd.truePosition+new Vector3(0,-0.5f,0),Quaternion.Euler(new Vector3(0,0,90))) as GameObject;
				BleedTextToPut.GetComponent<SpriteRenderer>().color=cubeAdd.cubeAnimationManagerRef.colorToShow;
				BleedTextToPut.transform.parent=cubeAdd.MonsterVisual.transform;
				cubeAdd.thisSpriteRenderer.sortingOrder=1;
				ComboMonsterRef.MonsterPieces.Add(BleedTextToPut);
			}
			
		}
	}


	/// <summary>
	/// Places back textures on open sides. The budget is a random count plus one, so at least one
	/// is requested: with 6 cubes, Random.Range(0,3)+1 gives 1 to 3. Cubes are visited in order,
	/// and each is skipped with a one-in-four chance or when it has no open side or no matching
	/// category. The loop stops when the budget runs out, so later cubes may get none.
	/// </summary>
	void SpawnBackText()
	{
		Vector3 positionForSpawn=Vector3.zero;
		GameObject BackSpriteToSpawn=null;
		int numOfBackObjectsToAdd=Random.Range(0,comboRef.cubesInCombo.Count/2)+1;

		for (int i=0;i<AllCubesSpawnStruct.Count;i++)
		{
			int breakBackGenerationChance=Random.Range(0,4);
			if (breakBackGenerationChance==0)continue;

			if (AllCubesSpawnStruct[i].possiblePlacementSide.Count<=0)continue;
			positionForSpawn=AllCubesSpawnStruct[i].possiblePlacementSide[Random.Range(0,AllCubesSpawnStruct[i].possiblePlacementSide.Count)];
			SpritesForCubes CategoryFound=GetRightSpriteCategory(AllCubesSpawnStruct[i].tagOfCube);
			if (CategoryFound==null)continue;
			BackSpriteToSpawn=CategoryFound.backTexture[Random.Range(0,CategoryFound.backTexture.Length)];
			// Textures sit 0.05 lower in z than their point, less than details (0.1) and eyes
			// (0.2), with a random whole-degree spin and a possible mirror.
			CreatePartOfMonster(positionForSpawn,0.05f,0.2f,new Vector3(0,0,Random.Range(0,360)),BackSpriteToSpawn,colorOfSprite,true,AllCubesSpawnStruct[i].cube);

			numOfBackObjectsToAdd--;
			if (numOfBackObjectsToAdd<=0)break;
		}
	}


	/// <summary>
	/// Places one to three eyes, each on a randomly chosen cube, and the same cube may come up
	/// again. A free corner point is tried first when the cube has corners, then any free point; if
	/// neither exists, the eye is dropped. The point and its surroundings are reserved before the
	/// prefab is picked, so the next eye sees that space as taken.
	/// </summary>
	void SpawnEyes()
	{
		numOfEyes=Random.Range(1,4);

		for (int currentEye=0;currentEye<numOfEyes;currentEye++)
		{
			CubeSpaceForSpawn chosenForSpawn=AllCubesSpawnStruct[Random.Range(0,AllCubesSpawnStruct.Count)];
			GameObject EyeSpawned=null;
			Vector3 chosenPosForSpawnMonster=new Vector3(-1,-1,-1);
			if (chosenForSpawn.possiblePlacementCorner.Count>0)chosenPosForSpawnMonster=GetPositionForSpawnCorners(chosenForSpawn);
			if (chosenPosForSpawnMonster==new Vector3(-1,-1,-1))chosenPosForSpawnMonster=GetPositionForSpawn(chosenForSpawn);
			if (chosenPosForSpawnMonster==new Vector3(-1,-1,-1)) continue;

			SpritesForCubes CategoryFound=GetRightSpriteCategory(chosenForSpawn.tagOfCube);
			if (CategoryFound==null) continue;
			
			Vector2 minimumMaximumDefinedForRandom=new Vector2(0,3);
			// Cubes with corners draw a random lower bound for the size instead of 0.
			if (chosenForSpawn.possiblePlacementCorner.Count>0)minimumMaximumDefinedForRandom=new Vector2(Random.Range(0,6),3);
			
			// The drawn size is shrunk if the eye would overlap claimed points, and
			// RemovePointRelativeToSize then reserves exactly the footprint of that reduced size.
			int sizeOfSpawn=GetSizeOfSpawn(chosenPosForSpawnMonster,minimumMaximumDefinedForRandom);
			RemovePointRelativeToSize(sizeOfSpawn,chosenPosForSpawnMonster);
			
			// The point's kind sets the eye class: a centre always gets a small eye, an edge
			// midpoint a small or medium one, and a shared corner a small, medium or big one by
			// size.
			if (chosenForSpawn.possiblePlacementMiddle.Contains(chosenPosForSpawnMonster))
			{
				EyeSpawned=CategoryFound.SmallEyes[Random.Range(0,CategoryFound.SmallEyes.Length)];	
			}
			else if (chosenForSpawn.possiblePlacementSideConnexion.Contains(chosenPosForSpawnMonster))
			{
				if (sizeOfSpawn==0)
				{
					EyeSpawned=CategoryFound.SmallEyes[Random.Range(0,CategoryFound.SmallEyes.Length)];
				}
				else
				{
					EyeSpawned=CategoryFound.MedEyes[Random.Range(0,CategoryFound.MedEyes.Length)];
				}
			}
			else if (chosenForSpawn.possiblePlacementCorner.Contains(chosenPosForSpawnMonster))
			{		
				if (sizeOfSpawn==0)
				{
					EyeSpawned=CategoryFound.SmallEyes[Random.Range(0,CategoryFound.SmallEyes.Length)];
				}
				else if (sizeOfSpawn==1)
				{
					EyeSpawned=CategoryFound.MedEyes[Random.Range(0,CategoryFound.MedEyes.Length)];
					sizeOfSpawn=1;
				}
				else 
				{
					EyeSpawned=CategoryFound.BigEyes[Random.Range(0,CategoryFound.BigEyes.Length)];
					sizeOfSpawn=2;
				}
			}
			

			// Eyes are never mirrored and sit 0.2 lower in z than their point.
			CreatePartOfMonster(chosenPosForSpawnMonster,0.2f,0.1f,new Vector2(0,0),EyeSpawned,colorOfSprite,false,chosenForSpawn.cube);
		}

		
	}


	/// <summary>
	/// Decorates AlignedPath points, treated as lying where cube corners meet: the four diagonal
	/// half-steps around each point are tested against the combo's cubes. The attempt count runs
	/// from half the cube count up to one less than it, e.g. 2 to 4 for 5 cubes, and skipped
	/// attempts still use up the count.
	/// </summary>
	void SpawnDetails()
	{
		for(int numDetail=Random.Range(comboRef.cubesInCombo.Count/2,comboRef.cubesInCombo.Count);numDetail>0;numDetail--)
		{
			int posInAlignedPath=Random.Range(0,AlignedPath.Count);
			
			Vector3 posToputDetail=AlignedPath[posInAlignedPath];
			
			Vector3 rotationToPutDetail=Vector3.zero;
			
			bool[] topLeftTopRigtBottomRightBottomLeft=new bool[4];
			Vector2[] dirToverif=new Vector2[4];
			dirToverif[0]=new Vector2(-0.5f,0.5f);
			dirToverif[1]=new Vector2(0.5f,0.5f);
			dirToverif[2]=new Vector2(0.5f,-0.5f);
			dirToverif[3]=new Vector2(-0.5f,-0.5f);
			
			Vector3 posOfCubeToPutdetail=Vector3.zero;
			// posOfCubeToPutdetail ends as the last occupied quadrant in top-left, top-right,
			// bottom-right, bottom-left order; the detail takes its sprite category and parent
			// from that cube.
			for(int indexDir=0;indexDir<dirToverif.Length;indexDir++)
			{
				if (comboRef.truePositionOfAllCubes.Contains(new Vector3(posToputDetail.x+dirToverif[indexDir].x,posToputDetail.y+dirToverif[indexDir].y,0)))
				{
					topLeftTopRigtBottomRightBottomLeft[indexDir]=true;
					posOfCubeToPutdetail=new Vector3(posToputDetail.x+dirToverif[indexDir].x,posToputDetail.y+dirToverif[indexDir].y,0);
				}
			}
			
			
			// The occupancy pattern chooses the angle. One occupied quadrant gives a diagonal
			// angle, two on the same side give a straight one, and three occupied quadrants skip
			// the point; patterns not listed keep rotation zero.
			bool skipDetail=false;
			
			if (topLeftTopRigtBottomRightBottomLeft[0] && !topLeftTopRigtBottomRightBottomLeft[1] && !topLeftTopRigtBottomRightBottomLeft[2] && !topLeftTopRigtBottomRightBottomLeft[3]){ rotationToPutDetail=new Vector3(0,0,225);}
			if (topLeftTopRigtBottomRightBottomLeft[0] && topLeftTopRigtBottomRightBottomLeft[1] && !topLeftTopRigtBottomRightBottomLeft[2] && !topLeftTopRigtBottomRightBottomLeft[3]) {rotationToPutDetail=new Vector3(0,0,180);}
			
			if (topLeftTopRigtBottomRightBottomLeft[0] && topLeftTopRigtBottomRightBottomLeft[1] && topLeftTopRigtBottomRightBottomLeft[2] && !topLeftTopRigtBottomRightBottomLeft[3])
			{
				rotationToPutDetail=new Vector3(0,0,135); skipDetail=true;}
			
			if (!topLeftTopRigtBottomRightBottomLeft[0] && topLeftTopRigtBottomRightBottomLeft[1] && topLeftTopRigtBottomRightBottomLeft[2] && !topLeftTopRigtBottomRightBottomLeft[3]) {rotationToPutDetail=new Vector3(0,0,90);}
			

			if (!topLeftTopRigtBottomRightBottomLeft[0] && !topLeftTopRigtBottomRightBottomLeft[1] && topLeftTopRigtBottomRightBottomLeft[2] && !topLeftTopRigtBottomRightBottomLeft[3]) {rotationToPutDetail=new Vector3(0,0,45);}
			if (!topLeftTopRigtBottomRightBottomLeft[0] && topLeftTopRigtBottomRightBottomLeft[1] && topLeftTopRigtBottomRightBottomLeft[2] && topLeftTopRigtBottomRightBottomLeft[3])
			{
				rotationToPutDetail=new Vector3(0,0,45);skipDetail=true;}
			

			if (!topLeftTopRigtBottomRightBottomLeft[0] && !topLeftTopRigtBottomRightBottomLeft[1] && !topLeftTopRigtBottomRightBottomLeft[2] && topLeftTopRigtBottomRightBottomLeft[3]) {rotationToPutDetail=new Vector3(0,0,315);}
			if (topLeftTopRigtBottomRightBottomLeft[0] && !topLeftTopRigtBottomRightBottomLeft[1] && topLeftTopRigtBottomRightBottomLeft[2] && topLeftTopRigtBottomRightBottomLeft[3]){rotationToPutDetail=new Vector3(0,0,315);skipDetail=true;}
			if (topLeftTopRigtBottomRightBottomLeft[0] && !topLeftTopRigtBottomRightBottomLeft[1] && !topLeftTopRigtBottomRightBottomLeft[2] && topLeftTopRigtBottomRightBottomLeft[3]){rotationToPutDetail=new Vector3(0,0,270);}
			if (topLeftTopRigtBottomRightBottomLeft[0] && !topLeftTopRigtBottomRightBottomLeft[1] && !topLeftTopRigtBottomRightBottomLeft[2] && topLeftTopRigtBottomRightBottomLeft[3]) {rotationToPutDetail=new Vector3(0,0,270);}
			
			if (!topLeftTopRigtBottomRightBottomLeft[0] && topLeftTopRigtBottomRightBottomLeft[1] && !topLeftTopRigtBottomRightBottomLeft[2] && !topLeftTopRigtBottomRightBottomLeft[3]){rotationToPutDetail=new Vector3(0,0,135);}
			if (topLeftTopRigtBottomRightBottomLeft[0] && topLeftTopRigtBottomRightBottomLeft[1] && !topLeftTopRigtBottomRightBottomLeft[2] && topLeftTopRigtBottomRightBottomLeft[3])
			{
				rotationToPutDetail=new Vector3(0,0,225);skipDetail=true;}
			
			if (skipDetail) continue;
			
			
			// Diagonal details are nudged 0.15 along each axis toward their only occupied
			// quadrant; for a lone top-left cube, the angle is 225 and the point moves by
			// (-0.15,+0.15).
			if (rotationToPutDetail==new Vector3(0,0,45)){posToputDetail=new Vector3(posToputDetail.x+0.15f,posToputDetail.y-0.15f,0);}
			if (rotationToPutDetail==new Vector3(0,0,315)){posToputDetail=new Vector3(posToputDetail.x-0.15f,posToputDetail.y-0.15f,0);}
			
			if (rotationToPutDetail==new Vector3(0,0,135)) {posToputDetail=new Vector3(posToputDetail.x+0.15f,posToputDetail.y+0.15f,0);}
			
			if (rotationToPutDetail==new Vector3(0,0,225)){posToputDetail=new Vector3(posToputDetail.x-0.15f,posToputDetail.y+0.15f,0);}
			
			
			CubeSpaceForSpawn chosenForSpawn=AllCubesSpawnStruct[Random.Range(0,AllCubesSpawnStruct.Count)];
			CubeState CubeDetailtoPuts=Singleton<GridManager>.Instance.gridPoints[posOfCubeToPutdetail].CubeItContains;
			GameObject DetailSpawned=null;
			SpritesForCubes CategoryFound=GetRightSpriteCategory(CubeDetailtoPuts.lastTag);
			
			// 0, 1 or 2 selects a small, medium or big detail.
			int bigSmallOrMiddleDetail=Random.Range(0,3);
			if (CategoryFound==null)continue;

			if (bigSmallOrMiddleDetail==0) DetailSpawned=CategoryFound.SmallDetail[Random.Range(0,CategoryFound.SmallDetail.Length)];
			else if (bigSmallOrMiddleDetail==1) DetailSpawned=CategoryFound.MedDetail[Random.Range(0,CategoryFound.MedDetail.Length)];
			else if (bigSmallOrMiddleDetail==2) DetailSpawned=CategoryFound.BigDetail[Random.Range(0,CategoryFound.BigDetail.Length)];
			
			if (DetailSpawned==null) continue;
			
			CreatePartOfMonster(posToputDetail,0.1f,0,rotationToPutDetail,DetailSpawned,colorOfSprite,true,CubeDetailtoPuts);
			// Only a spawned detail removes its point, so a skipped point can be drawn again by a
			// later attempt.
			AlignedPath.RemoveAt(posInAlignedPath);
			
		}
		
	}




	/// <summary>
	/// Shared instancing step for eyes, details and back textures. A position equal to Vector3.zero
	/// or a null prefab is logged and nothing is spawned. zDeep is subtracted from z, so parts with
	/// a larger zDeep end at a smaller z.
	/// </summary>
	void CreatePartOfMonster(Vector3 positionToSpawn,float zDeep,float randomInPos,Vector3 rotation,GameObject partToPut,Color colorToPut,bool randomFlip,CubeState cubeParent)
	{
		if (positionToSpawn==Vector3.zero) {Debug.Log("problem1");return;}
		if (partToPut==null) {Debug.Log("problem2");return;}
		positionToSpawn=new Vector3(positionToSpawn.x,positionToSpawn.y,positionToSpawn.z-zDeep);

		GameObject CreatedPart= Instantiate(partToPut,positionToSpawn,Quaternion.Euler(rotation)) as GameObject;

		// Parts carrying MonsterEyeFollower are aimed at the winning player's instance, again with
		// playerWinning as a 1-based index.
		if (CreatedPart.GetComponent<MonsterEyeFollower>()) 
		{
			CreatedPart.GetComponent<MonsterEyeFollower>().PlayerToFollow=Singleton<PlayerManager>.Instance.playersInstance[comboRef.playerWinning-1].transform;
		}

		if (randomFlip)
		{
			int randomFlipX=Random.Range(0,2);
			// Half of the flip-enabled parts get an x scale of -1, a horizontal mirror.
			if (randomFlipX==1) CreatedPart.transform.localScale=new Vector3(-1,1,1);
		}
		
		// Every SpriteRenderer in the prefab, children included, gets the tint through its
		// material.
		SpriteRenderer[] SpritesToColor=CreatedPart.GetComponentsInChildren<SpriteRenderer>();
		for(int i=0;i<SpritesToColor.Length;i++) SpritesToColor[i].GetComponent<Renderer>().material.color=colorToPut;
		// Parts go under the cube's MonsterVisual when a cube is given, otherwise under the combo,
		// and are listed in MonsterPieces for ComboMonster.
		if (cubeParent!=null) CreatedPart.transform.parent=cubeParent.MonsterVisual.transform;
		else CreatedPart.transform.parent=comboRef.transform;

		ComboMonsterRef.MonsterPieces.Add(CreatedPart);
	}

	/// <summary>
	/// Draws a size from the range (lower bound clamped to 0..6, upper bound exclusive), then
	/// shrinks it until the footprint is clear. Size 2 or more needs the edge and diagonal
	/// half-steps that exist in the backup to still be free; size 1 needs only the edge half-steps.
	/// Points absent from the backup lie outside the combo and never block. Example: an eye at
	/// corner (2.5,2.5) drawn as 2, whose neighbour (2,2.5) an earlier eye took, falls to 1 and
	/// then to 0.
	/// </summary>
	int GetSizeOfSpawn(Vector3 chosenPosForSpawnMonster,Vector2 rangeOfsize)
	{
		int sizeOfSpawn=Random.Range((int)Mathf.Clamp(rangeOfsize.x,0,6),(int)rangeOfsize.y);
		bool restartSize=false;
		if (sizeOfSpawn>1)
		{
			for (int i=0;i<allDir.Length;i++)
			{
				if (allPossiblePlacementBackUp.Contains(chosenPosForSpawnMonster+allDir[i]/2f))
				{
					if (!allPossiblePlacement.Contains(chosenPosForSpawnMonster+allDir[i]/2f)){restartSize=true;break;}
					// i>0 pairs each direction with the previous one, and the repeated left at
					// index 4 completes all four diagonals.
					if (i>0 && allPossiblePlacementBackUp.Contains(chosenPosForSpawnMonster+allDir[i]/2f +allDir[i-1]/2f) &&
					    !allPossiblePlacement.Contains(chosenPosForSpawnMonster+allDir[i]/2f +allDir[i-1]/2f)){restartSize=true;break;}
				}
			}
		}
		
		if (restartSize) sizeOfSpawn=1;
		// Resetting the flag lets the size-1 check run on its own, so a size lowered from 2 can
		// drop further to 0.
		restartSize=false;
		
		if (sizeOfSpawn==1)
		{
			for (int i=0;i<allDir.Length;i++)
			{
				if (allPossiblePlacementBackUp.Contains(chosenPosForSpawnMonster+allDir[i]/2f)&&
				    !allPossiblePlacement.Contains(chosenPosForSpawnMonster+allDir[i]/2f)){restartSize=true;break;}
			}
		}
		
		if (restartSize) sizeOfSpawn=0;
		
		
		if (sizeOfSpawn>3) sizeOfSpawn=3;

		return sizeOfSpawn;
	}

	/// <summary>
	/// Reserves an eye's footprint in both pools. Size 0 removes just the point, size 1 also its
	/// four edge half-steps, and larger sizes also the four diagonal half-steps, a 3x3 block of
	/// half-grid points.
	/// </summary>
	void RemovePointRelativeToSize(int sizeOfSpawn,Vector3 posOfSpawn)
	{
		allPossiblePlacement.Remove(posOfSpawn);
		allPossiblePlacementSide.Remove(posOfSpawn);

		if (sizeOfSpawn>1)
		{
			for (int i=0;i<allDir.Length;i++)
			{
				allPossiblePlacement.Remove(posOfSpawn+allDir[i]/2f);
				allPossiblePlacementSide.Remove(posOfSpawn+allDir[i]/2f);
				if (i>0)
				{
					
					allPossiblePlacement.Remove(posOfSpawn+allDir[i]/2f +allDir[i-1]/2f);
					allPossiblePlacementSide.Remove(posOfSpawn+allDir[i]/2f +allDir[i-1]/2f);
				}
			}
		}
		else if (sizeOfSpawn==1)
		{
			for (int i=0;i<allDir.Length;i++)
			{
				allPossiblePlacement.Remove(posOfSpawn+allDir[i]/2f);
				allPossiblePlacementSide.Remove(posOfSpawn+allDir[i]/2f);
			}
		}
	}
	

	/// <summary>
	/// Rejection sampling over the cube's own candidates. A random candidate is returned if the
	/// shared pool still holds it; otherwise it is deleted from the cube's list for good and
	/// another is drawn. The list shrinks on every miss, so the loop ends, returning (-1,-1,-1)
	/// once the list is empty.
	/// </summary>
	Vector3 GetPositionForSpawn(CubeSpaceForSpawn chosenSpawnCube)
	{
		Vector3 chosenPosForSpawnMonster=new Vector3(-1,-1,-1);
		while (chosenPosForSpawnMonster==new Vector3(-1,-1,-1) && chosenSpawnCube.possiblePlacement.Count>0)
		{
			Vector3 chosenPosInCaseOfCheck=chosenSpawnCube.possiblePlacement[Random.Range(0,chosenSpawnCube.possiblePlacement.Count)];
			chosenPosForSpawnMonster=chosenPosInCaseOfCheck;
			if (!allPossiblePlacement.Contains(chosenPosForSpawnMonster)) 
			{
				chosenSpawnCube.possiblePlacement.Remove(chosenPosInCaseOfCheck);
				chosenPosForSpawnMonster=new Vector3(-1,-1,-1);
			}
		}
		return chosenPosForSpawnMonster;
	}

	/// <summary>
	/// Same sampling as GetPositionForSpawn, restricted to the cube's shared corners and pruning
	/// possiblePlacementCorner.
	/// </summary>
	Vector3 GetPositionForSpawnCorners(CubeSpaceForSpawn chosenSpawnCube)
	{
		Vector3 chosenPosForSpawnMonster=new Vector3(-1,-1,-1);
		while (chosenPosForSpawnMonster==new Vector3(-1,-1,-1) && chosenSpawnCube.possiblePlacementCorner.Count>0)
		{
			Vector3 chosenPosInCaseOfCheck=chosenSpawnCube.possiblePlacementCorner[Random.Range(0,chosenSpawnCube.possiblePlacementCorner.Count)];
			chosenPosForSpawnMonster=chosenPosInCaseOfCheck;
			if (!allPossiblePlacement.Contains(chosenPosForSpawnMonster)) 
			{
				chosenSpawnCube.possiblePlacementCorner.Remove(chosenPosInCaseOfCheck);
				chosenPosForSpawnMonster=new Vector3(-1,-1,-1);
			}
		}
		return chosenPosForSpawnMonster;
	}

	/// <summary>
	/// Same sampling over quarter-step side points, checked against the side pool.
	/// </summary>
	Vector3 GetPositionForSpawnSide(CubeSpaceForSpawn chosenSpawnCube)
	{
		Vector3 chosenPosForSpawnMonster=new Vector3(-1,-1,-1);
		while (chosenPosForSpawnMonster==new Vector3(-1,-1,-1) && chosenSpawnCube.possiblePlacementSide.Count>0)
		{
			Vector3 chosenPosInCaseOfCheck=chosenSpawnCube.possiblePlacementSide[Random.Range(0,chosenSpawnCube.possiblePlacementSide.Count)];
			chosenPosForSpawnMonster=chosenPosInCaseOfCheck;
			if (!allPossiblePlacementSide.Contains(chosenPosForSpawnMonster)) 
			{
				chosenSpawnCube.possiblePlacementSide.Remove(chosenPosInCaseOfCheck);
				chosenPosForSpawnMonster=new Vector3(-1,-1,-1);
			}
		}
		return chosenPosForSpawnMonster;
	}



	/// <summary>
	/// Returns the first category whose TagName equals the tag, or null when none does; every
	/// caller skips the piece on null.
	/// </summary>
	SpritesForCubes GetRightSpriteCategory(string tagToLookFor)
	{
		SpritesForCubes CategoryFound=null;
		for(int i=0;i<SpriteCategories.Length;i++)
		{
			if(SpriteCategories[i].TagName==tagToLookFor) 
			{
				CategoryFound=SpriteCategories[i];break;
			}
		}
		return CategoryFound;
	}


	/// <summary>
	/// Walks the four neighbours of each cube in allDir order. A present neighbour adds the shared
	/// edge midpoint. When the previous direction also had a neighbour and the diagonal cube
	/// exists, the centre of that 2x2 block is added as a corner; a missing neighbour adds a
	/// quarter-step side point instead. Example: a cube at (0,0) with cubes at (-1,0), (0,1) and
	/// (-1,1) gains edges (-0.5,0) and (0,0.5) and corner (-0.5,0.5).
	/// </summary>
	void GetPossiblePlacement(ComboMain combo)
	{

		foreach (CubeState cubeSpawnPossible in combo.cubesInCombo) 
		{
			CubeSpaceForSpawn actualStruct=new CubeSpaceForSpawn();
			actualStruct.tagOfCube=cubeSpawnPossible.lastTag;
			
			actualStruct.possiblePlacement.Add(cubeSpawnPossible.transform.position);
			actualStruct.possiblePlacementMiddle.Add(cubeSpawnPossible.transform.position);
			actualStruct.cube=cubeSpawnPossible;
			Vector3 pos=cubeSpawnPossible.transform.position;
			bool cubeDirL=false;
			for (int i=0;i<allDir.Length;i++)
			{
				
				if (combo.truePositionOfAllCubes.Contains(pos+allDir[i]))
				{
					actualStruct.possiblePlacement.Add(pos+allDir[i]/2f);
					actualStruct.possiblePlacementSideConnexion.Add(pos+allDir[i]/2f);

					
					// cubeDirL is false at i=0, so allDir[i-1] is never read at index -1; at i=4,
					// the repeated left closes the down-left corner.
					if (cubeDirL && combo.truePositionOfAllCubes.Contains(pos+allDir[i]+allDir[i-1]))
					{
						actualStruct.possiblePlacement.Add(pos+(allDir[i]+allDir[i-1])/2f);
						actualStruct.possiblePlacementCorner.Add(pos+(allDir[i]+allDir[i-1])/2f);
						allPossiblePlacementCorners.Add(pos+(allDir[i]+allDir[i-1])/2f);
					}
					cubeDirL=true;
				}
				else 
				{
					cubeDirL=false;
					
					actualStruct.possiblePlacementSide.Add(pos+allDir[i]/4f);
				}
			}
			
			// Left is visited twice (indices 0 and 4), so its edge midpoint can appear twice;
			// Distinct drops the repeat before the list enters the pools.
			actualStruct.possiblePlacement=actualStruct.possiblePlacement.Distinct().ToList();
			actualStruct.allPossiblePlacementOriginal.UnionWith(actualStruct.possiblePlacement);
			
			AllCubesSpawnStruct.Add(actualStruct);
			
			allPossiblePlacement.UnionWith(actualStruct.possiblePlacement);
			allPossiblePlacementSide.UnionWith(actualStruct.possiblePlacementSide);

		}


		// Snapshot of every point before any eye claims one; GetSizeOfSpawn reads it to ignore
		// points outside the combo.
		allPossiblePlacementBackUp.UnionWith(allPossiblePlacement);
		allPossiblePlacementBackUp.UnionWith(allPossiblePlacementSide);
	}

	/// <summary>
	/// Serializable so the SpriteCategories array can be filled in the Inspector; TagName is
	/// matched against a cube's lastTag, and each array is a pool of prefabs picked at random.
	/// </summary>
	[System.Serializable]
	public class SpritesForCubes
	{
		public string TagName;

		public GameObject[] SmallEyes;
		public GameObject[] MedEyes;
		public GameObject[] BigEyes;

		public GameObject[] SmallDetail;
		public GameObject[] MedDetail;
		public GameObject[] BigDetail;

		public GameObject[] backTexture;
	}
}
