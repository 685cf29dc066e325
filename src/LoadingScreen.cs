/*
 * Loads scenes behind a full-screen loading image. LoadLevelScreen shows a randomly picked image
 * scaled to the camera and turns off every player's control maps. After three seconds it keeps
 * itself alive through the async load, turns the maps back on 0.35 seconds later and destroys
 * itself. Awake also turns the maps on after 0.35 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class LoadingScreen : Singleton<LoadingScreen>
{
    public GameObject[] loadScreenObject;
    private GameObject loadScreenInstance;

    IList<Rewired.Player> Players;

    [HideInInspector]
    internal bool isLoading;

    void Awake()
    {
        isLoading = false;
        Players = Rewired.ReInput.players.AllPlayers;
        StartCoroutine(ResetPlayerControls(0.35f));
    }

    /// <summary>
    /// Other scripts start this by method name, with the scene name as its one argument.
    /// </summary>
    public IEnumerator LoadLevelScreen(string levelName)
    {
        yield return null;
        // An image already shown is reused rather than built again.
        if (loadScreenInstance == null)
        {
            BuildLoadScreen();
            StartCoroutine(ShowLoad(true));
        }

        foreach (Player player in Players)
        {
            player.controllers.maps.SetAllMapsEnabled(false);
        }

        yield return new WaitForSeconds(3f);
        // Kept through the load so the controls come back on even where the new scene has no loader.
        DontDestroyOnLoad(gameObject);
        AsyncOperation async = Application.LoadLevelAsync(levelName);
        yield return async;
        // Yielding on the started coroutine waits for the maps to be re-enabled before this object
        // is destroyed.
        yield return StartCoroutine(ResetPlayerControls(0.35f));
        Destroy(gameObject);
    }

    IEnumerator ShowLoad(bool show)
    {
        if (show)
        {
            isLoading = true;
            loadScreenInstance.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            isLoading = false;
            yield return null;
            loadScreenInstance.SetActive(false);
            loadScreenInstance = null;
        }
    }

    IEnumerator ResetPlayerControls(float delay)
    {
        yield return new WaitForSeconds(delay);

        foreach (Player player in Players)
        {
            player.controllers.maps.SetAllMapsEnabled(true);
        }
    }

    void BuildLoadScreen()
    {
        int screenIndex = UnityEngine.Random.Range(0, loadScreenObject.Length);
        loadScreenInstance = Instantiate(loadScreenObject[screenIndex], transform.position + Vector3.forward, Quaternion.identity) as GameObject;

        // Sizes the image to the orthographic view: size 5 on a 1920 by 1080 screen gives a height
        // of 10 and a width of about 17.8, and the 1.01 factor makes it slightly larger.
        float width = Camera.main.orthographicSize * 2 * Screen.width / Screen.height;
        float height = Camera.main.orthographicSize * 2;

        loadScreenInstance.transform.localScale = new Vector3(width * 1.01f, height * 1.01f, 0.0f);
    }
}
