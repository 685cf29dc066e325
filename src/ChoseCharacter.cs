/*
 * Runs one player's character picker. The stick steps through characterImages and skips characters
 * that another player holds in PlayerDataLocal.charactersPick. Only the selected image is shown,
 * and the choice is recorded in the static selectedIndexes list that all pickers share. Each frame
 * the picker also moves right off a character another player has taken, and disabling the
 * component freezes input until it is enabled again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChoseCharacter : MonoBehaviour {
	internal static List<int> selectedIndexes = new List<int>();
	public ChoseCharacter[] CharacterSelectionLists;
	public int playerNb=1;
	internal int _currentChoice;

	bool isChanging = false;
	bool isChosen = false;
	GameObject leftArrow;
	GameObject rightArrow;

	public List<GameObject> characterImages = new List<GameObject>();

	private Rewired.Player _playerObject;
	void OnEnable(){
		isChanging=false;
		isChosen=false;
	}
	void OnDisable(){
		isChosen=true;
	}
	void Awake(){
		//INIT JOUEUR
		_playerObject= Rewired.ReInput.players.GetPlayer(playerNb-1);
		// Player 2 starts on index 1, so characterImages needs at least playerNb entries or
		// DisableAllImages throws.
		_currentChoice=playerNb-1;
		selectedIndexes.Add(-1);
		selectedIndexes.Add(-1);
		selectedIndexes.Add(-1);
		selectedIndexes.Add(-1);
		// Insert then RemoveAt(playerNb) replaces one slot: for playerNb 2 and [-1,-1,-1,-1],
		// inserting 1 gives [-1,1,-1,-1,-1] and removing index 2 gives [-1,1,-1,-1].
		selectedIndexes.Insert(playerNb-1,_currentChoice);
		selectedIndexes.RemoveAt(playerNb);
		DisableAllImages(_currentChoice);
	}

	void Start(){
		leftArrow = this.gameObject.transform.FindChild("LeftArrow").gameObject;
		rightArrow = this.gameObject.transform.FindChild("RightArrow").gameObject;
	}

	void Update(){
		// Choose sets _currentChoice before its first yield, so this fires once per conflict
		// rather than on every frame.
		ChangeIfAlreadySelected();
		if(isChosen){return;}
		if(isChanging){
			return;
		}
		
		float _moveX=_playerObject.GetAxisRaw("Move");

		if(_moveX==0){
			isChanging=false;
		}

		if(_playerObject.GetButtonUp("Move")){
			isChanging=false;
		}
		// Past a 0.4 deadzone one step is taken, and isChanging blocks more steps until Choose
		// clears it 0.2 seconds later, so a held stick repeats roughly five times a second.
		if(_moveX < -0.4f){
			StartCoroutine("Choose",-1);
			isChanging=true;

		}else if(_moveX > 0.4f){
			StartCoroutine("Choose",1);
			isChanging=true;
		}
	}

	IEnumerator Choose(int side){
		SoundManager.Instance.StartSound(SoundManager.Instance.selectSound, false);
		int newChoice=_currentChoice+side;
		newChoice=NormalizeChoice(newChoice);
		
		// Skips characters other players have in charactersPick; if every character is taken this
		// loop never ends.
		while(CheckIfInstanciated(newChoice)){
			newChoice=NormalizeChoice(newChoice+side);
		}

		_currentChoice=newChoice;

		selectedIndexes.Insert(playerNb-1,_currentChoice);
		selectedIndexes.RemoveAt(playerNb);
		
		
		ChangeImage(_currentChoice);

		if(side==1){
			iTween.PunchScale(rightArrow, new Vector3(1.2f,1.2f,1.2f),0.3f);
		}else{
			iTween.PunchScale(leftArrow, new Vector3(1.2f,1.2f,1.2f),0.5f);
		}

		Singleton<RumbleManager>.Instance.StartVibrate(_playerObject, 0.1f, 0.1f, true);
		yield return new WaitForSeconds(0.2f);
		isChanging=false;
	}
	void ChangeImage(int newChoice){
		DisableAllImages(newChoice);
	}

	int NormalizeChoice(int newChoice){
		// Wraps by one step: with four images, 4 becomes 0 and -1 becomes 3.
		if(newChoice>=characterImages.Count){
			newChoice=0;
		}else if(newChoice<0){
			newChoice=characterImages.Count-1;
		}

		return newChoice;
	}

	bool CheckIfInstanciated(int character){
		// True when another player's slot holds the character; if this player's own slot already
		// holds it, the result is false.
		if(PlayerDataLocal.charactersPick[playerNb-1]!=character && (PlayerDataLocal.charactersPick[0]==character||PlayerDataLocal.charactersPick[1]==character||PlayerDataLocal.charactersPick[2]==character || PlayerDataLocal.charactersPick[3]==character)){return true;}
		return false;
	}
	
	void ChangeIfAlreadySelected(){
		if(CheckIfInstanciated(_currentChoice)){
			StartCoroutine("Choose",1);
		}
	}
	void DisableAllImages(int current){
		foreach ( GameObject image in characterImages){
			image.SetActive(false);
		}
		characterImages[current].SetActive(true);
	}

}
