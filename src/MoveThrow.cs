/*
 * Moves a thrown cube along direction each frame and decides where it lands. Enabling the
 * component starts a throw: trigger collider, throw effects and an entry in
 * GridManager.MoveThrowCubes; disabling it ends the throw. Each frame CheckForCollision first
 * tests the grid cells under and ahead of the cube, then casts three parallel rays. A layer-9 hit
 * goes to HitPlayer, effect cubes and coins are consumed, and anything else stops the cube.
 * CubeHit snaps the cube to a grid cell, adds it to the grid, turns off its motion components and
 * plays the impact effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MoveThrow : MonoBehaviour
{
    internal Vector3 direction;
    internal Transform player;
    bool applyOnce;
    /// <summary>
    /// True for 0.2 s after a throw starts or the cube lands; during that window the thrower is not
    /// hit by their own cube.
    /// </summary>
    internal bool isJustBeenShoot;
    CustomController controller;
    public string playerName;
    internal float throwSpeed = 10f;
    public float collisionDistance = 0.2f;
    public bool isActive = true;

    public GameObject cubeJuice;
    ParticleSystem cubeJuiceInstance;

    Animator animator;
    SpriteRenderer spriteRenderer;

    CubeState cubeStateRef;
    public ParticleSystem ThrowParticles;
    public bool isSpecialITEM = false;

    GameObject playerJustHitted;
    /// <summary>
    /// When set, hitting a player also makes the cube land at the rounded position where the hit
    /// happened.
    /// </summary>
    internal bool m_HasLooped = false;


    void Start()
    {
        cubeStateRef = GetComponent<CubeState>();
        spriteRenderer = cubeStateRef.thisSpriteRenderer;
        animator = cubeStateRef.animatorRef;
    }

    void OnEnable()
    {

        if (isSpecialITEM)
        {
            GetComponent<SpecialCubeFXstartstop>().fxToTurnOffOnThrow.SetActive(false);
            GetComponent<SpecialCubeFXstartstop>().fxToTurnOnOnThrow.SetActive(true);
        }

        ThrowParticles.enableEmission = true;
        isJustBeenShoot = true;
        GetComponent<Collider>().isTrigger = true;
        // Started by name so CubeHit can stop and restart it with the same string.
        StartCoroutine("JustBeenShotTimer");

        // OnEnable can run before Start on first activation, so the reference is fetched here if
        // Start has not set it yet.
        if (cubeStateRef == null) { cubeStateRef = GetComponent<CubeState>(); }
        cubeStateRef.cubeAnimationManagerRef.SwitchAnim("cube_ThrowStart", cubeStateRef.cubeAnimationManagerRef.colorBlockSprite.MainSprite);

        // OnDisable removes the entry again, so the list holds only cubes whose throw is running.
        GridManager.Instance.MoveThrowCubes.Add(this);
    }

    void OnDisable()
    {
        ThrowParticles.enableEmission = false;
        isJustBeenShoot = false;
        GetComponent<Collider>().isTrigger = false;

        GridManager.Instance.MoveThrowCubes.Remove(this);

    }

    void Update()
    {
        if (isActive)
        {
            // Movement scales with deltaTime and z is forced to 0; at throwSpeed 10 and 60 fps the
            // cube moves about 0.17 units per frame.
            transform.position = new Vector3(transform.position.x + (direction.x * throwSpeed * Time.deltaTime), transform.position.y + (direction.y * throwSpeed * Time.deltaTime), 0);

            CheckForCollision();
        }

    }

    void CheckForCollision()
    {

        // Rounding gives the cell under the cube's centre, and positionToCheckAfter is the next
        // cell along direction; both are mapped through SeeIfPointToCheckIsOutOfGrid before
        // lookup.
        Vector3 positionToCheck = new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), Mathf.RoundToInt(transform.position.z));
        Vector3 positionToCheckAfter = new Vector3(positionToCheck.x + direction.x, positionToCheck.y + direction.y, 0);

        positionToCheck = GridManager.Instance.SeeIfPointToCheckIsOutOfGrid(positionToCheck);
        positionToCheckAfter = GridManager.Instance.SeeIfPointToCheckIsOutOfGrid(positionToCheckAfter);

        if (GridManager.Instance.gridPoints[positionToCheck].CubeItContains != null)
        {

            // The current cell is occupied, so the cube lands one cell back; moving right through
            // rounded (5,2) with (5,2) taken, it lands at (4,2).
            CubeHit(positionToCheck - direction);

            return;
        }

        if (GridManager.Instance.gridPoints[positionToCheckAfter].CubeItContains != null)
        {

            // The next cell is occupied; subtracting direction gives the current cell, so the cube
            // lands where it is.
            CubeHit(positionToCheckAfter - direction);
            return;
        }

        Ray rayForCube = new Ray(transform.position, direction);
        Ray rayForCube2 = new Ray(transform.position, direction);
        Ray rayForCube3 = new Ray(transform.position, direction);


        // Side rays are offset across the direction of motion by half the scale minus 0.2, so with
        // scale 1 they start 0.3 either side of centre and catch objects the centre ray misses.
        if (direction.x == 1 || direction.x == -1)
        {
            rayForCube2 = new Ray(new Vector3(transform.position.x, transform.position.y + ((transform.localScale.y / 2) - 0.2f), 0), direction);
            rayForCube3 = new Ray(new Vector3(transform.position.x, transform.position.y - ((transform.localScale.y / 2) - 0.2f), 0), direction);
        }
        else if (direction.y == 1 || direction.y == -1)
        {
            rayForCube2 = new Ray(new Vector3(transform.position.x + ((transform.localScale.x / 2) - 0.2f), transform.position.y, 0), direction);
            rayForCube3 = new Ray(new Vector3(transform.position.x - ((transform.localScale.x / 2) - 0.2f), transform.position.y, 0), direction);
        }

        RaycastHit hit;

        // Each ray reaches half the x scale plus collisionDistance, 0.7 with scale 1 and the
        // default 0.2; the first ray that hits fills hit.
        if (Physics.Raycast(rayForCube, out hit, (transform.localScale.x / 2) + collisionDistance) ||
            Physics.Raycast(rayForCube2, out hit, (transform.localScale.x / 2) + collisionDistance) ||
            Physics.Raycast(rayForCube3, out hit, (transform.localScale.x / 2) + collisionDistance))
        {

            // After HitPlayer the cube keeps flying, unless m_HasLooped makes it land.
            if (hit.collider.gameObject.layer == 9)
            {
                HitPlayer(hit.collider.gameObject);

            }
            else if(hit.collider.gameObject.CompareTag("effectCube"))
            {
                HitCubeEffect(hit.collider.gameObject);
                return;

            }
            else if (hit.collider.gameObject.CompareTag("Coins"))
            {
                HitCubeCoins(hit.collider.gameObject);
                return;
            }
            else
            {

                // Any other hit snaps the cube to the nearest whole cell and lands it there.
                transform.position = new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), 0);

                CubeHit(transform.position);
                if (hit.collider.gameObject.GetComponent<MoveThrow>())
                {


                    MoveThrow moveThrowRef = hit.collider.gameObject.GetComponent<MoveThrow>();
                    if (moveThrowRef.enabled)
                    {
                        // If the hit object is another cube still in flight, it is placed one cell
                        // further along direction and landed as well, so both cubes settle.
                        moveThrowRef.transform.position = transform.position + direction;
                        Vector3 HitPos = new Vector3(Mathf.RoundToInt(moveThrowRef.transform.position.x), Mathf.RoundToInt(moveThrowRef.transform.position.y), 0);
                        moveThrowRef.CubeHit(HitPos);

                    }

                }
            }



        }


    }

    void HitCubeCoins(GameObject coin)
    {
        coin.GetComponent<PickUpPoints>().CollectCoinPoints(cubeStateRef.playerWhoActivated);

    }

    void HitCubeEffect(GameObject puObject)
    {
        puObject.GetComponent<PickUpPU>().Despawn();
        
    }

    IEnumerator JustBeenShotTimer()
    {
        yield return new WaitForSeconds(0.2f);
        isJustBeenShoot = false;
    }

    void HitPlayer(GameObject playerToHit)
    {

        // The thrower is ignored while the 0.2 s window after the throw is open.
        if (playerToHit.transform == player && isJustBeenShoot)
        {
            return;
        }

        // The same player is hit at most once every 1.3 s; ResetPlayerHitted clears the record.
        if (playerJustHitted == playerToHit)
        {
            return;
        }

        playerJustHitted = playerToHit;
        StartCoroutine("ResetPlayerHitted");

        playerToHit.GetComponent<HurtBounce>().ActivateHit(direction);
        Vector3 HitPos = new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), Mathf.RoundToInt(transform.position.z));

        HitPos = GridManager.Instance.SeeIfPointToCheckIsOutOfGrid(HitPos);

        if (m_HasLooped)
        {
            CubeHit(HitPos);
        }

    }

    IEnumerator ResetPlayerHitted()
    {
        yield return new WaitForSeconds(1.3f);
        playerJustHitted = null;
    }

    void CubeHit(Vector3 testedPos)
    {

        if (isSpecialITEM)
        {
            GetComponent<SpecialCubeFXstartstop>().fxToTurnOffOnLanded.SetActive(false);
        }

        // The landing point is mapped back through SeeIfPointToCheckIsOutOfGrid before the cube is
        // placed and added to the grid.
        testedPos = GridManager.Instance.SeeIfPointToCheckIsOutOfGrid(testedPos);

        transform.position = new Vector3(testedPos.x, testedPos.y, 0);

        cubeStateRef.AddCubeToGrid(true, testedPos);

        GetComponent<LastBlockAddedProprieties>().timeItTouched = Time.time;
        cubeStateRef.timeItTouched = Time.time;

        GetComponent<AcrossScreen>().enabled = false;
        // Disabling runs OnDisable at once, which clears isJustBeenShoot and restores the solid
        // collider; the lines below set the flag again so the 0.2 s window restarts from the
        // landing.
        GetComponent<MoveThrow>().enabled = false;
        cubeStateRef.isShoot = false;
        isJustBeenShoot = true;
        StopCoroutine("JustBeenShotTimer");
        StartCoroutine("JustBeenShotTimer");

        // The juice particle object is created on the first landing and reused after that.
        if (cubeJuiceInstance == null)
        {
            GameObject cubeJuiceInstanceTest = Instantiate(cubeJuice.gameObject, transform.position, Quaternion.identity) as GameObject;
            cubeJuiceInstance = cubeJuiceInstanceTest.GetComponent<ParticleSystem>();
        }

        // A horizontal throw uses the vertical impact animation, and a vertical throw uses the
        // other one.
        if (direction.x != 0)
        {
            cubeStateRef.cubeAnimationManagerRef.SwitchAnim("cube_ImpactVertical", cubeStateRef.cubeAnimationManagerRef.colorBlockSprite.MainSprite);
        }
        else
        {
            cubeStateRef.cubeAnimationManagerRef.SwitchAnim("CubeImpact", cubeStateRef.cubeAnimationManagerRef.colorBlockSprite.MainSprite);
        }

        // The juice sits half a cell ahead along direction with its up axis along the throw;
        // moving left from (3,2), it is placed at (2.5,2,-0.5).
        cubeJuiceInstance.transform.position = new Vector3(transform.position.x + (direction.x * 0.5f), transform.position.y + (direction.y * 0.5f), -0.5f);
        cubeJuiceInstance.transform.up = direction;

        cubeJuiceInstance.Play();
        cubeJuiceInstance.startColor = cubeStateRef.cubeAnimationManagerRef.colorBlockSprite.colorOfCube;
    }

    void CheckPlayerSurroundings(GameObject player)
    {
        Ray ray3 = new Ray(player.transform.position, direction);
        RaycastHit hit3;


        // A layer-8 object within the player's x scale plus 1 ahead makes the player move onto the
        // cube and get pushed opposite to direction.
        if (Physics.Raycast(ray3, out hit3, player.transform.localScale.x + 1))
        {

            if (hit3.collider.gameObject.layer == 8)
            {
                float playerPushRef = player.GetComponent<CustomController>().playerPush;
                player.transform.position = transform.position;
                player.GetComponent<Rigidbody>().AddForce(playerPushRef * -direction.x, playerPushRef * -direction.y, 0, ForceMode.VelocityChange);
            }
        }
        else
        {

            float directionX = 0;
            float directionY = 0;

            // Otherwise the push gets a sideways part; for direction (1,0), directionX is 0.5 and
            // directionY is 0.5 doubled to 1, so the force is playerPush times (1.5, 1).
            if (direction.x > 0 || direction.x == 0)
            { 
                directionX = 0.5f;
            }
            else if (direction.x < 0)
            { 
                directionX = -0.5f;
            }

            if (direction.y > 0 || direction.y == 0)
            { 
                directionY = 0.5f;
            }
            else if (direction.y < 0)
            { 
                directionY = -0.5f;
            }

            if (direction.x != 0)
            {
                directionY *= 2;
            }
            if (direction.y != 0)
            {
                directionX *= 2;
            }


            float playerPushRef = player.GetComponent<CustomController>().playerPush;
            player.GetComponent<Rigidbody>().AddForce(playerPushRef * (direction.x + directionX), playerPushRef * (direction.y + directionY), 0, ForceMode.VelocityChange);
        }


    }

    void ImpactAnimation()
    {
        animator.enabled = false;
        // The cube squashes to 1.8 by 0.7 over 0.1 s; iTween then calls TweenCompleted by name,
        // which restores the animator and a scale of 1.
        iTween.ScaleTo(this.gameObject, iTween.Hash("time", 0.1f, "scale", new Vector3(1.8f, 0.7f, 1.0f), "oncomplete", "TweenCompleted"));
    }

    public void TweenCompleted()
    {
        animator.enabled = true;
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    void OnApplicationQuit()
    {
        Destroy(this);
    }
}
