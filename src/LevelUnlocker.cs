/*
 * Shows a popup for a level that the save marks unlocked but whose popup is not yet marked seen.
 * While the popup is open, isLevelUnlock stays true, and LevelSelection2 polls it to block input
 * and to find where to jump. Confirm or Cancel shrinks the popup away; it is then marked seen and
 * saved, and the flag clears half a second later.
 */
using UnityEngine;
using System.Collections;
using Rewired;

public class LevelUnlocker : MonoBehaviour
{

    public GameObject popUp;
    public int world;
    public int levelInt;

    GameObject popInstance;
    TextMesh levelNamePop;
    Player _playerObject;
    [HideInInspector]
    internal bool isLevelUnlock = false;

    void Awake()
    {
        _playerObject = ReInput.players.GetSystemPlayer();
        var controllers = ReInput.controllers.GetControllers(ControllerType.Joystick);

        if (controllers != null)
        {
            foreach (var controller in controllers)
            {
                _playerObject.controllers.AddController(controller, false);
            }
        }
    }

    void OnEnable()
    {
        if (PlayerData.unlockedLevelsValue[world, levelInt] == 1 && PlayerData.unlockedLevelsPopupValue[world, levelInt] == 0)
        {
            Show();
        }
    }

    void OnDisable()
    {
        // Deactivating stops the popup's input wait, so the popup goes with it and the next enable
        // shows it again.
        if (popInstance) Destroy(popInstance);
        isLevelUnlock = false;
    }

    void Show()
    {
        isLevelUnlock = true;
        popInstance = Instantiate(popUp, transform.position, popUp.transform.rotation) as GameObject;

        levelNamePop = popInstance.gameObject.transform.FindChild("LevelName").GetComponent<TextMesh>();
        // Numbers are shown one-based: world 0, level 2 reads "1 - 3".
        levelNamePop.text = (world + 1).ToString() + " - " + (levelInt + 1).ToString();

        StartCoroutine(WaitForInput());
    }

    void Hide()
    {
        Destroy(popInstance);
        // The flag stays up half a second more, so the picker keeps ignoring input for that long
        // after the popup closes.
        StartCoroutine("WaitForStateChange");
        // Marking the popup seen stops OnEnable from showing it again.
        PlayerData.unlockedLevelsPopupValue[world, levelInt] = 1;
        Debug.Log("LEVEL POPUP UNLOCKED " + world + ", " + levelInt);
        GameSave.Save();
    }

    IEnumerator WaitForStateChange()
    {
        yield return new WaitForSeconds(0.5f);
        isLevelUnlock = false;
    }

    IEnumerator WaitForInput()
    {
        // Presses during the first half second are ignored.
        yield return new WaitForSeconds(0.5f);

        while (!_playerObject.GetButtonDown("Confirm") && !_playerObject.GetButtonDown("Cancel"))
        {
            yield return null;
        }

        iTween.ScaleTo(popInstance.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.3f, "easetype", "easeInBack"));

        yield return new WaitForSeconds(0.3f);

        Hide();
    }
}
