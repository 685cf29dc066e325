using UnityEngine;

public class MainMenu : MonoBehaviour {

	public GameObject menu;
	public SelectOption startMenu;


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            menu.SetActive(true);
            // A tiny scale instead of 0 keeps time almost stopped while paused; ResumeGame and
            // StartGame set it back to 1.
            Time.timeScale = 0.0001F;
        }
    }

    public void StartGame(int level)
    {
        Time.timeScale = 1;
        Application.LoadLevel(level);
    }

    public void OpenOptions()
    {
        ResumeGame();
        startMenu.gameLogo.SetActive(false);
        startMenu.menuPages[1].SetActive(true);
        startMenu.menuPages[0].SetActive(false);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void ResumeGame()
    {
        menu.SetActive(false);
        Time.timeScale = 1;
    }
}
