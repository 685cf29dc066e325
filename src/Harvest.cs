/*
 * Lets a player grab a cube with the harvest button. The player is pulled onto the cube, which
 * then joins the Shoot inventory and is moved far off-screen. Update allows one press per hold
 * through triggerInUse, StartHarvest arms isStartHarvest unless a bullet is already held, and
 * HarvestCube casts three parallel rays to find a target. TestIfHarvestIsPossible filters that
 * target and starts the HarvestCubeTime coroutine, which tweens the player with iTween, shows the
 * line and hands effects, and finally hands the cube to Shoot, GotBullet and TargetAiming.
 * stillHarvesting and controller.freezeHarvest block new harvests while a pull is running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class Harvest : MonoBehaviour {

    private CustomController controller;
    private Shoot shoot;
    public LayerMask layerMask;

    /// <summary>
    /// Ray length for the first, preferred pass. A second pass reaches harvestDistance plus
    /// additionHarvestDistance, so with both at 1 a cube two units away is still grabbed when
    /// nothing lies within one unit.
    /// </summary>
    public float harvestDistance = 1;   //in Unity Units
    public float additionHarvestDistance = 1;   //in Unity Units

    /// <summary>
    /// Cubes taken since isStartHarvest was last false. TestIfHarvestIsPossible refuses once this
    /// reaches harvestCubes, and Update only zeroes it in a frame where isStartHarvest is false.
    /// </summary>
    private int harvestedCubes = 0;
    public int harvestCubes = 1;

    /// <summary>
    /// Far-off position where waitToDissappear moves a harvested cube; only its position is
    /// changed.
    /// </summary>
    private Vector3 lostInTime = new Vector3(-1000, -1000, 0);
    public float harvestTime = 0.3f;
    public bool stickToHarvest;

    public Texture2D ballTex;
    private bool isHarvesting = false;

    public bool releaseMode;
    /// <summary>
    /// Set only while HarvestCubeTime runs. With stickToHarvest on, Update zeroes the rigidbody
    /// velocity each frame so the rigidbody adds no motion to the iTween move.
    /// </summary>
    private bool freezeVelocity = false;

    [HideInInspector]
    public bool canHarvest = true;

    [HideInInspector]
    public bool canShoot = false;

    //Set Harvest Dissolve timing
    public float stickSpeed = 0.2f;

    // We redo harvestButton solution to make one press per action at the time... Not ACTIONS* FrameS
    private bool triggerInUse = false;

    private GotBullet gotBullet;

    /// <summary>
    /// The button name and the Rewired player are copied from CustomController in Start, so Start
    /// must run before Update reads input.
    /// </summary>
    private string harvestButton;
    private Rewired.Player _playerObject;

    [HideInInspector]
    public bool isStartHarvest = false;


    //Fx
    private FxCharacter FxCharacterRef;
    [HideInInspector]
    public LineRenderer lineRendererPickUp;
    [HideInInspector]
    public GameObject HarvestHands;
    private bool isDashingFxOn;
    private Renderer VisualOfPlayer;
    private Color dashColor = Color.white;
    [HideInInspector]
    public TrailFX TrailDash;

    private TargetAiming targetAimingRef;

    /// <summary>
    /// True from the start of HarvestCubeTime until the iTween completion callback or the
    /// coroutine's own cleanup clears it. HarvestCube refuses new targets while it is set.
    /// </summary>
    [HideInInspector]
    public bool stillHarvesting;

    void Start ()
    {
        // --- FX fow character while pickUp a cube ---
        GameObject FX = transform.FindChild("HarvestFx").gameObject;
        // Both child objects must exist, since .gameObject is read straight off the FindChild
        // result.
        HarvestHands = transform.FindChild("harvestHands").gameObject;
        lineRendererPickUp = FX.GetComponent<LineRenderer>();
        TrailDash = FX.GetComponent<TrailFX>();
        lineRendererPickUp.sortingLayerName = "fx";

        targetAimingRef = GetComponent<TargetAiming>();
        // --------


        FxCharacterRef = GetComponent<FxCharacter>();

        controller = GetComponent<CustomController>();
        // Renderer of the child that carries AnimationManager; ChangeSpriteOfParticlesDash reads
        // its SpriteRenderer sprite name.
        VisualOfPlayer = GetComponentInChildren<AnimationManager>().GetComponent<Renderer>();
        shoot = this.GetComponent<Shoot>();

        lostInTime = new Vector3(-1000, -1000, 0);
        gotBullet = GetComponent<GotBullet>();

        harvestButton = controller.harvestButton;
        _playerObject = controller._playerObject;
    }

    void Update ()
    {
        if (stickToHarvest == true && freezeVelocity == true)
        {
            GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        }

        // --- Only one press per action! ---
        if (_playerObject.GetButtonUp(harvestButton))
        {
            // Releasing the button re-arms the press gate, so holding it down starts only one
            // harvest.
            triggerInUse = false;
        }
        // ---- ----

        StartHarvest();
        // HarvestCube and the dash FX check run only in frames where a harvest has been armed;
        // otherwise the per-session count starts over.
        if (isStartHarvest == false)
        {
            harvestedCubes = 0;
            return;
        }
        // HarvestCube tests GetButtonDown again, so rays are cast in the same frame as the press
        // that armed isStartHarvest in StartHarvest.
        HarvestCube();

        if (isDashingFxOn == true)
        {
            ChangeSpriteOfParticlesDash();
        }
    }

    /// <summary>
    /// Used as the iTween oncomplete callback from HarvestCubeTime. Clearing stillHarvesting ends
    /// that coroutine's wait loop on its next frame.
    /// </summary>
    public void ToggleStillHarvesting()
    {
        stillHarvesting = false;
        isDashingFxOn = false;
    }
    /// <summary>
    /// Turns the dash FX flag off as soon as the player's sprite is one whose name starts with
    /// dash. Update calls this only while the flag is set.
    /// </summary>
    private void ChangeSpriteOfParticlesDash()
    {
        if (VisualOfPlayer.GetComponent<SpriteRenderer>().sprite.name.StartsWith("dash"))
        {
            isDashingFxOn = false;
        }
    }
    /// <summary>
    /// Arms isStartHarvest on a fresh press. Does nothing while GotBullet reports a held cube, so a
    /// player holding one cannot start another harvest.
    /// </summary>
    private void StartHarvest()
    {
        if (gotBullet.gotBullet)
            return;
        // --- Only one press per action! ---
        if (_playerObject.GetButtonDown(harvestButton))
        {
            // --- Only one press per action! ---
            if (triggerInUse)
            {
                return;
            }

            isStartHarvest = true;

            triggerInUse = true;
            // ---- ----
        }
        // ---- ----
    }

    /// <summary>
    /// Casts three parallel rays along the aim: one from the center and two side rays inset from
    /// the player's edges. The first pass goes up to harvestDistance and the second up to the
    /// extended distance, and the first hit goes to TestIfHarvestIsPossible. Each || chain stops at
    /// the first ray that hits, so hit holds that ray's result.
    /// </summary>
    private void HarvestCube()
    {
        if (controller.freezeHarvest == true)
            return;
        if (stillHarvesting == true)
            return;
        if (!canHarvest)
            return;
        // --- Only one press per action! ---
        if (_playerObject.GetButtonDown(harvestButton))
        {
            isHarvesting = true;
            // With no stick input, the last shot direction from Shoot is used. If nothing is found
            // that way, the same pattern of rays is cast downward.
            if (controller.rawDirection == new Vector3(0, 0, 0))
            {
                Vector3 raydir = shoot.previousDir;

                //centered ray
                Ray ray0 = new Ray(transform.position, raydir);

                Vector3 left = Vector3.zero;
                Vector3 right = Vector3.zero;

                // Side rays are offset across the aim. For a horizontal aim and a scale of 1 they
                // start at y ± 0.3 (half of 1, minus 0.2); for any other aim they start at x ±
                // 0.3.
                if (raydir == Vector3.right || raydir == Vector3.left)
                {
                    left = new Vector3(transform.position.x, transform.position.y + transform.localScale.y / 2 - 0.2f, 0);
                    right = new Vector3(transform.position.x, transform.position.y - transform.localScale.y / 2 + 0.2f, 0);
                }
                else
                {
                    left = new Vector3(transform.position.x + transform.localScale.x / 2 - 0.2f, transform.position.y, 0);
                    right = new Vector3(transform.position.x - transform.localScale.x / 2 + 0.2f, transform.position.y, 0);
                }

                //Side
                Ray rayLeft = new Ray(left, raydir);
                Ray rayRight = new Ray(right, raydir);


                RaycastHit hit;
                //Raycast

                //If you are facing, it's responsive
                if (Physics.Raycast(ray0, out hit, harvestDistance, layerMask) ||
                    Physics.Raycast(rayLeft, out hit, harvestDistance, layerMask) ||
                    Physics.Raycast(rayRight, out hit, harvestDistance, layerMask))
                {
                    TestIfHarvestIsPossible(hit.collider.gameObject);
                }
                else    //Old way
                if (Physics.Raycast(ray0, out hit, harvestDistance + additionHarvestDistance, layerMask) ||
                    Physics.Raycast(rayLeft, out hit, harvestDistance + additionHarvestDistance, layerMask) ||
                    Physics.Raycast(ray0, out hit, harvestDistance + additionHarvestDistance, layerMask) ||
                    Physics.Raycast(rayRight, out hit, harvestDistance + additionHarvestDistance, layerMask))
                {
                    // In the extended pass, a cube whose MoveThrow is disabled ends the whole
                    // attempt instead of being harvested. Objects without MoveThrow pass this
                    // check.
                    if(hit.collider.gameObject.GetComponent<MoveThrow>())
                        if (hit.collider.gameObject.GetComponent<MoveThrow>().enabled == false)
                            return;
                    TestIfHarvestIsPossible(hit.collider.gameObject);
                }
                else
                {
                    //Side
                    Vector3 left2 = new Vector3(transform.position.x + transform.localScale.x / 2 - 0.2f, transform.position.y, 0);
                    // Fallback when nothing lies along the aim: three rays go straight down, from
                    // the center and from points inset 0.2 from each side, again with a short pass
                    // and an extended pass.
                    Vector3 right2 = new Vector3(transform.position.x - transform.localScale.x / 2 + 0.2f, transform.position.y, 0);

                    //Side
                    Ray rayLeft2 = new Ray(left2, Vector3.down);
                    Ray rayRight2 = new Ray(right2, Vector3.down);

                    //centered ray
                    Ray ray02 = new Ray(transform.position, Vector3.down);

                    RaycastHit hit2;

                    //If you are facing, it's responsive
                    if (Physics.Raycast(ray02, out hit2, harvestDistance, layerMask) ||
                        Physics.Raycast(rayLeft2, out hit2, harvestDistance, layerMask) ||
                        Physics.Raycast(rayRight2, out hit2, harvestDistance, layerMask))
                    {
                        TestIfHarvestIsPossible(hit2.collider.gameObject);
                    }
                    else    //Old way
                    if (Physics.Raycast(ray02, out hit2, harvestDistance + additionHarvestDistance, layerMask) ||
                        Physics.Raycast(rayLeft2, out hit2, harvestDistance + additionHarvestDistance, layerMask) ||
                        Physics.Raycast(rayRight2, out hit2, harvestDistance + additionHarvestDistance, layerMask))
                    {
                        if (hit2.collider.gameObject.GetComponent<MoveThrow>())
                            if (hit2.collider.gameObject.GetComponent<MoveThrow>().enabled == false)
                                return;
                        TestIfHarvestIsPossible(hit2.collider.gameObject);
                    }

                }
            }
                
            else
            {
                //centered ray
                Ray ray0 = new Ray(transform.position, controller.rawDirection);

                Vector3 left = Vector3.zero;
                Vector3 right = Vector3.zero;

                // With stick input the side rays sit only 0.1 inside the edges, for example at y ±
                // 0.4 for a horizontal aim at scale 1.
                if (controller.rawDirection == Vector3.left || controller.rawDirection == Vector3.right)
                {
                    left = new Vector3(transform.position.x, transform.position.y + transform.localScale.y / 2 - 0.1f, 0);
                    right = new Vector3(transform.position.x, transform.position.y - transform.localScale.y / 2 + 0.1f, 0);
                }
                else
                {
                    left = new Vector3(transform.position.x + transform.localScale.x / 2 - 0.1f, transform.position.y, 0);
                    right = new Vector3(transform.position.x - transform.localScale.x / 2 + 0.1f, transform.position.y, 0);
                }

                //Side
                Ray rayLeft = new Ray(left, controller.rawDirection);
                Ray rayRight = new Ray(right, controller.rawDirection);


                RaycastHit hit;
                //Raycast

                //If you are facing, it's responsive
                if (Physics.Raycast(ray0, out hit, harvestDistance, layerMask) ||
                    Physics.Raycast(rayLeft, out hit, harvestDistance, layerMask) ||
                    Physics.Raycast(rayRight, out hit, harvestDistance, layerMask))
                {
                    GameObject cubeAimed = hit.collider.gameObject;
                    // A Solidified first hit is retried with the side rays, left before right, and
                    // then with the right ray alone, so a harvestable cube beside it can still be
                    // taken. If every retry still hits Solidified, TestIfHarvestIsPossible rejects
                    // it.
                    if (cubeAimed.CompareTag("Solidified"))
                    {
                        if (Physics.Raycast(rayLeft, out hit, harvestDistance, layerMask) ||
                            Physics.Raycast(rayRight, out hit, harvestDistance, layerMask))
                        {
                            cubeAimed = hit.collider.gameObject;
                            if (cubeAimed.CompareTag("Solidified"))
                            {
                                if (Physics.Raycast(rayRight, out hit, harvestDistance, layerMask))
                                        cubeAimed = hit.collider.gameObject;
                            }
                        }
                    }
                    TestIfHarvestIsPossible(cubeAimed);
                }
                else    //Old way
                if (Physics.Raycast(ray0, out hit, harvestDistance + additionHarvestDistance, layerMask) ||
                Physics.Raycast(rayLeft, out hit, harvestDistance + additionHarvestDistance, layerMask) ||
                Physics.Raycast(rayRight, out hit, harvestDistance + additionHarvestDistance, layerMask))
                {
                    GameObject cubeAimed = hit.collider.gameObject;
                    // Same Solidified retry as in the short pass, using the extended length.
                    if (cubeAimed.CompareTag("Solidified"))
                    {
                        if (Physics.Raycast(rayLeft, out hit, harvestDistance + additionHarvestDistance, layerMask) ||
                            Physics.Raycast(rayRight, out hit, harvestDistance + additionHarvestDistance, layerMask))
                        {
                            cubeAimed = hit.collider.gameObject;
                            if (cubeAimed.CompareTag("Solidified"))
                            {
                                if (Physics.Raycast(rayRight, out hit, harvestDistance + additionHarvestDistance, layerMask))
                                    cubeAimed = hit.collider.gameObject;
                            }
                        }
                    }
                    // As in the branch with no stick input, a cube with a disabled MoveThrow stops
                    // the attempt in the extended pass.
                    if(cubeAimed.GetComponent<MoveThrow>())
                        if (cubeAimed.GetComponent<MoveThrow>().enabled == false)
                            return;
                    TestIfHarvestIsPossible(cubeAimed);
                }
            }
        }
        // ---- ----
    }

    /// <summary>
    /// Rejects the target when the session quota or the Shoot inventory is full, or when the target
    /// is Solidified or a Monster. Otherwise it starts HarvestCubeTime by string name, so
    /// StopCoroutine can first end any running copy. Objects on layers other than 11 and 8 are
    /// ignored.
    /// </summary>
    private void TestIfHarvestIsPossible(GameObject cubeToHarvest)
    {
        if (harvestedCubes >= harvestCubes)
            return;

        if (shoot.inventory.Count >= shoot.inventorySlotsMax)
            return;

        if (cubeToHarvest.CompareTag("Solidified") || cubeToHarvest.CompareTag("Monster"))
            return;

        if (cubeToHarvest.layer == 11) //11 is GridPoint
        {
            // A grid point is taken only when the cube stored at its parent point position is
            // active.
            if (!Singleton<GridManager>.Instance.gridPoints[cubeToHarvest.GetComponent<CubeClone>().ParentPointPos].CubeItContains.isActive)
                return;

            StopCoroutine("HarvestCubeTime");
            StartCoroutine("HarvestCubeTime", cubeToHarvest.gameObject);
        }
        else
            if (cubeToHarvest.layer == 8)   //8 is Cube
            {
                if (!cubeToHarvest.GetComponent<CubeState>().isActive)
                    return;

                // A cube this player has just shot cannot be grabbed back at once; a cube shot by
                // another player can.
                if (cubeToHarvest.GetComponent<MoveThrow>().isJustBeenShoot && cubeToHarvest.GetComponent<MoveThrow>().player == transform)
                    return;

                // The cube is claimed here (made inactive, turned into a trigger, MoveThrow
                // disabled), so any later test on it fails the isActive check above.
                cubeToHarvest.GetComponent<CubeState>().isActive = false;
                cubeToHarvest.GetComponent<Collider>().isTrigger = true;
                cubeToHarvest.GetComponent<MoveThrow>().enabled = false;

                StopCoroutine("HarvestCubeTime");
                StartCoroutine("HarvestCubeTime", cubeToHarvest.gameObject);
            }
    }

    public void StopHarvestDashFx()
    {
        isDashingFxOn = false;
    }

    //Manage harvesting
    private IEnumerator HarvestCubeTime(GameObject cube)
    {
        // Moves the player onto the cube, shows the pull effects, then puts the cube into the
        // inventory. The wait ends when iTween's callback clears stillHarvesting or after about
        // 1.5 seconds of frame time, whichever comes first.
        stillHarvesting = true;
        canShoot = false;
        freezeVelocity = true;

        //Define the direction of the player for the pickup                 
        Vector3 charDir = Vector3.Normalize(this.transform.position - cube.transform.position);

        //Snap the player position to whole units
        if (transform.position.x != Mathf.RoundToInt(transform.position.x))
        {
            // The position is snapped to whole units before the tween, so (3.4, 2, 0) becomes (3,
            // 2, 0), and z is forced to 0. RoundToInt rounds halves to the even integer, so 2.5
            // gives 2.
            transform.position = new Vector3(Mathf.RoundToInt(transform.position.x), transform.position.y, 0);
        }

        if (transform.position.y != Mathf.RoundToInt(transform.position.y))
        {
            transform.position = new Vector3(transform.position.x, Mathf.RoundToInt(transform.position.y), 0);
        }
       


        isDashingFxOn = true;
        float dir = VisualOfPlayer.transform.localScale.x;

        bool pickableSkip = false;
        if(cube.CompareTag("Pickable"))
        {
           // Pickable objects get ActivatePickable called and still get the pull effect, but the
           // coroutine ends after cleanup without adding them to the inventory.
           IPickable pickable = cube.GetComponent(typeof(IPickable)) as IPickable;
           pickable.ActivatePickable();
           pickableSkip = true;
        }

        // --- FX ---
        Vector3 offsetLineOnCube = cube.transform.position - this.transform.position;
        // Unit vector from the player to the cube. The hands sit a third of a unit short of the
        // cube's center, and the line ends half a unit short of it.
        offsetLineOnCube = Vector3.Normalize(offsetLineOnCube);

        //HANDS
        HarvestHands.transform.position = cube.transform.position - offsetLineOnCube/3;
        HarvestHands.SetActive(true);
        // Unparented so the hands stay at the cube while the player moves; they are parented back
        // to the player after the loop.
        HarvestHands.transform.parent = null;
        HarvestHands.transform.right = -offsetLineOnCube;
        // --- ---

        controller.isDashing = true;
        // Any running tween on the player is stopped first, so the pull is the only tween moving
        // it.
        iTween.Stop(this.gameObject);
        // Linear move to the cube's x and y over stickSpeed seconds (0.2 by default). When the
        // move completes, iTween calls ToggleStillHarvesting on this object.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", new Vector3(cube.transform.position.x, cube.transform.position.y, 0), "time", stickSpeed, "easetype", iTween.EaseType.linear, "onCompleteTarget", this.gameObject, "oncomplete", "ToggleStillHarvesting"));

        float waitTime = harvestTime;

        if (pickableSkip)
        {
            waitTime = 0.2F;
        }

        // While this is set, HarvestCube returns at once, so no second target can be chosen during
        // the pull.
        controller.freezeHarvest = true;

        // Frame time spent in the loop; it caps the wait at 1.5 seconds if the tween callback
        // never arrives.
        float security = 0;
        //Play animations with the timeleft of coroutine
        FxCharacterRef.PlayFx("HarvestFX_circles", cube.transform.position, -controller.rawDirection, cube.GetComponent<CubeAnimationManager>().colorBlockSprite.colorOfCube, true);

        //  Start coroutine = visual of player + visual fx
        while (stillHarvesting == true && security <1.5f)
        {
            TrailDash.ActivateTrail(1);

            // --- FX CUBE ---
            lineRendererPickUp.enabled = true;
            // The line endpoints are refreshed each frame because the player moves along the
            // tween.
            lineRendererPickUp.SetPosition(0, this.transform.position);
            lineRendererPickUp.SetPosition(1, cube.transform.position - offsetLineOnCube / 2);

            security += Time.deltaTime;

            yield return null;
        }

        // Cleanup runs for pickables too, restoring the controller flags before the early exit
        // below.
        lineRendererPickUp.enabled = false;
        HarvestHands.SetActive(false);
        HarvestHands.transform.parent = this.transform;

        controller.isDashing = false;
        stillHarvesting = false;
        controller.freezeHarvest = false;
        freezeVelocity = false;
        // --- ---

        if (pickableSkip)
            yield break;

        // A grid-point hit is replaced by the cube stored at its parent grid point, looked up by
        // the point's position.
        if (cube.layer == 11) // 11 is GridPoint
            cube = Singleton<GridManager>.Instance.gridPoints[cube.transform.position].GridPointParent.CubeItContains.gameObject;

        CubeState trueCube = null;
        // Cubes on the grid are removed through CubeState, and the returned object replaces cube.
        // Cubes off the grid are claimed the same way TestIfHarvestIsPossible claims them.
        if (cube.GetComponent<CubeState>().isOnGrid)
        {
            trueCube = cube.GetComponent<CubeState>().RemoveCubeFromGrid();
            cube = trueCube.gameObject;

            if (trueCube.cubeVisual.pickUpEffect != null)
                trueCube.cubeVisual.PickUp();
        }
        else
        {
            cube.GetComponent<CubeState>().isActive = false;
            cube.GetComponent<Collider>().isTrigger = true;
            cube.GetComponent<MoveThrow>().enabled = false;
        }

        if (trueCube != null)
        {
            //Synchronise the switchAnim, to send this cube in .inventory
            trueCube.cubeAnimationManagerRef.SwitchAnim("cube_Harvested", trueCube.cubeAnimationManagerRef.colorBlockSprite.MainSprite);
        }

        shoot.inventory.Add(cube);

        targetAimingRef.SetTargetSprite(cube.GetComponent<CubeState>().cubeAnimationManagerRef.colorBlockSprite.MainSprite);

        // The aim marker takes the sprite of the cube just taken but the color of inventory[0],
        // the oldest entry, at 0.45 alpha.
        Color tempColor = shoot.inventory[0].GetComponent<CubeAnimationManager>().colorBlockSprite.colorOfCube;
        targetAimingRef.TargetNear.GetComponent<SpriteRenderer>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0.45f);

        // From here on, StartHarvest ignores presses until gotBullet is cleared, as LoseBlock
        // does.
        GetComponent<GotBullet>().gotBullet = true;

        // Counts toward harvestCubes. With the default of 1, no other cube is accepted until
        // Update resets the count.
        harvestedCubes++;

        // Dissapear Cube by making it far away...
        StartCoroutine(waitToDissappear(cube));

        // canShoot is false from the start of the pull and becomes true only once the cube is in
        // the inventory.
        canShoot = true;
        Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.HarvestSound, true);
    }

    /// <summary>
    /// After 0.01 seconds, moves the cube to lostInTime. The cube is neither destroyed nor disabled
    /// here.
    /// </summary>
    IEnumerator waitToDissappear(GameObject cube)
    {
        yield return new WaitForSeconds(0.01F);
        cube.transform.position = lostInTime;
    }

    /// <summary>
    /// Restores a cube to unit scale.
    /// </summary>
    public void ResetCube(GameObject cube)
    {
        cube.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Nudges the player vertically by offsetValue, but only while the controller reports the
    /// player as grounded.
    /// </summary>
    void OffsetMinimal(float offsetValue)
    {
        if(!controller.isGrounded)
            return;

        transform.position = new Vector3(transform.position.x, transform.position.y + offsetValue, 0);
    }

    /// <summary>
    /// Draws the center and side rays of the stick direction as Scene-view debug lines, each as
    /// long as rawDirection. The first left and right values are always replaced by the branch that
    /// follows.
    /// </summary>
    private void DrawSomeRays()
    {
        //centered ray
        Ray ray0 = new Ray(transform.position, controller.rawDirection);

        //Side
        Vector3 left = new Vector3(transform.position.x + (transform.localScale.x / 2 - 0.2f * controller.rawDirection.x), transform.position.y + (transform.localScale.y / 2 - 0.1f) * controller.rawDirection.y, 0);
        Vector3 right = new Vector3(transform.position.x - (transform.localScale.x / 2 + 0.2f * controller.rawDirection.x), transform.position.y - (transform.localScale.y / 2 + 0.1f) * controller.rawDirection.y, 0);


        if (controller.rawDirection == Vector3.left || controller.rawDirection == Vector3.right)
        {
            left = new Vector3(transform.position.x, transform.position.y + transform.localScale.x / 2 - 0.2f, 0);
            right = new Vector3(transform.position.x, transform.position.y - transform.localScale.x / 2 + 0.2f, 0);
        }
        else
        {
            left = new Vector3(transform.position.x + transform.localScale.x / 2 - 0.2f, transform.position.y, 0);
            right = new Vector3(transform.position.x - transform.localScale.x / 2 + 0.2f, transform.position.y, 0);
        }

        //Side
        Ray rayLeft = new Ray(left, controller.rawDirection);
        Ray rayRight = new Ray(right, controller.rawDirection);

        //DEBUG DRAW
        Debug.DrawRay(ray0.origin, ray0.direction, Color.blue);

        Debug.DrawRay(rayLeft.origin, rayLeft.direction, Color.red);

        Debug.DrawRay(rayRight.origin, rayRight.direction, Color.blue);

    }

}
