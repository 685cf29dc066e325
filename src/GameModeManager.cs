/*
 * On Awake, chooses a difficulty from the menu choices and then, unless ignoreGlobalSettings is
 * set, fills the mode flags and round rules from PlayerDataLocal. Single-player mode plays one
 * round with a shared score. Mode 0 uses roundOption as both the point target and the timer, with
 * roundType choosing timer, point cap or stock. Any other mode keeps the values set in the
 * inspector.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameModeManager : Singleton<GameModeManager>
{
    public bool isSinglePlayer;
	
	public SingleDifficultyMode LineTimeDifficultyChosen;

	void Awake()
	{
		// Runs before the ignoreGlobalSettings check, so the difficulty applies even when the
		// other settings are ignored.
		SetDiffucltyMode ();

		if(ignoreGlobalSettings)
		{
			return;
		}


		if(PlayerDataLocal.modePick == ModePicked.singlePlayer)
		{
			isSinglePlayer = true;

			isMenu = false;
			isCharacterSelect = false;
			isTimerMode = false;
			isPointCapMode = false;
			isEveryBodyCombo = true;
			isScoreCommon = true;
			isPowerUp = false;

			roundOption = PlayerDataLocal.roundOption;

			roundsToWinGame = 1;
		}
		else if(PlayerDataLocal.modePick == 0)
		{
			isSinglePlayer = false;
			
			isMenu = false;
			isCharacterSelect = false;
			isTimerMode = false;
			isPointCapMode = false;
			isEveryBodyCombo = true;
			isScoreCommon = false;
			isPowerUp = false;
			
			roundOption = PlayerDataLocal.roundOption;
			scoreToWinRound = roundOption;
			timer = roundOption;
			roundsToWinGame = PlayerDataLocal.roundNumber;
			
			// Any roundType other than 0, 1 or 2 leaves both isTimerMode and isPointCapMode false.
			if(PlayerDataLocal.roundType == 2)
			{
				//Stock
				isSinglePlayer = true;
				// Stock rounds also set isSinglePlayer and replace the roundOption point target.
				scoreToWinRound = 10000000;
			}
			else if(PlayerDataLocal.roundType == 0)
			{
				//Time
				isTimerMode = true;
			}
			else if(PlayerDataLocal.roundType == 1)
			{
				//Points
				isPointCapMode = true;
			}
		}

        
	}


	void SetDiffucltyMode()
	{
		// More than one player left by the menus selects the Multi difficulties; otherwise Solo.
		if(CharacterSelection.selectedPlayers.Count > 1)
		{
			// Comparisons are case-sensitive, and a string other than these three leaves
			// LineTimeDifficultyChosen unchanged.
			if(PlayerDataLocal.difficulty == "Easy")
			{
				LineTimeDifficultyChosen = SingleDifficultyMode.Multi_Easy;
			}
			else if(PlayerDataLocal.difficulty == "Normal")
			{
				LineTimeDifficultyChosen = SingleDifficultyMode.Multi_Normal;
			}
			else if(PlayerDataLocal.difficulty == "Hard")
			{
				LineTimeDifficultyChosen = SingleDifficultyMode.Multi_Hard;
			}
		}
		else
		{
			if(PlayerDataLocal.difficulty == "Easy")
			{
				LineTimeDifficultyChosen = SingleDifficultyMode.Solo_Easy;
			}
			else if(PlayerDataLocal.difficulty == "Normal")
			{
				LineTimeDifficultyChosen = SingleDifficultyMode.Solo_Normal;
			}
			else if(PlayerDataLocal.difficulty == "Hard")
			{
				LineTimeDifficultyChosen = SingleDifficultyMode.Solo_Hard;
			}
		}
	}


	public bool isMenu;
	public bool isCharacterSelect;


    public bool isTimerMode;
    public int timer;



	public bool isPointCapMode;
	public int scoreToWinRound;



	public int roundsToWinGame;


	public bool isEveryBodyCombo;   //Combo
	
	public bool isScoreCommon;      //Combo


	public bool isPowerUp;
	
	
	public List<string> SpecialEffectCubesTag = new List<string>();
	
	
	public int roundOption;
	
	public int difficulty = 0;

	// Forces the global settings to be ignored
	public bool ignoreGlobalSettings;
}
