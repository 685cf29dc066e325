/*
 * When the cube is tagged Solidified or the tutorial player's score is at least 3, waits four
 * seconds, moves MainTutorial one step on and removes itself.
 */
using UnityEngine;
using System.Collections;

public class GoToStep7 : MonoBehaviour {
    private int playerNb;
    private MainTutorial mainTut;
    CubeState cubeState;

    bool once;

    // Use this for initialization
    void Awake()
    {
        mainTut = transform.root.gameObject.GetComponent<MainTutorial>();
        playerNb = mainTut.playerNb;
        cubeState = gameObject.GetComponent<CubeState>();
    }

    // Update is called once per frame
    void Update()
    {
        // once stops the four-second wait from being restarted by later frames.
        if (once)
            return;


        if (!cubeState.CompareTag("Solidified") && ScoreManager.Instance.scoreForPlayers[playerNb] < 3)
            return;

        StartCoroutine("WaitTime");

        once = true;
    }

    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(4);
        mainTut.ChangeStep();
        Destroy(this);
    }
}
