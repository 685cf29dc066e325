/*
 * When the cube's CubeState reports it in a combo, waits one second, advances MainTutorial one
 * step and removes itself.
 */
using UnityEngine;
using System.Collections;

public class GoToStep8 : MonoBehaviour {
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
        // once keeps the coroutine from being started again while the combo lasts.
        if (once)
            return;


        if (!cubeState.isInCombo)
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
