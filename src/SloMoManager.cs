/*
 * Slows the game, or almost freezes it, for a given real duration, then restores the time scale
 * and fixed step captured in Awake.
 */
using UnityEngine;
using System.Collections;

public class SloMoManager : Singleton<SloMoManager>
{
    float startTimeScale;
    float startFixedTime;

    void Awake()
    {
        startTimeScale = Time.timeScale;
        startFixedTime = Time.fixedDeltaTime;
    }

    public void StartSloMo(float duration)
    {
        Time.timeScale = 0.05f;
        Time.fixedDeltaTime = 0.001f;
        StopCoroutine("StopSloMo");
        // WaitForSeconds counts scaled time, so a wait of duration * timeScale lasts about
        // duration real seconds: 2 at 0.05 waits 0.1. Stopping first lets a new call replace a
        // pending restore.
        StartCoroutine("StopSloMo", duration * Time.timeScale);
    }
    public void PauseGame(float duration)
    {
        Time.timeScale = 0.0001f;
        Time.fixedDeltaTime = 0.001f;
        StopCoroutine("StopSloMo");
        StartCoroutine("StopSloMo", duration * Time.timeScale);
    }

    IEnumerator StopSloMo(float duration)
    {
        yield return new WaitForSeconds(duration);
        // Restores the values captured in Awake, not 1.
        Time.timeScale = startTimeScale;
        Time.fixedDeltaTime = startFixedTime;
    }
}
