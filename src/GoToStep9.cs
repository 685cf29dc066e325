/*
 * When the cube is tagged Solidified, waits one second, advances MainTutorial one step, sets its
 * isDone flag and removes itself.
 */
using UnityEngine;
using System.Collections;

public class GoToStep9 : MonoBehaviour {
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
        // once keeps the coroutine from starting again on each later frame.
        if (once)
            return;


        if (!cubeState.CompareTag("Solidified"))
            return;

        StartCoroutine("WaitTime");

        once = true;
    }

    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(1);
        mainTut.ChangeStep();
        mainTut.isDone = true;
        Destroy(this);
    }
}
