/*
 * Keeps the in-game score HUD in step with ScoreManager. Start hides score slots beyond the player
 * count and shows either the per-player scores or the shared total, depending on
 * GameModeManager.isScoreCommon. UpdatePoints rewrites and punches only the scores that changed,
 * then marks the leader by tinting the backdrop and swapping in the winner icon. FlashBackGround
 * briefly flashes the leader's colour.
 */
using UnityEngine;
using System.Collections;

public class HUDManager : Singleton<HUDManager> {

	public TextMesh[] scoresText;
	public MeshRenderer[] scoresBackground;
	public SpriteRenderer[] scoresIcons;
	public GameObject screenBackground;
	public TextMesh ScoreTotal;
	// Use this for initialization
	void Start () {
		SetScoreDisplay();
		// Every slot starts grey with "--", and slots that have a score turn white, so
		// scoreForPlayers must not be longer than scoresText.
		for (int i=0; i<scoresText.Length; i++){
			scoresText[i].color = Color.gray;
			scoresText[i].text = "--";
		}
		for (int i=0; i<ScoreManager.Instance.scoreForPlayers.Length; i++){
			scoresText[i].color = Color.white;
		}
		if (GameModeManager.Instance.isScoreCommon) {
			for (int i=0; i<scoresText.Length; i++){
				scoresText[i].gameObject.SetActive(false);
			}
		}else {
			ScoreTotal.gameObject.SetActive(false);
		}
	}
	void SetScoreDisplay() {
		int playersNb = Singleton<PlayerManager>.Instance.playersInstance.Length;
		for (int i=0; i<scoresText.Length; i++){
			// Keeps slots 0 to playersNb-1 and hides the rest: with 2 players, slots 2 and up are
			// hidden.
			if (i<= playersNb - 1) continue;
			scoresText[i].gameObject.SetActive(false);
		}
	}
	public IEnumerator FlashBackGround() {
		Color startColor = screenBackground.GetComponent<Renderer>().material.color;
		Color newColor = Color.white;
		int curWin = ScoreManager.Instance.GetCurrentWinner();
		// A negative winner index means there is no leader, and the flash stays white.
		if (curWin >= 0) {
			newColor = PlayerColorsManager.Instance.playerColors[ScoreManager.Instance.GetCurrentWinner()].playerColorSat;
		}
			// The flash uses alpha 0.4, and the original colour comes back after 0.25 seconds.
			newColor = new Color (newColor.r,newColor.g, newColor.b,0.4f);
			
			screenBackground.GetComponent<Renderer>().material.color = newColor;

		yield return new WaitForSeconds(0.25f);
			screenBackground.GetComponent<Renderer>().material.color = startColor;
	}
	
	public void UpdatePoints() {
		if (GameModeManager.Instance.isScoreCommon) {
			ScoreTotal.text = ScoreManager.Instance.ScoreTotalPlayers.ToString();
		}
		for (int i=0; i < ScoreManager.Instance.scoreForPlayers.Length; i++ ) {
			// Comparing against the shown text avoids punching scores that did not change.
			if (scoresText[i].text != ScoreManager.Instance.scoreForPlayers[i].ToString()) {
				scoresText[i].text = ScoreManager.Instance.scoreForPlayers[i].ToString();
				iTween.PunchScale(scoresText[i].gameObject, new Vector3(2,2,2),1);
			}
		}
		ShowWinner();
	}
	
	void ShowWinner() {
		if (GameModeManager.Instance.isMenu) {return;}
		int curWin = ScoreManager.Instance.GetCurrentWinner();
		// Skipped in menus and when there is no leader.
		if (curWin < 0) {return;}
		if (screenBackground.gameObject.GetComponent<Renderer>().material.color != PlayerColorsManager.Instance.playerColors[curWin].playerColorSat) {
			// The winner's colour at alpha 0.08 gives a faint tint.
			Color flashColor = new Color (PlayerColorsManager.Instance.playerColors[curWin].playerColorSat.r, PlayerColorsManager.Instance.playerColors[curWin].playerColorSat.g, PlayerColorsManager.Instance.playerColors[curWin].playerColorSat.b,0.08f);
			screenBackground.gameObject.GetComponent<Renderer>().material.color = flashColor;
		}
		SetWinningIcon(curWin);
	}

	//FONCTION DE COULEURS ET D'ICON
	public void UpdateColorAndIcons() {
		int playerIndex = 0;
		foreach (MeshRenderer t in scoresBackground) {
			Color tempColor = PlayerColorsManager.Instance.playerColors[playerIndex].playerColorSat;
			// Backgrounds take the player colours in order but keep their own alpha.
			t.material.color = new Color (tempColor.r,tempColor.g,tempColor.b,t.material.color.a);
			playerIndex++;
		}

		int iconIndex = 0;
		foreach (Sprite tempIcon in PlayerColorsManager.Instance.playerIcons) {
			scoresIcons[iconIndex].sprite = tempIcon;
			iconIndex++;
		}
	}


	public void SetWinningIcon(int winner) {
		// All icons reset to normal and all texts to 1.25 scale before the winner gets the win
		// icon and double scale.
		for (int i=0; i<PlayerColorsManager.Instance.playerIcons.Length; i++){
			scoresIcons[i].sprite = PlayerColorsManager.Instance.playerIcons[i];
			scoresText[i].transform.localScale = new Vector3(1.25f,1.25f,1f);
		}
		scoresIcons[winner].sprite = PlayerColorsManager.Instance.playerIconsWin[winner];
		scoresText[winner].transform.localScale = new Vector3(2f,2f,1f);
		scoresText[winner].transform.localScale = new Vector3(2f,2f,1f);
	}
}
