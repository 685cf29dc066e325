/*
 * Probes the surroundings of a character by raycasting from this object, whose parent holds the
 * CustomController, against layerMask. CheckGround looks down, CheckWallLeft and CheckWallRight
 * look sideways, and CheckRoofTops and CheckRoofTopsForCorrect look up. CheckGround also plays
 * cube bounce animations and a landing effect. Between calls they keep state in fields: the cube
 * below or beside, the wall colour, whether the character was already grounded, and a delay flag
 * set by a coroutine. Start must run before any check, since it fetches the controller and scales
 * checkDistance. CheckTrapped combines all of them.
 */
using UnityEngine;
using System.Collections;

public class GroundCheck : MonoBehaviour {
    /// <summary>
    /// Multiplied once in Start by the parent's x scale, so with a scale of 2 the default 0.2
    /// becomes 0.4.
    /// </summary>
    public float checkDistance=0.2f;
    /// <summary>
    /// Seconds for which CheckGround still returns true after the ground rays stop hitting.
    /// </summary>
    public float jumpCorrection=0.1f;
    public LayerMask layerMask;
    CustomController controller;
    internal bool canJumpUp=true;
    /// <summary>
    /// Set by NotGrounded when the delay ends, and cleared whenever ground is hit so the next loss
    /// of ground starts a fresh delay.
    /// </summary>
    internal bool waitEnded;
    internal GameObject undercube;
    internal GameObject wallCube;
    internal Color wallColor;
    /// <summary>
    /// True from the first grounded call until the delay runs out, so the landing effects play once
    /// per landing.
    /// </summary>
    bool isAlreadyGrounded;
    /// <summary>
    /// Cube whose bounce was last played, so a run-bounce is not repeated while standing on the
    /// same cube.
    /// </summary>
    CubeState lastCubeOn;

    // Use this for initialization
    void Start () {
        controller = transform.parent.GetComponent<CustomController>();
        // Start runs once, so the scaling is not compounded.
        checkDistance = checkDistance * transform.parent.transform.localScale.x;
    }

    public bool CheckGround()
    {
        Debug.DrawRay(transform.position, Vector3.down * checkDistance);
        Debug.DrawRay(new Vector3(transform.position.x- (transform.parent.transform.localScale.x/2 - 0.1f), transform.position.y, transform.position.z), Vector3.down * checkDistance, Color.red);
        Debug.DrawRay(new Vector3(transform.position.x+ (transform.parent.transform.localScale.x/2 - 0.1f), transform.position.y, transform.position.z), Vector3.down * checkDistance, Color.red);
        Ray ray = new Ray(transform.position, Vector3.down);
        Ray rayLeft = new Ray(new Vector3(transform.position.x - (transform.parent.transform.localScale.x / 2 - 0.1f), transform.position.y, transform.position.z), Vector3.down);
        Ray rayRight = new Ray(new Vector3(transform.position.x + (transform.parent.transform.localScale.x / 2- 0.1f), transform.position.y, transform.position.z), Vector3.down);
        RaycastHit hitInfo;

        // The three down rays sit at the centre and at each side, inset 0.1 from the parent's half
        // width, so standing on a ledge edge still counts as ground. hitInfo holds the first ray
        // hitting a solid collider, else the last trigger hit.
        if (Physics.Raycast(ray, out hitInfo, checkDistance, layerMask) && !hitInfo.collider.isTrigger || Physics.Raycast(rayLeft, out hitInfo, checkDistance, layerMask) && !hitInfo.collider.isTrigger
            || Physics.Raycast(rayRight, out hitInfo, checkDistance, layerMask))
        {
            // The right ray is accepted without a trigger test, so a trigger it hits ends the
            // check here. This return leaves isAlreadyGrounded and undercube as they were.
            if (hitInfo.collider.isTrigger == true)
                return false;
            waitEnded = false;
            undercube = hitInfo.collider.gameObject;
            // GetComponent returns the first Collider on the object, which need not be the
            // collider that was hit when the object has several.
            if (undercube.GetComponent<Collider>().isTrigger == true)
                return false;

            // First grounded call after being airborne. If the cube is part of a combo, its
            // monster stomps. Otherwise a plain cube bounces and spawns a LandStomp effect tinted
            // by the colour mapped from the cube's tag.
            if (!isAlreadyGrounded)
            {
                if (undercube.GetComponent<CubeState>())
                {
                    CubeState undercubeState = undercube.GetComponent<CubeState>();
                   if (undercubeState.hisComboLast != null)
                   {
                        if(undercubeState.hisComboLast.GetComponent<ComboMonster>())
                            undercubeState.hisComboLast.GetComponent<ComboMonster>().AnimStomp();
                   }
                   else if (!undercubeState.isBlack && !undercubeState.isInCombo)
                   {
                        undercubeState.cubeAnimationManagerRef.SwitchAnim("cube_bounce", undercubeState.cubeAnimationManagerRef.SpriteToShow);
                        controller.FxCharacterRef.PlayFx("LandStomp", undercubeState.transform.position, new Vector3(270,0,0), Singleton<SetCubeAtStartTemp>.Instance.GetColor(undercubeState.gameObject.tag), true);
                        lastCubeOn = undercubeState;
                    }
                }

            // Set even when the hit object has no CubeState, so landing effects wait until
            // grounding is lost again.
            isAlreadyGrounded = true;
            }
            else
            {
                // Still grounded. Stepping onto a different cube that belongs to no combo plays
                // the run bounce. lastCubeOn is updated even for black or combo cubes, so each new
                // cube is handled only once.
                if (undercube.GetComponent<CubeState>())
                {
                    CubeState undercubeState = undercube.GetComponent<CubeState>();
                    if (lastCubeOn != undercubeState && undercubeState.hisComboLast == null && undercubeState.hisCombo == null)
                    {
                        if (!undercubeState.isBlack && !undercubeState.isInCombo)
                        {
                            undercubeState.cubeAnimationManagerRef.SwitchAnim("cube_bounceRun", null);
                        }
                        lastCubeOn = undercubeState;
                    }
                }
            }
            return true;
        }
        else if (!waitEnded)
        {
            // Nothing below, but the delay has not ended, so this still reports ground. With
            // jumpCorrection at 0.1, calls within about 0.1 s of leaving an edge return true. Each
            // such call starts another coroutine, and the first to finish sets waitEnded.
            StartCoroutine(NotGrounded());
            undercube = null;           //associated with the fly modification
            return true;
        }
        else
        {
            undercube = null;           //associated with the fly modification
            // Cleared so the next touchdown runs the landing branch again.
            isAlreadyGrounded = false;
            return false;
        }
        
    }

    /// <summary>
    /// Casts from the centre and from points near the top and bottom of this object's own scale
    /// (inset 0.2, with z forced to 0). A hit on a non-trigger stores the cube and its colour.
    /// </summary>
    public bool CheckWallLeft()
    {
        Vector3 vec1 = new Vector3(transform.position.x, transform.position.y + transform.localScale.x / 2 - 0.2f, 0);
        Vector3 vec2 = new Vector3(transform.position.x, transform.position.y - transform.localScale.x / 2 + 0.2f, 0);

        Debug.DrawRay(transform.position, Vector3.left * checkDistance);
        Debug.DrawRay(vec1, Vector3.left * checkDistance);
        Debug.DrawRay(vec2, Vector3.left * checkDistance);
        Ray ray = new Ray(transform.position, Vector3.left);
        Ray ray1 = new Ray(vec1, Vector3.left);
        Ray ray2 = new Ray(vec2, Vector3.left);

        // When not facing left, returns false without casting and leaves wallCube and wallColor as
        // they were.
        if (controller.facingDirection != Vector3.left)
            return false;

        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, checkDistance, layerMask) && !hitInfo.collider.isTrigger || Physics.Raycast(ray1, out hitInfo, checkDistance, layerMask) && !hitInfo.collider.isTrigger
            || Physics.Raycast(ray2, out hitInfo, checkDistance, layerMask))
        {
            if (hitInfo.collider.isTrigger == true)
                return false;
            wallCube = hitInfo.collider.gameObject;
            if (wallCube.GetComponent<Collider>().isTrigger == true)
                return false;
            wallColor = Singleton<SetCubeAtStartTemp>.Instance.GetColor(wallCube.tag);
            return true;
        }
        else
        {
            wallCube = null;
            return false;
        }

    }

    /// <summary>
    /// Mirror of CheckWallLeft, answering only while facing right.
    /// </summary>
    public bool CheckWallRight()
    {
        Vector3 vec1 = new Vector3(transform.position.x, transform.position.y + transform.localScale.x / 2 - 0.2f, 0);
        Vector3 vec2 = new Vector3(transform.position.x, transform.position.y - transform.localScale.x / 2 + 0.2f, 0);

        Debug.DrawRay(vec1, Vector3.right * checkDistance);
        Debug.DrawRay(vec2, Vector3.right * checkDistance);
        Debug.DrawRay(transform.position, Vector3.right * checkDistance);
        Ray ray = new Ray(transform.position, Vector3.right);
        Ray ray1 = new Ray(vec1, Vector3.right);
        Ray ray2 = new Ray(vec2, Vector3.right);


        if (controller.facingDirection != Vector3.right)
            return false;

        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, checkDistance, layerMask) && !hitInfo.collider.isTrigger || Physics.Raycast(ray1, out hitInfo, checkDistance, layerMask) && !hitInfo.collider.isTrigger
            || Physics.Raycast(ray2, out hitInfo, checkDistance, layerMask))
        {
            if (hitInfo.collider.isTrigger == true)
                return false;
            wallCube = hitInfo.collider.gameObject;
            if (wallCube.GetComponent<Collider>().isTrigger == true)
                return false;
            wallColor = Singleton<SetCubeAtStartTemp>.Instance.GetColor(wallCube.tag);
            return true;
        }
        else
        {
            wallCube = null;
            return false;
        }

    }

    /// <summary>
    /// The side rays sit 0.2 outside the parent's half width. Returns true only when the centre ray
    /// is clear and a side ray hits. For example, centre and left hitting with right clear gives
    /// false, and centre clear with right hitting gives true. Trigger colliders are not filtered
    /// here.
    /// </summary>
    public bool CheckRoofTops()
    {
        Debug.DrawRay(transform.position, Vector3.up * checkDistance);
        Debug.DrawRay(new Vector3(transform.position.x - (transform.parent.transform.localScale.x / 2 + 0.2f), transform.position.y, transform.position.z), Vector3.up * checkDistance, Color.green);
        Debug.DrawRay(new Vector3(transform.position.x + (transform.parent.transform.localScale.x / 2 + 0.2f), transform.position.y, transform.position.z), Vector3.up * checkDistance, Color.green);
        Ray ray = new Ray(transform.position, Vector3.up);
        Ray rayLeft = new Ray(new Vector3(transform.position.x - (transform.parent.transform.localScale.x / 2 + 0.2f), transform.position.y, transform.position.z), Vector3.up);
        Ray rayRight = new Ray(new Vector3(transform.position.x + (transform.parent.transform.localScale.x / 2 + 0.2f), transform.position.y, transform.position.z), Vector3.up);
        RaycastHit hitInfo;

        if (Physics.Raycast(ray, out hitInfo, checkDistance, layerMask) && Physics.Raycast(rayLeft, out hitInfo, checkDistance, layerMask)
            && Physics.Raycast(rayRight, out hitInfo, checkDistance, layerMask))
        {
            return false;
        }
        if (!Physics.Raycast(ray, out hitInfo, checkDistance, layerMask) && Physics.Raycast(rayRight, out hitInfo, checkDistance, layerMask))
            return true;
        if (!Physics.Raycast(ray, out hitInfo, checkDistance, layerMask) && Physics.Raycast(rayLeft, out hitInfo, checkDistance, layerMask))
            return true;
        return false;
    }
    /// <summary>
    /// Like CheckRoofTops, but it needs more than a clear centre and a side hit. From the hit
    /// object's position it also casts 2 units along the facing direction, and returns true only if
    /// that finds something. Because of the ||, the left hit is used when both side rays hit.
    /// </summary>
    public bool CheckRoofTopsForCorrect()
    {
        Ray ray = new Ray(transform.position, Vector3.up);
        Ray rayLeft = new Ray(new Vector3(transform.position.x - (transform.parent.transform.localScale.x / 2 + 0.2f), transform.position.y, transform.position.z), Vector3.up);
        Ray rayRight = new Ray(new Vector3(transform.position.x + (transform.parent.transform.localScale.x / 2 + 0.2f), transform.position.y, transform.position.z), Vector3.up);
        RaycastHit hitInfo;

        if (Physics.Raycast(ray, out hitInfo, checkDistance, layerMask))
            return false;
        else if (Physics.Raycast(rayLeft, out hitInfo, checkDistance, layerMask) || Physics.Raycast(rayRight, out hitInfo, checkDistance, layerMask))
        {
            Ray rayHit = new Ray(hitInfo.collider.gameObject.transform.position, controller.facingDirection);
            RaycastHit hit;
            if (Physics.Raycast(rayHit, out hit, 2, layerMask))
                return true;
            else
                return false;
        }
        return false;
    }

    /// <summary>
    /// Drops the wall reference when that cube has an enabled MoveThrow component.
    /// </summary>
    void VerifyWallCube()
    {
        if (wallCube == null)
            return;
        if (wallCube.GetComponent<MoveThrow>() == null)
            return;
        if (wallCube.GetComponent<MoveThrow>().enabled == true)
        {
            wallCube = null;
        }
    }

    /// <summary>
    /// Same as VerifyWallCube, for the cube underneath.
    /// </summary>
    void VerifyUnderCube()
    {
        if (undercube == null)
            return;
        if (undercube.GetComponent<MoveThrow>() == null)
            return;
        if (undercube.GetComponent<MoveThrow>().enabled == true)
        {
            undercube = null;
        }
    }

    /// <summary>
    /// Ends the grace period of CheckGround after jumpCorrection seconds.
    /// </summary>
    IEnumerator NotGrounded()
    {
        yield return new WaitForSeconds(jumpCorrection);
        waitEnded = true;
    }

    public bool CheckTrapped()
    {

        // Each wall check answers only for the side faced, so each is asked while facing that side,
        // and the facing is put back after. The ceiling check runs only if the others pass.
        Vector3 facing = controller.facingDirection;
        controller.facingDirection = Vector3.left;
        bool wallLeft = CheckWallLeft();
        controller.facingDirection = Vector3.right;
        bool wallRight = CheckWallRight();
        controller.facingDirection = facing;
        // CheckGround always runs here, so it can start the delay coroutine or play landing
        // effects. Its true result during the delay also counts. wallCube ends up holding the
        // right-hand result.
        if (CheckGround() && wallLeft && wallRight && CheckRoofTops())
        {
            return true;
        }
        else
            return false;

    }
}
