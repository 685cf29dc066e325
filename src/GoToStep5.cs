/*
 * Waits until the cube is in a combo, is tagged Solidified, or the tutorial player's score reaches
 * 3. It then advances the MainTutorial on the root object and removes itself.
 */
using UnityEngine;

public class GoToStep5 : MonoBehaviour {
    private int playerNb;
    private MainTutorial mainTut;
    CubeState cubeState;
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

        if (!cubeState.isInCombo && !gameObject.CompareTag("Solidified") && ScoreManager.Instance.scoreForPlayers[playerNb] < 3)
            return;
        // A solidified cube advances two steps, which MainTutorial takes over two frames;
        // otherwise it advances one.
        if (gameObject.CompareTag("Solidified"))
        {
            mainTut.ChangeStep();
            mainTut.ChangeStep();
            Destroy(this);
        }
        else
        {

            mainTut.ChangeStep();
            Destroy(this);
        }
    }

}
