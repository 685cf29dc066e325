/*
 * On destruction, saves Rewired control mappings through the assigned PlayerPrefs data store, or
 * warns when none is set.
 */
using UnityEngine;
using Rewired.Data;

public class ForceControlsRemapSave : MonoBehaviour 
{
	public UserDataStore_PlayerPrefs userData;
	
	void OnDestroy()
	{
		if (userData == null) 
		{
			Debug.LogWarning ("[Controls] UserPrefs not found: Controls mapping won't be saved.");
			return;
		}
		userData.Save ();
		Debug.Log ("[Controls] Controls maps saved!");
	}
}
