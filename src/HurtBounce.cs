/*
 * Knocks a player back after a hit. ActivateHit disables movement, harvesting and shooting, turns
 * off gravity and launches the player diagonally through PushPlayer. The Bounce coroutine then
 * checks for fixed cubes around the player for one second and reflects the stored velocity on each
 * contact through CollisionWithWall. velocityFaked carries the intended velocity between these
 * steps, so each reflection starts from the launch velocity rather than from what the rigidbody
 * holds after contact. After that second, the controller is told to reactivate and isHurt is
 * cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class HurtBounce : MonoBehaviour {
    private CustomController _controller;

    public LayerMask cubeLayer;
    public GameObject hurtFX;

    private float bigBounce = 50;
    private float smallBounce = 30;
    /// <summary>
    /// Launch speed along each axis; a diagonal push of (1, -1) gives a velocity of (12, -12, 0).
    /// </summary>
    private float pushValue = 12;

    private Shoot _shoot;
    private Harvest _harvest;

    //Place where we store velocity if we crash ground
    private Vector3 velocityFaked;

    //Fx
    [HideInInspector]
    public FxCharacter FxCharacterRef;
    private Color thisColor;
    [HideInInspector]
    public TrailFX TrailDash;

    // Use this for initialization
    void Start () {
        _controller = GetComponent<CustomController>();
        _shoot = GetComponent<Shoot>();
        _harvest = GetComponent<Harvest>();

        FxCharacterRef = GetComponent<FxCharacter>();

        // playerInt is 1-based, so player 1 reads playerColors[0].
        thisColor = Singleton<PlayerColorsManager>.Instance.playerColors[_controller.playerInt - 1].playerColorBase;
	}

    public void ActivateHit(Vector3 dir)
    {
        // TrailDash is borrowed from Harvest on the first hit, since Harvest looks it up in its
        // own Start.
        if(TrailDash == null)
            TrailDash = _harvest.TrailDash;
        
        // A pending reactivation from an earlier hit is cancelled, so the controller stays
        // disabled for this one.
        _controller.StopCoroutine("ReactivateController");
        _controller.enabled = false;
        _harvest.enabled = false;
        _shoot.enabled = false;
        GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        _controller.isHurt = true;

        GetComponent<Rigidbody>().useGravity = false;

        Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.HitSound, false);

        PushPlayer(dir);
        // A bounce still running from an earlier hit is replaced, so it cannot end this one early.
        StopCoroutine("Bounce");
        StartCoroutine("Bounce");

    }

    private void SpawnFXHit()
    {
        // Spawn Hurt fx
        FxCharacterRef.PlayFx("HurtHitFx" , transform.position, new Vector3(270f, 0, 0), thisColor, false);
    }

    IEnumerator Bounce()
    {

        yield return new WaitForSeconds(0.1f);

        //centered ray
        Ray ray0 = new Ray(transform.position, Vector3.up);

        //centered ray
        Ray ray1 = new Ray(transform.position, Vector3.down);

        //centered ray
        Ray ray2 = new Ray(transform.position, Vector3.left);

        //centered ray
        Ray ray3 = new Ray(transform.position, Vector3.right);

        //Side
        Ray ray4 = new Ray(transform.position + new Vector3(0.5f,0,0), Vector3.up);
        Ray ray5 = new Ray(transform.position + new Vector3(-0.5f, 0, 0), Vector3.up);
        Ray ray6 = new Ray(transform.position + new Vector3(0.5f, 0, 0), Vector3.down);
        Ray ray7 = new Ray(transform.position + new Vector3(-0.5f, 0, 0), Vector3.down);
        Ray ray8 = new Ray(transform.position + new Vector3(0, 0.5f, 0), Vector3.right);
        Ray ray9 = new Ray(transform.position + new Vector3(0, -0.5f, 0), Vector3.right);
        Ray ray10 = new Ray(transform.position + new Vector3(0, 0.5f, 0), Vector3.left);
        Ray ray11 = new Ray(transform.position + new Vector3(0, -0.5f, 0), Vector3.left);

        //initialize
        Ray[] rays = new Ray[12];
        rays[0] = ray0;
        rays[1] = ray1;
        rays[2] = ray2;
        rays[3] = ray3;
        rays[4] = ray4;
        rays[5] = ray5;
        rays[6] = ray6;
        rays[7] = ray7;
        rays[8] = ray8;
        rays[9] = ray9;
        rays[10] = ray10;
        rays[11] = ray11;

        bool hasToucheWall = false;
        float timeBeforeStop = 1;
        float curTime = Time.time;

        // The outer loop keeps checking for one second from the first scan. Each inner pass waits
        // a frame, casts the rays, and stops on a wall contact or on timeout.
        while (Time.time - curTime < timeBeforeStop)
        {
           
            while (hasToucheWall == false)
            {
                yield return null;
                for (int i = 0; i < rays.Length; i++)
                {
                    TrailDash.ActivateTrail(0.5f);
                    //Raycast
                    RaycastHit hit;

                    // Only each ray's direction is used. Every cast starts at the current position
                    // and reaches 0.55 units, so the twelve rays amount to four distinct checks.
                    if (Physics.Raycast(transform.position, rays[i].direction, out hit, 0.55f, cubeLayer))
                    {
                        //MoveThrow is the best way to know if it's a pickable cube
                        if (hit.collider.gameObject.GetComponent<MoveThrow>().enabled == false)
                        {
                            hasToucheWall = true;
                            CollisionWithWall(rays[i].direction, GetComponent<Rigidbody>().velocity);
                            break;
                        }
                    }
                }

                if (Time.time - curTime > timeBeforeStop)
                {
                    hasToucheWall = true;
                    break;
                }
            }

            hasToucheWall = false;
        }

        // Control returns after the one-second window; ReactivateController is started by name on
        // the controller with 0.1 as its argument.
        _controller.StartCoroutine("ReactivateController", 0.1f);
        _controller.isHurt = false;
    }

    void PushPlayer(Vector3 dir)
    {
        //Raycast
        RaycastHit hit;

        //centered ray
        Ray ray0 = new Ray(transform.position, dir);

        // A cube within 1.5 units along the hit direction flips the push away from it.
        if (Physics.Raycast(ray0, out hit, 1.5f, cubeLayer))
        {
            dir = -dir;
        }


        // Random.Range with int bounds excludes the maximum, so this is 0 or 1, which is then
        // mapped to -1 or 1.
        int randomdir = Random.Range(0, 2);

        if (randomdir == 0)
        {
            randomdir = -1;
        }

        // Any zero axis gets the random sign, so (1, 0, 0) becomes (1, ±1, 0) and a zero vector
        // becomes (±1, ±1, 0).
        if (dir.x == 0)
        {
            dir = new Vector3(randomdir, dir.y, 0);
        }
        if (dir.y == 0)
        {
            dir = new Vector3(dir.x, randomdir, 0);
        }

        GetComponent<Rigidbody>().velocity = dir * pushValue;
        velocityFaked = dir * pushValue;

        SpawnFXHit();
    }

    void CollisionWithWall(Vector3 dir, Vector3 velocityOnHit)
    {
        SpawnFXHit();


        Vector3 fi = GetComponent<Rigidbody>().velocity;

        Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.HitSound, true);

        // A horizontal contact flips the x of the stored velocity and a vertical contact flips the
        // y; for example, (12, -12) meeting a floor becomes (12, 12).
        if (dir == new Vector3(1, 0, 0) || dir == new Vector3(-1, 0, 0))
        {
            GetComponent<Rigidbody>().velocity = new Vector3(-velocityFaked.x, velocityFaked.y, 0);
        }
        if (dir == new Vector3(0, 1, 0) || dir == new Vector3(0, -1, 0))
        {
            GetComponent<Rigidbody>().velocity = new Vector3(velocityFaked.x, -velocityFaked.y, 0);
        }
        // The reflected velocity is stored so the next contact reflects from it.
        velocityFaked = GetComponent<Rigidbody>().velocity;
    }
}
