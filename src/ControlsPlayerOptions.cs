/*
 * Cycles through per-player controller layouts with the bumpers. The active layout hides itself,
 * shows its neighbour with wraparound and updates the player label. A static flag shared by every
 * layout then locks switching for 0.2 seconds.
 */
using UnityEngine;
using System.Collections;
using Rewired;

public class ControlsPlayerOptions : MonoBehaviour
{
    public GameObject[] Layouts;
    public TextMesh playerText;

    private int currentIndex = 0;
    private static bool canChange = true;

    void Update()
    {
        if (canChange && ReInput.players.GetSystemPlayer().GetButtonDown("BumperRight"))
        {
            UpdatePlayer(1);
        }
        else if (canChange && ReInput.players.GetSystemPlayer().GetButtonDown("BumperLeft"))
        {
            UpdatePlayer(-1);
        }
    }

    void UpdatePlayer(int value)
    {
        // The index comes from this object's place in Layouts. With three layouts, stepping right
        // from 2 gives 3, which wraps to 0 and shows "Player 1".
        currentIndex = System.Array.IndexOf(Layouts, gameObject) + value;

        if (currentIndex >= Layouts.Length)
        {
            currentIndex = 0;
        }
        else if (currentIndex < 0)
        {
            currentIndex = Layouts.Length - 1;
        }

        playerText.text = "Player " + (currentIndex + 1);
        canChange = false;

        gameObject.SetActive(false);
        Layouts[currentIndex].gameObject.SetActive(true);
        // The reset is started on the newly shown layout because this object was just deactivated
        // and can't run coroutines.
        Layouts[currentIndex].GetComponent<ControlsPlayerOptions>().StartCoroutine(ResetInputAvailability());
    }

    void DisablePreviousLayout(int currentIndex)
    {
        gameObject.SetActive(false);
    }

    IEnumerator ResetInputAvailability()
    {
        yield return new WaitForSeconds(0.2f);
        canChange = true;
    }
}
