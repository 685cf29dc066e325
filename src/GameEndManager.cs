/*
 * Drives the end-of-game screen. Start builds one hidden panel per player instance, each with a
 * portrait, a highlighter and stat texts, sized from PlayerManager. Update then polls EndGame,
 * which acts once after isGame is set and is latched by isDoinIt. In multiplayer it slides the
 * panels in, fills them from PlayerStats and marks the winner given by gamePlayer; in single
 * player it takes the solo path. Either path sets panelsOpened, after which Confirm or Cancel
 * opens a confirm menu that reloads the scene or returns to level selection, while achievements,
 * stats and level unlocks go to Steam and the save.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class GameEndManager : Singleton<GameEndManager> {

	public GameObject endGamePanel;
	private GameObject[] endGamePanelInstances;
	public GameObject portrait;
	private GameObject[] portraitInstances;
	public GameObject TeamScore;

	/// <summary>
	/// Index of the winning player; it picks the winner portrait, highlighter and jingle, so it
	/// must be set before EndGame runs.
	/// </summary>
	internal int gamePlayer;
	
	/// <summary>
	/// EndGame does nothing until this is true, and this class never sets it.
	/// </summary>
	internal bool isGame = false;
	internal bool isDoinIt=false; //True à partir du moment ou l'affiche est demandé.
	private Vector3[] panelPositions;

	private UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration vignette;
	
	/// <summary>
	/// Filled by ReorderPortraits from each player's PlayerColor and indexed by player, so each
	/// array needs at least as many slots as there are players.
	/// </summary>
	public Sprite[] allPortraits;
	public Sprite[] winPortraits;
	private GameObject[] highlighters;
	
	private TextMesh[] scoresTexts;
	private TextMesh[] combosTexts;
	private TextMesh[] stealsTexts;
	private TextMesh[] closesTexts;

	public GameObject soloScorePanel;
	public GameObject interfaceButtons;
	private GameObject interfaceButtonsInstance;
	/// <summary>
	/// Set by either show coroutine; Update reads Confirm and Cancel only once it is true.
	/// </summary>
	private bool panelsOpened = false;
	public GameObject MonsterSpawner;
	private Player _playerObject;
	public bool unlockLevelAtEnd;
	public int worldInt;
	public int levelInt;

	private IList<Rewired.Player> allPlayers;

	void Start () {
		// InitializeArrays sizes the arrays that BuildPanels fills, and ReorderPortraits runs
		// before BuildPanels so the panels get the players' portraits. The panels stay hidden
		// until EndGame.
		InitializeArrays();
		ReorderPortraits();
		BuildPanels();
		ActivatePanels(false);
		_playerObject = Rewired.ReInput.players.GetSystemPlayer();
		Controller[] joys = Rewired.ReInput.controllers.GetControllers(ControllerType.Joystick);
		if (joys !=null) {
			foreach(Controller c in joys){
					// Every joystick is added to the system player so any pad can answer the end
					// menu; false leaves each one with its current player as well.
					_playerObject.controllers.AddController(c, false);
			}
		}
		ReorderPortraits();
	}
	
	void Update () {
		// Inspector toggle that runs the solo show once, then clears itself.
		if (test){
			StartCoroutine(ShowPanelsSolo());
			test = false;
		}
		EndGame();
		if (panelsOpened){
			EndGameOptions();
		}
	}

	void EnableControls(bool isEnabled) {
		allPlayers = ReInput.players.AllPlayers;
		foreach(var p in allPlayers){
			p.controllers.maps.SetAllMapsEnabled(isEnabled);
		}
	}

	public void EndGame(){
		if (!isGame) {
			return;
		}
		if (isDoinIt){
			return;
		}
		// All players lose input while the panels animate; in multiplayer HighlightWinner turns it
		// back on.
		EnableControls(false);
		if (PlayerDataLocal.modePick == ModePicked.singlePlayer) {
			StartCoroutine(ShowPanelsSolo());
			if (soloScorePanel != null) {
				GameObject soloPanel = Instantiate(soloScorePanel,soloScorePanel.transform.position,Quaternion.identity) as GameObject;
				// Solo stats achievements are posted only when a solo score panel is assigned.
				PostStatsAchievements();
			}
		}else {
			ActivatePanels(true);
			StartCoroutine(ShowPanels());
		}

		// The level music gives way to the winner's jingle only when music is switched on.
		if (PlayerData.musicOnOffValue) {
			SoundManager.Instance.StopSound(SoundManager.Instance.LevelMusic);
			SoundManager.Instance.StartSound(GetWinnerMusic(),false);
		}
		isDoinIt=true;
		
		SteamTenRoundsAchievement();
		SteamMillionPointsAchievement();
		SteamHundredGamesAchievement();
	}
	
	IEnumerator ShowPanels() {
		SetTextPoints();
		for (int i = 0; i < endGamePanelInstances.Length; i++){
			// WaitForSeconds counts scaled time, so scaling the wait by timeScale keeps the
			// stagger near 0.1 real seconds: at timeScale 0.5 it waits 0.05 scaled seconds.
			yield return new WaitForSeconds(0.1f * Time.timeScale);
			// Panels start 20 units above the centre and slide down, one after another, to the
			// slots BuildPanels computed.
			iTween.MoveTo(endGamePanelInstances[i],iTween.Hash("position",panelPositions[i],"speed",50f * Time.timeScale,"easetype",iTween.EaseType.easeOutBack));
		}
		yield return new WaitForSeconds(0.1f * Time.timeScale);
		ShowWinner();
		panelsOpened = true;
		GameObject monsterSpawner = Instantiate(MonsterSpawner,new Vector3(15f,19f,-5f),Quaternion.identity) as GameObject;
		monsterSpawner.GetComponent<MenuSpawnMonster>().timeBetweenSpawn = 0.5f;
		UnlockLevel();
	}
	IEnumerator ShowPanelsSolo() {
		panelsOpened = true;
		yield return null;
		GameObject monsterSpawner = Instantiate(MonsterSpawner,new Vector3(15f,19f,-5f),Quaternion.identity) as GameObject;
		monsterSpawner.GetComponent<MenuSpawnMonster>().timeBetweenSpawn = 0.5f;
		UnlockLevel();
	}
	IEnumerator HidePanels() {
		yield return null;
	}

	void SetTextPoints(){
		int comboTotal = 0;
		int stealTotal = 0;
		int closedTotal = 0;
		// Assumes PlayerStats.playersStats has at least one entry per panel.
		for (int i=0; i<endGamePanelInstances.Length; i++){
			int scoreText = PlayerStats.Instance.playersStats[i].ScoreTotal;
			int comboText = PlayerStats.Instance.playersStats[i].ComboCount;
			int stealText = PlayerStats.Instance.playersStats[i].Steal;
			int closedText = PlayerStats.Instance.playersStats[i].ComboClosed;
			scoresTexts[i].text = scoreText.ToString();
			combosTexts[i].text = comboText.ToString();
			stealsTexts[i].text = stealText.ToString();
			closesTexts[i].text = closedText.ToString();
			// Each player is checked on their own, and the totals are checked too only in single
			// player. With combos of 6 and 5, neither player reaches 10, but the total of 11 earns
			// the first tier in solo.
			SteamGameStatsAchievement(comboText,stealText,closedText);
			comboTotal += comboText;
			stealTotal += stealText;
			closedTotal += closedText;
		}
		if (PlayerDataLocal.modePick == ModePicked.singlePlayer) {
			SteamGameStatsAchievement(comboTotal,stealTotal,closedTotal);
		}
	}
	
	/// <summary>
	/// Mode 1's checks: each player on their own, then the summed totals.
	/// </summary>
	void PostStatsAchievements() {
		int comboTotal = 0;
		int stealTotal = 0;
		int closedTotal = 0;
		// The loop length comes from PlayerManager.playerString rather than from the panels, and
		// the totals are always checked here.
		for (int i=0; i<Singleton<PlayerManager>.Instance.playerString.Count; i++){
			int scoreText = PlayerStats.Instance.playersStats[i].ScoreTotal;
			int comboText = PlayerStats.Instance.playersStats[i].ComboCount;
			int stealText = PlayerStats.Instance.playersStats[i].Steal;
			int closedText = PlayerStats.Instance.playersStats[i].ComboClosed;
			SteamGameStatsAchievement(comboText,stealText,closedText);
			comboTotal += comboText;
			stealTotal += stealText;
			closedTotal += closedText;
		}
		SteamGameStatsAchievement(comboTotal,stealTotal,closedTotal);
	}
	
	void ShowWinner(){
		// The winner's portrait switches to its win sprite and moves up from the 0.252 local
		// height that BuildPanels gave it.
		portraitInstances[gamePlayer].GetComponent<SpriteRenderer>().sprite = winPortraits[gamePlayer];
		portraitInstances[gamePlayer].transform.localPosition = new Vector3 (0f,0.271f,-0.1f);
		iTween.PunchScale(portraitInstances[gamePlayer].gameObject, new Vector3(0.67f,0.67f,0.67f),1f);
		HighlightWinner();
	}

	void BuildPanels() {
			for (int i=0; i< Singleton<PlayerManager>.Instance.playersInstance.Length; i++){
				// Screen centre at depth 10+i, so each panel sits one unit further from the camera
				// than the one before.
				Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3((Screen.width/2), Screen.height/2,10+i));
				float distanceBetweenpanel = 6f;
				// Centres the row: the offset is i*6 minus (n-1)*3, so four players get -9, -3, 3
				// and 9.
				float spacingX = (i) * distanceBetweenpanel - ((Singleton<PlayerManager>.Instance.playersInstance.Length - 1) * (distanceBetweenpanel/2));
				Vector3 newPos = new Vector3 ((pos.x) + spacingX, pos.y, pos.z);
				panelPositions[i] = newPos;
				newPos = new Vector3(pos.x,pos.y + 20,pos.z);
				endGamePanelInstances[i] = Instantiate(endGamePanel,newPos,Quaternion.identity) as GameObject;
				// The player's base colour at alpha 0.55 tints both the child Panel sprite and the
				// panel's own material.
				Color panelColor = new Color (Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorBase.r,Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorBase.g,Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorBase.b,0.55f);
				endGamePanelInstances[i].gameObject.transform.FindChild("Panel").GetComponent<SpriteRenderer>().color = panelColor;
				endGamePanelInstances[i].GetComponent<Renderer>().material.color = panelColor;
				endGamePanelInstances[i].transform.localScale = new Vector3 (12f,12f,1f);
				portraitInstances[i] = Instantiate(portrait,pos,Quaternion.identity) as GameObject;
				// Parenting makes the portrait move with its panel; the local position set next
				// replaces the spawn position.
				portraitInstances[i].transform.parent = endGamePanelInstances[i].transform;
				portraitInstances[i].transform.localPosition = new Vector3(0f,0.252f,-0.1f);
				portraitInstances[i].transform.localScale = new Vector3(0.42f, 0.42f, 0.42f);
				portraitInstances[i].GetComponent<SpriteRenderer>().sprite = allPortraits[i];
				portraitInstances[i].GetComponent<SpriteRenderer>().sortingLayerName = "UI";
				portraitInstances[i].GetComponent<SpriteRenderer>().sortingOrder = 5;
				Color highLitColor = Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorSat;
				// Child objects are found by name, so the panel prefab needs Highlighter, Panel,
				// star, Score, ComboScore, StealScore and CloseScore, and each score text needs a
				// scoreBG child.
				highlighters[i] = endGamePanelInstances[i].gameObject.transform.FindChild("Highlighter").gameObject;
				highlighters[i].GetComponent<SpriteRenderer>().color = highLitColor;
				highlighters[i].SetActive(false);
				Color scoreBGColor = new Color (Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorBase.r,Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorBase.g,Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorBase.b,0.5f);
				// Score backgrounds use the base colour at alpha 0.5, darkened by lowering its HSB
				// brightness by 0.2.
				HSBColor hsb = HSBColor.FromColor(scoreBGColor);
				hsb.b -= 0.2f;
				scoreBGColor = HSBColor.ToColor(hsb);
				scoresTexts[i] = endGamePanelInstances[i].gameObject.transform.FindChild("Score").gameObject.GetComponent<TextMesh>();
				combosTexts[i] = endGamePanelInstances[i].gameObject.transform.FindChild("ComboScore").gameObject.GetComponent<TextMesh>();
				stealsTexts[i] = endGamePanelInstances[i].gameObject.transform.FindChild("StealScore").gameObject.GetComponent<TextMesh>();
				closesTexts[i] = endGamePanelInstances[i].gameObject.transform.FindChild("CloseScore").gameObject.GetComponent<TextMesh>();
				scoresTexts[i].gameObject.transform.FindChild("scoreBG").GetComponent<Renderer>().material.color = scoreBGColor;
				combosTexts[i].gameObject.transform.FindChild("scoreBG").GetComponent<Renderer>().material.color = scoreBGColor;
				stealsTexts[i].gameObject.transform.FindChild("scoreBG").GetComponent<Renderer>().material.color = scoreBGColor;
				closesTexts[i].gameObject.transform.FindChild("scoreBG").GetComponent<Renderer>().material.color = scoreBGColor;
			}
	}
	
	void ActivatePanels (bool show) {
		if (show){
			foreach (GameObject g in endGamePanelInstances) {
				if (g != null) {
					g.SetActive(true);
				}
			}
		}else{
			foreach (GameObject g in endGamePanelInstances) {
				if(g!= null) {
					g.SetActive(false);
				}
			}
		}
	}
	
	void HighlightWinner(){
		for (int i=0; i < endGamePanelInstances.Length; i++) {
			highlighters[i].SetActive(false);
		}
		highlighters[gamePlayer].SetActive(true);
		endGamePanelInstances[gamePlayer].gameObject.transform.FindChild("star").gameObject.SetActive(true);
		highlighters[gamePlayer].transform.localPosition = new Vector3 (0f,-0.074f,0f);
		iTween.PunchScale(highlighters[gamePlayer].gameObject,new Vector3(0.097f,0.121f,0.097f),0.097f);
		// Player input comes back here, at the end of the multiplayer sequence.
		EnableControls(true);
	}
	void ReorderPortraits(){
		for (int i=0; i<Singleton<PlayerManager>.Instance.playersInstance.Length; i++){
			// Index i of both inspector arrays is overwritten with player i's lose and win images.
			allPortraits[i] = Singleton<PlayerManager>.Instance.playersInstance[i].GetComponent<PlayerColor>().loseImage;
			winPortraits[i] = Singleton<PlayerManager>.Instance.playersInstance[i].GetComponent<PlayerColor>().winImage;
		}
	}

	void InitializeArrays(){
		int length = Singleton<PlayerManager>.Instance.playersInstance.Length;
		endGamePanelInstances = new GameObject[length];
		portraitInstances = new GameObject[length];
		panelPositions = new Vector3[length];
		highlighters = new GameObject[length];
		scoresTexts = new TextMesh[length];
		combosTexts = new TextMesh[length];
		stealsTexts = new TextMesh[length];
		closesTexts = new TextMesh[length];
	}
	AudioSource GetWinnerMusic(){
		// The jingle is chosen by the winner's CustomController.playerName; four names have their
		// own jingle, and any other name falls back to the menu music.
		string winnerName = Singleton<PlayerManager>.Instance.playersInstance[gamePlayer].GetComponent<CustomController>().playerName;
		if (winnerName == "FatMaxk"){
			return Singleton<SoundManager>.Instance.FMJingle;
		}else{
			if (winnerName == "DoubleTrouble"){
				return Singleton<SoundManager>.Instance.DTJingle;
			}else{
				if (winnerName == "GarbageKing"){
					return Singleton<SoundManager>.Instance.GKJingle;
				}else{
					if (winnerName == "MarcAndre"){
						return Singleton<SoundManager>.Instance.MAJingle;
					}else{
						return Singleton<SoundManager>.Instance.MenuMusic;
					}
				}
			}
		}
	}
	
	void UnlockLevel() {
		if (unlockLevelAtEnd) {
			// Marks the level unlocked and saves at once, then checks the all-levels achievement.
			PlayerData.unlockedLevelsValue[worldInt,levelInt] = 1;
			Debug.Log("UNLOCKED LEVEL WORLD: "+ worldInt + " LEVEL: " + levelInt);
			GameSave.Save();
			SteamAllLevelsAchievement();
		}
	}
	
	void SteamAllLevelsAchievement() {
		if (!SteamManager.Initialized) {return;}
		// Only unlocking world 2, level 5 awards this achievement.
		if (worldInt == 2 && levelInt == 5) {
			SteamManager.UnlockAchievement("ALL_LEVELS");
		}
	}
	void SteamTenRoundsAchievement() {
		if (!SteamManager.Initialized) {return;}
		if (Singleton<GameModeManager>.Instance.roundsToWinGame >= 3) {
			SteamManager.UnlockAchievement("TEN_ROUNDS");
		}
	}
	void SteamMillionPointsAchievement() {
		if (!SteamManager.Initialized) {return;}
		// Uses the combined score of all players against a threshold of 10000.
		if (ScoreManager.Instance.ScoreTotalPlayers >= 10000) {
			SteamManager.UnlockAchievement("MAX_POINTS");
		}
	}
	void SteamHundredGamesAchievement() {
		if (!SteamManager.Initialized) {return;}
		// Only in the mode with value 0, which GoBackToPreviousMenu treats as multiplayer, does
		// the games-played stat grow by one before it is compared against 100.
		if (PlayerDataLocal.modePick == 0) {
			SteamManager.UpdateSteamStat("MULTI_GAMES_PLAYED",1,false);
			if (SteamManager.CompareStats("MULTI_GAMES_PLAYED",100)) {
				SteamManager.UnlockAchievement("HUNDRED_GAMES");
			}
		}
	}
	/// <summary>
	/// Tiers are cumulative: a steal count of 25 unlocks STEAL_1 and STEAL_2. The fourth combo tier
	/// also needs single player mode and more than one entry in playerString.
	/// </summary>
	void SteamGameStatsAchievement(int comboCount, int stealCount, int claimCount) {
		if (!SteamManager.Initialized) {return;}
		if (comboCount > 0) {
			if (comboCount >= 10) {
				SteamManager.UnlockAchievement("CREATE_1");
			}
			if (comboCount >= 25) {
				SteamManager.UnlockAchievement("CREATE_2");
			}
			if (comboCount >= 50) {
				SteamManager.UnlockAchievement("CREATE_3");
			}
			if (comboCount >= 75 && PlayerDataLocal.modePick == ModePicked.singlePlayer && Singleton<PlayerManager>.Instance.playerString.Count > 1) {
				SteamManager.UnlockAchievement("CREATE_4");
			}
		}
		if (stealCount > 0) {
			if (stealCount >= 10) {
				SteamManager.UnlockAchievement("STEAL_1");
			}
			if (stealCount >= 20) {
				SteamManager.UnlockAchievement("STEAL_2");
			}
			if (stealCount >= 30) {
				SteamManager.UnlockAchievement("STEAL_3");
			}
			if (stealCount >= 40) {
				SteamManager.UnlockAchievement("STEAL_4");
			}
		}
		if (claimCount > 0) {
			if (claimCount >= 10) {
				SteamManager.UnlockAchievement("CLAIM_1");
			}
			if (claimCount >= 20) {
				SteamManager.UnlockAchievement("CLAIM_2");
			}
			if (claimCount >= 30) {
				SteamManager.UnlockAchievement("CLAIM_3");
			}
			if (claimCount >= 40) {
				SteamManager.UnlockAchievement("CLAIM_4");
			}
		}
	}

	/// <summary>
	/// Stops EndGameOptions from starting a second confirm coroutine while one is open.
	/// </summary>
	private bool isWaitingForConfirm;
	public GameObject confirmMenu;
	public GameObject confirmMenuBack;
	void EndGameOptions() {
		// Either button opens the confirm menu; the choice itself is read inside WaitForConfirm.
		if (_playerObject.GetButtonDown("Cancel") || _playerObject.GetButtonDown("Confirm")) {
			if (!isWaitingForConfirm) {
				StartCoroutine(WaitForConfirm());
			}
		}
	}

	IEnumerator WaitForConfirm() {
		isWaitingForConfirm = true;
		confirmMenuBack.SetActive(true);
		// The menu is shown at zero scale so the iTween grow can pop it in.
		confirmMenu.transform.localScale = new Vector3(0,0,0);
		confirmMenu.SetActive(true);
		// Input is off for the first 0.4 seconds, and presses are read only after a further 0.4
		// seconds, by which time the 0.2 second grow tween has finished.
		EnableControls(false);
		yield return new WaitForSeconds(0.4f);
		EnableControls(true);
			iTween.ScaleTo(confirmMenu.gameObject,iTween.Hash("scale", new Vector3(1,1,1),"time",0.2f,"easetype","easeOutBack"));
		yield return new WaitForSeconds(0.4f);
		while (isWaitingForConfirm){
		if (_playerObject != null) {
			// Confirm clears the thrown cubes and reloads the current scene through the loading
			// screen.
			if (_playerObject.GetButtonDown("Confirm")) {
				GridManager.Instance.DestroyThrowingCubes();
				LoadingScreen.Instance.StartCoroutine("LoadLevelScreen",Application.loadedLevelName);
				isWaitingForConfirm = false;
			}else if (_playerObject.GetButtonDown("Cancel")) {
				if (PlayerData.musicOnOffValue) {
					SoundManager.Instance.StopSound(GetWinnerMusic());
					SoundManager.Instance.StartSound(SoundManager.Instance.MenuMusic,false);
				}
				LoadingScreen.Instance.StartCoroutine("LoadLevelScreen","LevelSelection2");
				isWaitingForConfirm = false;
			}
		}
		// Polls once per frame until a choice clears isWaitingForConfirm.
		yield return null;
		}
		confirmMenu.SetActive(false);
	}
	
	


	public bool test;
	public int numberOfInfos = 3;
}
