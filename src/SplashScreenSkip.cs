/*
 * After minWaitTime, any key skips the splash: the animation and image are hidden, a confirm sound
 * plays, and the main menu loads 0.3 seconds later.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenSkip : MonoBehaviour
{
    public Animator splashAnimator;
    public Renderer splashRenderer;
    bool canSkip = false;

    bool isLoading = false;

    public float minWaitTime = 1;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(WaitForInit());
    }
	
    // Update is called once per frame
    void Update()
    {
        // isLoading keeps further key presses from starting another load.
        if (Input.anyKeyDown && canSkip && !isLoading)
        {
            splashAnimator.enabled = false;
            StartCoroutine(SkipSplash());
        }
    }

    IEnumerator SkipSplash()
    {
        isLoading = true;
        splashRenderer.enabled = false;
        SoundManager.Instance.StartSound(SoundManager.Instance.confirmSound, false);
        yield return new WaitForSeconds(0.3f);
        Application.LoadLevel("MainMenu");
    }

    IEnumerator WaitForInit()
    {
        yield return new WaitForSeconds(minWaitTime);
        canSkip = true;
    }
}
