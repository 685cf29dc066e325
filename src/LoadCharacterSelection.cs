/*
 * Loads the scene named MainMenu when LoadNextLevel is called.
 */
using UnityEngine;

public class LoadCharacterSelection : MonoBehaviour
{ 
	public void LoadNextLevel()
    {
        Application.LoadLevel("MainMenu");
	}
}
