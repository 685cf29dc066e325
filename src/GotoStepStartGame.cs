/*
 * Ends the tutorial once this cube is tagged Solidified. It hides the steal combo text, counts 3,
 * 2, 1 at one-second steps and records the tutorial as done through GameSave. It then loads the
 * scene that matches the picked mode and unlocks a Steam achievement.
 */
using UnityEngine;
using System.Collections;

public class GoToStepStartGame : MonoBehaviour {
    bool once;
    CubeState cubeState;

    public TextMesh timerStart;
    public GameObject stealComboText;

    // Use this for initialization
    void Awake()
    {
        cubeState = gameObject.GetComponent<CubeState>();
    }

    // Update is called once per frame
    void Update()
    {
        // once stops Update from starting the countdown a second time.
        if (once)
            return;


        if (!cubeState.CompareTag("Solidified"))
            return;

        StartCoroutine("WaitTime");

        once = true;
    }

    IEnumerator WaitTime()
    {
        stealComboText.SetActive(false);
        Vector3 timerPunch = new Vector3(1.2f, 1.2f, 1.2f);

        timerStart.text = "3";
        iTween.PunchScale(timerStart.gameObject, timerPunch, 0.8f);
        yield return new WaitForSeconds(1);

        timerStart.text = "2";
        iTween.PunchScale(timerStart.gameObject, timerPunch, 0.8f);
        yield return new WaitForSeconds(1);

        timerStart.text = "1";
        iTween.PunchScale(timerStart.gameObject, timerPunch, 0.8f);
        yield return new WaitForSeconds(1);
        
        PlayerData.isTutorialValue = true;
        GameSave.Save();


        if (PlayerDataLocal.modePick == 0) //Multi
        {
            // Stopping every coroutine on LoadingScreen first leaves only this LoadLevelScreen
            // running.
            LoadingScreen.Instance.StopAllCoroutines();
            LoadingScreen.Instance.StartCoroutine("LoadLevelScreen", "MultiSelection");
        }
        else if(PlayerDataLocal.modePick == ModePicked.singlePlayer) // Single
        {
            LoadingScreen.Instance.StopAllCoroutines();
            LoadingScreen.Instance.StartCoroutine("LoadLevelScreen", "SoloSelection");
        }
        else
        {
            // Any mode other than the two above returns to MainMenu.
            LoadingScreen.Instance.StopAllCoroutines();
            LoadingScreen.Instance.StartCoroutine("LoadLevelScreen", "MainMenu");
        }


        SteamTutorialAchievement();
    }

    void SteamTutorialAchievement()
    {
        // Without an initialized SteamManager, the achievement is skipped.
        if (!SteamManager.Initialized)
            return;
        SteamManager.UnlockAchievement("FINISHED_TUTORIAL");
    }
}
