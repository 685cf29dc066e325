/*
 * Once the cube is tagged Solidified or the tutorial player's score reaches 3, waits one second,
 * advances MainTutorial by one step and removes itself.
 */
using UnityEngine;
using System.Collections;

public class GoToStep6 : MonoBehaviour {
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
        // once keeps the coroutine from being started again on each later frame.
        if (once)
            return;


        if (!cubeState.CompareTag("Solidified") && ScoreManager.Instance.scoreForPlayers[playerNb] < 3)
            return;

        StartCoroutine("WaitTime");

        once = true;
    }

    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(1);
        mainTut.ChangeStep();
        Destroy(this);
    }
}
