/*
 * Slides the parent object to openedPos or closedPos over 0.3 seconds and shows or hides a given
 * set of option objects. Opening resets the OptionsMenuSelection on this object to its first entry
 * and highlights it. Awake opens the game options set.
 */
using UnityEngine;

public class OpenGameOptions : MonoBehaviour
{
    public GameObject[] gameOptions;
    public GameObject[] controlsOptions;
    public Vector3 openedPos;
    public Vector3 closedPos;

    void Awake()
    {
        OpenMenu(gameOptions);
    }

    public void OpenMenu(GameObject[] array)
    {
        iTween.MoveTo(gameObject.transform.parent.gameObject, openedPos, 0.3f);
        ShowExtraOptions(array);
    }

    public void CloseMenu(GameObject[] array)
    {
        iTween.MoveTo(gameObject.transform.parent.gameObject, closedPos, 0.3f);
        HideExtraOptions(array);
    }

    void ShowExtraOptions(GameObject[] array)
    {
        foreach (GameObject option in array)
        {
            option.SetActive(true);
        }

        // Needs an OptionsMenuSelection on this same object.
        gameObject.GetComponent<OptionsMenuSelection>().currentIndex = 0;
        gameObject.GetComponent<OptionsMenuSelection>().HighlightCurrent();
    }

    void HideExtraOptions(GameObject[] array)
    {
        foreach (GameObject option in array)
        {
            option.SetActive(false);
        }
    }
}
