using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Rewired;

/// <summary>
/// Manage the Rummble for all the controllers
/// </summary>
public class RumbleManager : Singleton<RumbleManager>
{
    /// <summary>
    /// To avoid letting a vibration when two were asked one after another, for each player.
    /// </summary>
    private HashSet<Player> once = new HashSet<Player>();

    /// <summary>
    /// Static switch shared by every instance; when false all vibration calls do nothing.
    /// </summary>
    public static bool isActive = true;

    /// <summary>
    /// Starts the vibration
    /// </summary>
    /// <param name="_playerObject">The player</param>
    /// <param name="vibrationForce">The level of vibration</param>
    /// <param name="duration">How long does it lasts</param>
    /// <param name="waitForEnd">If you want it to end the vibration before starting a new one</param>
    public void StartVibrate(Player _playerObject, float vibrationForce, float duration, bool waitForEnd = true)
    {
        if(isActive == false)
            return;
        
        // Blocks the player's new vibrations while a waitForEnd vibration is running, until
        // StopVibrate clears it.
        if (once.Contains(_playerObject))
            return;

        foreach (Joystick stick in _playerObject.controllers.Joysticks)
        {
            if(stick.supportsVibration == false)
            {
                continue;
            }

            stick.SetVibration(vibrationForce, vibrationForce);
            // One stop coroutine per vibrating stick; each stops all sticks of that player.
            StartCoroutine(StopPlayerVibration(_playerObject, duration));
            if (waitForEnd)
                once.Add(_playerObject);
        }

 
    }

    /// <summary>
    /// Stops a vibration
    /// </summary>
    /// <param name="_playerObject"></param>
    public void StopVibrate(Player _playerObject)
    {
        if (isActive == false)
            return;
        foreach (Joystick stick in _playerObject.controllers.Joysticks)
        {
     
            stick.StopVibration();
        }

        // Any stop, including the timed one, unlocks the next vibration.
        once.Remove(_playerObject);

    }

    public void StopVibrateAll()
    {
        if (isActive == false)
            return;
        foreach (Player p in ReInput.players.AllPlayers)
        {
            StopVibrate(p);
        }
    }

    private IEnumerator StopPlayerVibration(Player _playerObject, float duration)
    {
        yield return new WaitForSeconds(duration);
        StopVibrate(_playerObject);
    }
}
