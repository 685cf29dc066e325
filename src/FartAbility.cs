/*
 * Charges and releases a directional impulse for the character driven by CustomController on the
 * same object. A press of the controller's fart button starts LoadFart, which raises the power
 * every 0.1 s and restarts a jitter coroutine. The release clears isLoadingFart, which ends both
 * loops, and Fart then launches the character along its facing, disables the controller for 0.1 s,
 * plays an effect and sound, and counts a stat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FartAbility : MonoBehaviour {

    CustomController _controller;
    PlayerColor playerColor;
    FxCharacter charFX;

    bool isLoadingFart;

    private Rewired.Player _playerObject;

    void Start ()
    {
        _controller = GetComponent<CustomController>();
        playerColor = GetComponent<PlayerColor>();
        charFX = GetComponent<FxCharacter>();
        _playerObject = _controller._playerObject;
    }


    void Update ()
    {
        if (_playerObject.GetButtonDown(_controller.fartButton))
        {
            isLoadingFart = true;
            StartCoroutine(LoadFart());
        }
        else if (_playerObject.GetButtonUp(_controller.fartButton))
        {
            isLoadingFart = false;
        }
    }

    IEnumerator LoadFart()
    {
        // The increment happens after each wait, so even an instant release yields 2, the clamp's
        // floor; 14 ticks (1.4 s) reach the cap of 15.
        float fartPower = 1;
        while(isLoadingFart)
        {
            yield return new WaitForSeconds(0.1f);
            fartPower++;
            fartPower = Mathf.Clamp(fartPower, 2,15);
            StopCoroutine("ShakeTransform");
            StartCoroutine("ShakeTransform", fartPower);
        }
        
        Fart(fartPower);
    }

    void Fart(float fartPower)
    {
        Vector3 facingDirection;
        facingDirection = _controller.facingDirection;
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // Impulse is (power × facing x, power / 3, 0): at power 15 facing right, that is (15, 5,
        // 0). The initial facing has x 1, so it pushes right.
        gameObject.GetComponent<Rigidbody>().AddForce(fartPower * facingDirection.x, fartPower / 3f, 0, ForceMode.Impulse);
        // Started on the controller so the coroutine survives the controller being disabled on the
        // next line.
        _controller.StartCoroutine("ReactivateController", 0.1f);
        _controller.enabled = false;
        ParticleSystem speedLines = null;

        // Effects play only for an exact left or right facing; the initial facing plays none.
        if (facingDirection == Vector3.right)
        {
            charFX.PlayFx("FartLeft", new Vector3 (-0.5f, 0.35f, 0), new Vector3 (0,0,0), playerColor.baseColor, false); 
        }
        if (facingDirection == Vector3.left)
        {
            charFX.PlayFx("FartRight", new Vector3 (0.5f, 0.35f, 0), new Vector3 (0,0,0), playerColor.baseColor, false);                
        }

        Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.FartSound, true);
        
        //Steam stuff

        SteamFartAchievement();
    }

    /// <summary>
    /// Does nothing unless SteamManager is initialized; otherwise it adds 1 to the stat and unlocks
    /// the achievement when CompareStats reports the count against 100.
    /// </summary>
    void SteamFartAchievement()
    {
        if(!SteamManager.Initialized)
        {
            return;
        }
        SteamManager.UpdateSteamStat("FART_COUNT", 1, false);

        if(SteamManager.CompareStats("FART_COUNT", 100))
        {
            SteamManager.UnlockAchievement("FART_MASTER");
        }
    }

	/// <summary>
	/// Every 0.05 s it offsets the position by up to ±0.005 × intensity per axis, e.g. ±0.075 at
	/// power 15. Stopping it by name before each restart leaves only the latest intensity running.
	/// </summary>
	IEnumerator ShakeTransform(float intensity)
	{
        while (isLoadingFart)
        {
            yield return new WaitForSeconds(0.05f);
            float randomSeedX = Random.Range(-0.005F, 0.005F);
            float randomSeedY = Random.Range(-0.005F, 0.005F);
            transform.position += new Vector3(randomSeedX * intensity, randomSeedY * intensity, 0);
        }
	}

}
