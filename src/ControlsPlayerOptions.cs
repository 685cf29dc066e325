using UnityEngine;
using System.Collections;
using Rewired;

/// <summary>
/// Cycles through player control layouts by turning this one off and another one on.
/// </summary>
public class ControlsPlayerOptions : MonoBehaviour
{
    public GameObject[] Layouts;
    public TextMesh playerText;

    private int currentIndex = 0;
    private bool canChange = true;

    void Update()
    {

    }

    void UpdatePlayer(int value)
    {
        currentIndex += value;

        if (currentIndex >= Layouts.Length)
        {
            currentIndex = 0;
        }
        else if (currentIndex < 0)
        {
            currentIndex = Layouts.Length - 1;
        }

        // Shows one-based numbers, e.g. index 0 is shown as "Player 1".
        playerText.text = "Player " + (currentIndex + 1);
        canChange = false;
        StartCoroutine(ResetInputAvailability());

        // This object is disabled first, so the new layout takes over.
        gameObject.SetActive(false);
        Layouts[currentIndex].gameObject.SetActive(true);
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
