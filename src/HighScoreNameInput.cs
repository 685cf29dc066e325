/*
 * Lets a player enter a four-letter name for a high score with the system player's input, then
 * submits it to one of three tables. Up and down on the vertical axis step the current box through
 * A to Z and underscore, paced by a short coroutine. Confirm or Pause moves to the next box, and
 * the press that brings the index to 4 joins the four boxes and sends the name with the score.
 */
using UnityEngine;
using System.Collections;
using Rewired;

public class HighScoreNameInput : MonoBehaviour
{
    /// <summary>
    /// currentSelected 0 to 3 indexes these boxes; 4 means the name is complete.
    /// </summary>
    public TextMesh[] letterBox = new TextMesh[4];

    //set up an alphabet array
    char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVWXYZ_".ToCharArray();

    private int currentSelected;
    /// <summary>
    /// Index into alpha of the current box's letter. It is reset to 0 on each new box, so the first
    /// step up shows B and the first step down wraps to the underscore at 26.
    /// </summary>
    private int currentChar;

    /// <summary>
    /// WaitForInput clears this for 0.15 s after each letter change, so a held stick steps letters
    /// at that pace instead of once per frame.
    /// </summary>
    private bool canInput = true;

    // Rewired
    private Player _playerObject;


    void Awake()
    {
        // Rewired: Get the system player
        _playerObject = ReInput.players.GetSystemPlayer(); // get the System Player, which has all controllers added automatically


        // Rewired: Add all joysticks connected to start to the system player.
        // This is done here so the keyboard will be favored for input instead of joysticks
        // since they are added later.
        Controller[] controllers = ReInput.controllers.GetControllers(ControllerType.Joystick);
        if (controllers != null)
        {
            foreach (Controller controller in controllers)
            {
                _playerObject.controllers.AddController(controller, false);
            }
        }
    }

    void Start()
    {
        currentChar = 0;
        HighlightLetter(0);
    }

    void OnEnable()
    {

        iTween.PunchScale(gameObject, new Vector3(1, 1, 1), 1);
    }

    void Update()
    {
        // Both Confirm checks see the same press in one frame, so the increment here lets the
        // check below submit on the press that reaches 4. Later presses carry currentSelected past
        // 4, so the submission happens once.
        if (_playerObject.GetButtonDown("Confirm") || _playerObject.GetButtonDown("Pause"))
        {
            currentSelected++;
            if (currentSelected < 5)
            {
                HighlightLetter(currentSelected);
                if (currentSelected != 4)
                {
                    currentChar = 0;
                }
            }
        }

        if (_playerObject.GetButtonDown("Confirm") || _playerObject.GetButtonDown("Pause"))
        {
            if (currentSelected == 4)
            {
                string name = letterBox[0].text + letterBox[1].text + letterBox[2].text + letterBox[3].text;

                // In mode singlePlayer, a single player instance goes to the solo table with the
                // round player's score, and more than one goes to the coop table with the combined
                // score. Other modes go to the multi table.
                if(PlayerDataLocal.modePick == ModePicked.singlePlayer)
                {//if coop mode

                    if (Singleton<PlayerManager>.Instance.playersInstance.Length == 1)
                    {
                        HighScoresManager.AddToHighscores(name, Singleton<ScoreManager>.Instance.scoreForPlayers[Singleton<RoundEndManager>.Instance.roundPlayer]);
                    }
                    else
                    {
                        HighScoresManagerCoop.AddToHighscores(name, Singleton<ScoreManager>.Instance.ScoreTotalPlayers);
                    }
                }
                else
                {
                    HighScoresManagerMulti.AddToHighscores(name, Singleton<ScoreManager>.Instance.scoreForPlayers[Singleton<RoundEndManager>.Instance.roundPlayer]);
                }

                // Cleared only after the score has been handed to a table.
                Singleton<RoundEndManager>.Instance.waitingForHighScore = false;
            }
        }

        // The ±0.4 threshold ignores small stick movement, and letter changes stop once the name
        // is complete.
        if (_playerObject.GetAxisRaw("MoveVertical") > 0.4f && canInput && currentSelected != 4)
        {
            UpdateLetter(1);
            StartCoroutine("WaitForInput");
        }
        if (_playerObject.GetAxisRaw("MoveVertical") < -0.4f && canInput && currentSelected != 4)
        {
            UpdateLetter(-1);
            StartCoroutine("WaitForInput");
        }


    }

    IEnumerator WaitForInput()
    {
        canInput = false;
        yield return new WaitForSeconds(.15f);
        canInput = true;
    }
    void UpdateLetter(int value)
    {
        // Wraps within the 27 characters: 26 + 1 goes to 0 (A), and 0 − 1 goes to 26 (_).
        int newChar = currentChar + value;

        if (newChar > 26)
        {
            newChar = 0;
        }
        else if (newChar < 0)
        {
            newChar = 26;
        }

        letterBox[currentSelected].text = alpha[newChar].ToString();
        currentChar = newChar;
    }

    /// <summary>
    /// The parameter hides the field of the same name; every box turns white, then only the given
    /// one turns black.
    /// </summary>
    void HighlightLetter(int currentSelected)
    {
        foreach (TextMesh letter in letterBox)
        {
            letter.color = Color.white;
        }
        letterBox[currentSelected].color = Color.black;
    }
}
