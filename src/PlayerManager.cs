using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Places the characters chosen in the selection scene at the level's Player1-4 spawn points and
/// sizes the score, colour and icon arrays to the player count.
/// </summary>
public class PlayerManager : Singleton<PlayerManager>
{
	/*
	 * All possible/avaliable characters
	 */
	public GameObject[] allCharacters;

	/// <summary>
	/// Filled from newPlayers by GetCharacters. These are the prefabs to instantiate, not live
	/// objects.
	/// </summary>
	public GameObject[] players = new GameObject[4];

    /*
	* The strings that are sent by the chacter select scene
	* The string dictates the order of players
	*/
    public List < string > playerString = new List<string>();

	/*
	* Get an array of all the characters that are already in the scene
	* Destroy them after the new array is set
	*/
	private GameObject[] playerSpawned = new GameObject[4];

	private GameObject[] prePlayerSpawned;

	private Vector3[] startPos = new Vector3[4] ;

    internal GameObject[] playersInstance = new GameObject[4];

    /*
     * This array creates custom list of new instatiated characters, since they are going to be imported from another scene
     */
    internal static List<GameObject> newPlayers = new List<GameObject>();

    internal bool isCharacterSelect;

    internal bool isMenu;

    void  Awake()
    {
        // Must run after GameModeManager has set its flags, since both are read here.
        if (Singleton<GameModeManager>.Instance.isMenu) isMenu = true;
        if (Singleton<GameModeManager>.Instance.isCharacterSelect) isCharacterSelect = true;

        playerString = CharacterSelection.selectedPlayers;

		//Awake is placed in the game scene (story mode not character select), if this is a Menu don't attempt to do anything with the players
		if (isMenu) return; 
        /*
         * Get the empty starting positions, marked by the gameobject titled 'Player' followed by value from 1 to 4
         * and get the actual player objects followed by the same naming convention
         */
		playerSpawned[0] = GameObject.FindGameObjectWithTag("Player1");
		playerSpawned[1] = GameObject.FindGameObjectWithTag("Player2");
		playerSpawned[2] = GameObject.FindGameObjectWithTag("Player3");
		playerSpawned[3] = GameObject.FindGameObjectWithTag("Player4");

        //If for some reason something was wrong with the character selection then just get the current position at the level (debug)
        if (playerString.Count <= 0 || isCharacterSelect) {
            // Used when no selection has been made, or in the character select scene. It keeps the
            // objects already placed and sets up four-player arrays.
            GetCurrentPlayers();
        }
        else {
            //Don't run when the characters are already there (when testing directly becomes problematic)
            if (playerSpawned[0] == null) return;
            else {
                /* 
                * First get the spawn point to placed the characters that GO to the level
                * 
                */
                GetSpawnPoints();

                /*
                * Get the players that are about to go to the level from the previous character selection scene
                */
                GetCharacters();

                /*
                * Reset the scores
                */
                ResetScores();

                // Must come after GetSpawnPoints and GetCharacters, because it reads startPos and
                // players. The old objects are destroyed only after the new ones exist.
                InstantiateNewPlayers();

                DeleteOldPlayers();
            }
        }
    }

    void GetCurrentPlayers () {
        playersInstance[0] = GameObject.FindGameObjectWithTag("Player1");
        playersInstance[1] = GameObject.FindGameObjectWithTag("Player2");
        playersInstance[2] = GameObject.FindGameObjectWithTag("Player3");
        playersInstance[3] = GameObject.FindGameObjectWithTag("Player4");

        //If we are running directly from this scene (debug) we have to set the scores and colors
        Singleton<ScoreManager>.Instance.scoreForPlayers = new int[4];
        Singleton<ScoreManager>.Instance.roundScoreForPlayers = new int[4];
        Singleton<ScoreManager>.Instance.playerColors = new Color[4];
        Singleton<PlayerColorsManager>.Instance.playerIcons = new Sprite[4];
        Singleton<PlayerColorsManager>.Instance.playerIconsWin = new Sprite[4];
    }

    void GetSpawnPoints() {
        // Every one of Player1-4 must exist, or the null reference throws and nothing after it
        // runs.
        for (int i = 0; i < playerSpawned.Length; i ++) startPos[i] = playerSpawned[i].transform.position;
    }

    void InstantiateNewPlayers () {
        // One slot per selected player, so all the arrays below have length playerString.Count,
        // from 1 to 4.
        playersInstance = new GameObject[playerString.Count];

        Singleton<ScoreManager>.Instance.scoreForPlayers = new int[playerString.Count];
        Singleton<ScoreManager>.Instance.roundScoreForPlayers = new int[playerString.Count];
        Singleton<ScoreManager>.Instance.playerColors = new Color[playerString.Count];
        Singleton<ScoreManager>.Instance.playersRatioBooster = new float[playerString.Count];
        Singleton<PlayerColorsManager>.Instance.playerIcons = new Sprite[playerString.Count];
        Singleton<PlayerColorsManager>.Instance.playerIconsWin = new Sprite[playerString.Count];

        for (int i = 0; i < playerString.Count; i ++) {
            // A booster of 1 leaves a player's ratio unchanged.
            Singleton<ScoreManager>.Instance.playersRatioBooster[i] = 1;
        }
        if (playerString.Count > 0) {
            for (int i = 0; i < playerString.Count; i ++) {
                // Players beyond index 3 would go past startPos and players, which hold four
                // entries each.
                playersInstance[i] = Instantiate(players[i], startPos[i], Quaternion.identity) as GameObject;
            }
        }
        ResetPlayerNumber();
        ResetPlayerColors ();
        Singleton<HUDManager>.Instance.UpdateColorAndIcons();
    }

    void GetCharacters (){
		
        for (int i = 0; i < playerString.Count; i ++) {
            switch (playerString[i]) {
                case "0":
                    Debug.LogWarning("Zeros are supposed to be removed. Something went wrong");
                    break;
                default:
                    // Every non-"0" entry takes the character at the same index in newPlayers, so
                    // newPlayers must be at least as long as playerString.
                    players[i] = newPlayers[i];
                    break;
                case "2":
                    players[i] = newPlayers[i];
                    break;
                case "3":
                    players[i] = newPlayers[i];
                    break;
                case "4":
                    players[i] = newPlayers[i];
                    break;
            }
        }
    }

    void ResetPlayerNumber () {
        for (int i = 0; i < playerString.Count; i ++) {
            // Slot i becomes player i+1, e.g. the second instance gets isPlayer2 and playerInt 2.
            CustomController controller = playersInstance[i].GetComponent<CustomController>();
            switch (i) {
                case 0:
                    controller.isPlayer1 = true;
                    controller.isPlayer2 = false;
                    controller.isPlayer3 = false;
                    controller.isPlayer4 = false;
                    controller.playerInt =  1;
                    break;
                case 1:
                    controller.isPlayer1 = false;
                    controller.isPlayer2 = true;
                    controller.isPlayer3 = false;
                    controller.isPlayer4 = false;
                    controller.playerInt = 2;
                    break;
                case 2:
                    controller.isPlayer1 = false;
                    controller.isPlayer2 = false;
                    controller.isPlayer3 = true;
                    controller.isPlayer4 = false;
                    controller.playerInt = 3;
                    break;
                case 3:
                    controller.isPlayer1 = false;
                    controller.isPlayer2 = false;
                    controller.isPlayer3 = false;
                    controller.isPlayer4 = true;
                    controller.playerInt = 4;
                    break;
            }
        }
    }

    void ResetPlayerColors () {
        
        for (int i = 0; i < playerString.Count; i ++) {
            // Assumes PlayerColorsManager.playerColors already has at least playerString.Count
            // entries, since this array is not resized here.
            Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorBase = playersInstance[i].GetComponent<PlayerColor> ().baseColor;
            Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorSat = playersInstance[i].GetComponent<PlayerColor> ().satColor;
            Singleton<PlayerColorsManager>.Instance.playerIcons[i] = playersInstance[i].GetComponent<PlayerColor> ().icon;
            Singleton<PlayerColorsManager>.Instance.playerIconsWin[i] = playersInstance[i].GetComponent<PlayerColor>().winIcon;
        }
    }

    void ResetScores () {
        // Runs before InstantiateNewPlayers, so it clears the score array from the previous scene.
        // The new array is already zero-filled.
        for (int i = 0; i < Singleton<ScoreManager>.Instance.scoreForPlayers.Length; i ++)
        {
            Singleton<ScoreManager>.Instance.scoreForPlayers[i] = 0;
        }
    }

    void DeleteOldPlayers () {
        //Only destroy them when the game is actually being played (this means isMenu is off)
        for (int i = 0; i < playerSpawned.Length; i ++)
        {
            // Destroys the scene's placeholder spawn objects. Their positions were already copied
            // into startPos.
            Destroy(playerSpawned[i].gameObject);
        }
    }
}
