/*
 * Once homing is allowed, moves the coin in a straight line toward the first layer-9 collider
 * inside radius, one time only.
 */
using UnityEngine;

public class CoinHoming : MonoBehaviour 
{
	public float radius = 2.0f;
    /// <summary>
    /// Bit 9 set, so the overlap test sees only layer 9.
    /// </summary>
    LayerMask layerMask = 1<<9;
	PickUpPoints _pickup;
	
	bool once;
	
	void Awake()
	{
		_pickup = gameObject.GetComponent<PickUpPoints>();
       
	}
	
	void Update () 
	{
		CheckForPlayer();
	}
	
	void CheckForPlayer()
	{
		if(!_pickup.canHoming)
		{
			return;
		}
		
		Collider[] cols = Physics.OverlapSphere(transform.position, radius, layerMask);
		if(cols == null)
		{
			return;
		}
        
		if(cols.Length == 0)
        {
           return;
        }
		
		// After the first move the coin never retargets; it heads for where the collider was at
		// that moment.
		if(once)
		{
			return;
		}
		 
		iTween.MoveTo(gameObject, iTween.Hash("position", cols[0].gameObject.transform.position, "speed", 10f, "easetype", "linear"));
		once = true;
	}
}
