/*
 * Pages through score lists with the horizontal axis, showing one list at a time, with left and
 * right arrows marking the directions where more lists lie. Update starts a coroutine for each
 * push past ±0.4 while input is open. The coroutine closes input, sets the arrows, switches list
 * and reopens input after 0.3 s. Indices are fixed at 0 to 2, so three lists are assumed.
 */
using UnityEngine;
using System.Collections;
using Rewired;
public class HighScoresNavigation : MonoBehaviour
{
    public GameObject[] scoreLists;
    public GameObject leftArrow;
    public GameObject rightArrow;

    /// <summary>
    /// Index of the list now shown; only ActivateCurrentList sets it.
    /// </summary>
    private int currentIndex;
    private bool canInput = true;

    // Rewired
    private Player _playerObject;


    void Awake()
    {
        // Rewired: Get the system player
        _playerObject = ReInput.players.GetSystemPlayer(); // get the System Player, which has all controllers added automatically
    }
    void OnEnable()
    {
        // Each enable starts again at the first list, with only the right arrow shown.
        leftArrow.SetActive(false);
        rightArrow.SetActive(true);
        ActivateCurrentList(0);
        canInput = true;
    }

    void Update()
    {
        if (!canInput)
        {
            return;
        }

        if (_playerObject.GetAxisRaw("MoveHorizontal") < -.4f)
        {
            StartCoroutine("WaitForInputDelay", -1);

        }
        else if(_playerObject.GetAxisRaw("MoveHorizontal") > .4f)
        {
            StartCoroutine("WaitForInputDelay", 1);
        }
    }

    IEnumerator WaitForInputDelay(int dir)
    {
        canInput = false;

        // Example: at list 2, pushing right gives 3, which matches no arrow case, so the arrows
        // keep their state. The index is clamped back to 2, the list does not change and input
        // reopens at once.
        int newList = currentIndex + dir;

        //what arrows should we show?

        if (newList == 0)
        {
            leftArrow.SetActive(false);
            rightArrow.SetActive(true);
        }
        else if (newList == 2)
        {
            leftArrow.SetActive(true);
            rightArrow.SetActive(false);
        }
        else if (newList == 1)
        {
            leftArrow.SetActive(true);
            rightArrow.SetActive(true);
        }

        if (newList < 0)
        {
            newList = 0;
            canInput = true;
            StopCoroutine("WaitForInputDelay");
        }
        else if(newList > 2)
        {
            newList = 2;
            canInput = true;
            StopCoroutine("WaitForInputDelay");
        }
        else
        {
            ActivateCurrentList(newList);
            // Keeping input closed for 0.3 s stops a held stick from skipping several lists.
            yield return new WaitForSeconds(.3f);
            canInput = true;
        }

        yield return null;
    }

    /// <summary>
    /// Hides every list before showing the chosen one, so only that list is shown.
    /// </summary>
    void ActivateCurrentList(int currentList)
    {
        for (int i = 0; i < scoreLists.Length; i++ )
        {
            scoreLists[i].SetActive(false);
        }

        scoreLists[currentList].SetActive(true);

        currentIndex = currentList;
    }
}
