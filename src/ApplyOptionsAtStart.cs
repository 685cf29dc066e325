/*
 * Reapplies the saved options at start, but only when the player data file exists in the
 * persistent data folder.
 */
using UnityEngine;
using System.IO;

public class ApplyOptionsAtStart : MonoBehaviour {

    void Start()
    {
        if (File.Exists(Application.persistentDataPath + "/playerData.dat"))
        {
            OptionsMenuSelection.ApplyOptionsFromSave();
        }
    }
}
