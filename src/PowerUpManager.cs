/*
 * Keeps a tag-to-prefab table of power-ups with solo and multiplayer variants, and clears tracked
 * power-up cubes and effects from the grid and scene.
 */
using UnityEngine;
using System.Collections.Generic;


public class PowerUpManager : Singleton < PowerUpManager > {

	public GameObject DestructableCube;
	public int MinCubeForPU = 6;
	public List <PowerUps> PowerUpList = new List<PowerUps>() ;

	private List <CubeState> PowerUpsBody = new List<CubeState>();
	private List <GameObject> PowerUpsSpecialEffect = new List<GameObject> ();
	private Vector3 [] EightDir;

	void Start() {

		EightDir = new Vector3[8];
		EightDir[0] = new Vector3 (-1, 0 , 0);
		EightDir[1] = new Vector3 (-1, +1 , 0);
		EightDir[2] = new Vector3 (0, +1 , 0);
		EightDir[3] = new Vector3 (+1, +1 , 0);
		EightDir[4] = new Vector3 ( +1, 0 , 0);
		EightDir[5] = new Vector3 ( +1, -1 , 0);
		EightDir[6] = new Vector3 (0, -1 , 0);
		EightDir[7] = new Vector3 ( -1 , -1 , 0);
	}


	
	public void DestroyAllPU () {

		
		for (int i = 0; i < PowerUpsSpecialEffect.Count; i++) {
			Destroy (PowerUpsSpecialEffect[i].gameObject);
		}
		// Each body leaves its grid cell before its object is destroyed, and both lists are
		// emptied at the end.
		for (int i = 0; i < PowerUpsBody.Count; i++) {
			Singleton<GridManager>.Instance.RemoveCubeOffGrid(PowerUpsBody[i]);
			Destroy(PowerUpsBody[i].gameObject);
		}
		
		PowerUpsSpecialEffect.Clear();
		PowerUpsBody.Clear();
	}

	
	/// <summary>
	/// Scans every entry, so when several share the tag the last one wins; returns null when none
	/// matches.
	/// </summary>
	public GameObject GetPu(string tag){

		GameObject PowerUpTochoose = null;

		for (int i = 0; i < PowerUpList.Count; i++) {
			if (PowerUpList[i].tagName == tag) {

				// The mode is read at each call: SoloPU in single player, MultiPU otherwise.
				if (GameModeManager.Instance.isSinglePlayer)
				PowerUpTochoose = PowerUpList[i].SoloPU;
				else {
				PowerUpTochoose = PowerUpList[i].MultiPU;
				}
			}
		}
		return PowerUpTochoose;
	}

	[System.Serializable]
	public class PowerUps{

		public string tagName;
		public GameObject MultiPU;
		public GameObject SoloPU;

	}

}
