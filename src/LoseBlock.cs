using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drops the held block back onto the grid at the player's rounded position.
/// </summary>
public class LoseBlock : MonoBehaviour {
    private Shoot _shoot;
    private Harvest _harvest;

    // Use this for initialization
    void Start ()
    {    
        _shoot = this.gameObject.GetComponent<Shoot>();
        _harvest = this.gameObject.GetComponent<Harvest>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.O))
        {
            RemoveFromInventory();
        }
    }

    //---------------
    //List Remove Cube
    //---------------
    public void RemoveFromInventory()
    {
        //Check if inventory is not empty
        if (_shoot.inventory.Count >= 1)
        {
            //Cancel the shoot
            _shoot.isShooting = false;
            //remove the first cube object
            _shoot.inventory.RemoveAt(0);
            //clear the inventory
            _shoot.inventory.Clear();

            // Clearing gotBullet allows harvesting again.
            GetComponent<GotBullet>().gotBullet = false;

            //Set position of the cube to the player and get the cube script (grid position)
            _shoot.objectToThrow.transform.position = new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), Mathf.RoundToInt(transform.position.z));
            CubeState CubeReturned = _shoot.objectToThrow.GetComponent<CubeState>();

            //---------------
            //reset things that we modified when harvested it
            //---------------

            //get position to transform it to grid position
            CubeReturned.AddCubeToGrid(false, Vector3.zero);
            _shoot.objectToThrow.GetComponent<Collider>().isTrigger = false;

            //Becomes a active cube again.
            CubeReturned.isActive = true;

            _shoot.objectToThrow.GetComponent<LastBlockAddedProprieties>().timeItTouched = Time.time;
            CubeReturned.timeItTouched = Time.time;

            _shoot.objectToThrow.GetComponent<AcrossScreen>().enabled = false;

            //Get back to 0 MoveThrow
            MoveThrow speedChange = _shoot.objectToThrow.GetComponent<MoveThrow>();
            speedChange.enabled = false;

            CubeReturned.cubeAnimationManagerRef.SwitchAnim("CubeImpact", CubeReturned.cubeAnimationManagerRef.colorBlockSprite.MainSprite);

            CubeReturned.isShoot = false;

            // Flags the dropped block as just shot so the same player cannot grab it straight back
            // until the timer ends.
            speedChange.isJustBeenShoot = true;
            speedChange.StopCoroutine("JustBeenShotTimer");
            speedChange.StartCoroutine("JustBeenShotTimer");

            //nullify it from memory
            _shoot.objectToThrow = null;

            // Do not harvest anything just lose! Can't be harvest on the same frame :)
            _harvest.canShoot = false;
            // Stops the same press from starting a harvest right after the drop.
            _harvest.isStartHarvest = false;
        }
    }
}
