using UnityEngine;
using System.Collections;

/// <summary>
/// A step machine: each ChangeStep call adds a step to take, and each Update takes one: it hides
/// the objects of step N_ and shows those of step N+1.
/// </summary>
public class MainTutorial : MonoBehaviour {

    /// <summary>
    /// GoToStep scripts read this in their Awake to index ScoreManager.scoreForPlayers.
    /// </summary>
    public int playerNb;
    private int currentStep;
    public int changeStep;
    public GameObject[] step1;
    public GameObject[] step1_;
    public GameObject[] step2;
    public GameObject[] step2_;
    public GameObject[] step3;
    public GameObject[] step3_;
    public GameObject[] step4;
    public GameObject[] step4_;
    public GameObject[] step5;
    public GameObject[] step5_;
    public GameObject[] step6;
    public GameObject[] step6_;
    public GameObject[] step7;
    public GameObject[] step7_;
    public GameObject[] step8;
    public GameObject[] step8_;
    public GameObject[] step9;
    public GameObject[] step9_;
    public GameObject[] stepFinal;

    public bool isDone;

	// Use this for initialization
	void Start () {
        // Starting with one step to take makes the first Update show the step1 objects.
        changeStep = 1;
	}
	
	// Update is called once per frame
	void Update () {
        DoNextStep();
	}

    void DoNextStep()
    {
        // One step is taken per frame for each ChangeStep call, so several calls in the same
        // frame advance as many steps over the next frames.
        if (changeStep == 0)
            return;
        // After case 9, currentStep keeps rising but no case matches, so later ChangeStep calls
        // have no effect.
        switch (currentStep)
        {
            case 0:
                ActiveStepObjects(step1, true);
                break;
            case 1:
                ActiveStepObjects(step1_, false);
                ActiveStepObjects(step2, true);
                break;
            case 2:
                ActiveStepObjects(step2_, false);
                ActiveStepObjects(step3, true);
                break;
            case 3:
                ActiveStepObjects(step3_, false);
                ActiveStepObjects(step4, true);
                break;
            case 4:
                ActiveStepObjects(step4_, false);
                ActiveStepObjects(step5, true);
                break;
            case 5:
                ActiveStepObjects(step5_, false);
                ActiveStepObjects(step6, true);
                break;
            case 6:
                ActiveStepObjects(step6_, false);
                ActiveStepObjects(step7, true);
                break;
            case 7:
                ActiveStepObjects(step7_, false);
                ActiveStepObjects(step8, true);
                break;
            case 8:
                ActiveStepObjects(step8_, false);
                ActiveStepObjects(step9, true);
                break;
            case 9:
                ActiveStepObjects(step9_, false);
                // The final step removes LockMvtInSquare from every spawned player, which lets
                // them move freely; empty slots are skipped.
                for (int i = 0; i < PlayerManager.Instance.playersInstance.Length; i++)
                {
                    if (PlayerManager.Instance.playersInstance[i] != null)
                    {
                        Destroy(PlayerManager.Instance.playersInstance[i].GetComponent<LockMvtInSquare>());
                    }
                }
                ActiveStepObjects(stepFinal, true);
                break;
        }
        currentStep++;
        changeStep--;
    }

    void ActiveStepObjects(GameObject[] step, bool active)
    {
        // At step 7 the arguments are ignored: step7_ is hidden, step8[1] is detached and shown at
        // once, and the other step8 objects appear after 3 s.
        if (currentStep == 7)
        {
            foreach (GameObject element in step7_)
            {
                element.SetActive(false);
            }
            // step8 needs at least two entries here.
            step8[1].transform.parent = null;
            step8[1].gameObject.SetActive(true);
            StartCoroutine(SetCubeOn());

            return;
        }
        foreach (GameObject element in step)
        {
            element.SetActive(active);
        }
    }
    public void ChangeStep()
    {
        changeStep++;
    }

    /// <summary>
    /// Turns on every step8 object, step8[1] included again, three seconds later.
    /// </summary>
    IEnumerator SetCubeOn()
    {
        yield return new WaitForSeconds(3);
        foreach (GameObject element in step8)
        {
            element.SetActive(true);
        }
    }
}
