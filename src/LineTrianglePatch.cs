/*
 * Checks every five seconds whether its comboLine link is still set and its combo still active,
 * and destroys this GameObject once either is false.
 */
using UnityEngine;
using System.Collections;

public class LineTrianglePatch : MonoBehaviour 
{
	#region References

	#endregion
	
	#region Unity Methods

	// Use this for initialization
	void Start () 
	{
		StartCoroutine (CheckCombo ());
	}
	
	#endregion

	#region Public Methods

	#endregion

	#region UnityWrapper Methods

	#endregion

	#region CallBack Methods

	#endregion

	#region Private Methods


	#endregion

	#region Coroutines

	IEnumerator CheckCombo()
	{
		yield return new WaitForSeconds (5);
		bool redo = true;

		if(comboLine == null)
		{
			Destroy(gameObject);
			redo = false;
		}
		else if(!comboLine.ComboRef.isActive)
		{
			Destroy(gameObject);

			redo = false;
		}

		// Each check starts a fresh copy of itself rather than looping, so only one check is
		// pending at a time.
		if(redo)
		{
			StartCoroutine (CheckCombo ());
		}
	}
	#endregion

	#region Gizmos

	#endregion

	#region Properties

	#endregion

	#region Fields

	/// <summary>
	/// Internal, so it is set from elsewhere in the assembly; if it is still null at the first
	/// check, the object is destroyed.
	/// </summary>
	internal ComboLineLink comboLine;

	#endregion
}
