/*
 * Plain data holder for a block, with fields and no methods.
 */
using UnityEngine;

public class LastBlockAddedProprieties : MonoBehaviour {


	public bool addedByPlayer = false;
	internal int playerWinning;
	internal int playerWinningBefore = -1;
	internal Vector3 direction;
	internal float timeItTouched;
}
