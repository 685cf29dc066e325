/*
 * Drives one player's platformer character each frame: it reads a Rewired player's left stick and
 * jump button, writes velocity on the Rigidbody, and nudges the transform so it lines up with
 * unit-sized blocks. Update keeps a fixed order: read and dead-zone the stick, derive directions,
 * move, correct position, refresh ground and wall flags from GroundCheck, then handle jumps, wall
 * jumps, air tuning, fall state, speed clamp, landing and double jump. Tuning values are copied to
 * the *Start fields in Start and restored from them, while a wall jump zeroes acceleration and
 * friction until a timed coroutine restores them. FartAbility reads this component's player
 * object, fart button name and facingDirection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class CustomController : MonoBehaviour
{

    [Header ("Input")]
    public string fartButton = "Y";
    /// <summary>
    /// Axis names passed to GetAxisRaw in GetStickDeadZone.
    /// </summary>
    public string leftStickHorizontal = "L_XAxis";
    public string leftStickVertical = "L_YAxis";
    public string jumpButton = "A";
    public string shootButton = "X";
    public string harvestButton = "RB";
    /// <summary>
    /// GetPlayer checks these flags in order 1 to 4 and takes the first one set, so setting two
    /// flags picks the lower number, and setting none means player 1.
    /// </summary>
    public bool isPlayer1;
    public bool isPlayer2;
    public bool isPlayer3;
    public bool isPlayer4;
    /// <summary>
    /// Built in Awake from GetPlayer as an underscore plus the digit, e.g. "_3".
    /// </summary>
    internal string playerNb = "_1";
    internal int playerInt = 1;
    /// <summary>
    /// GetStickDeadZone sets this back to 0.25 every frame before using it.
    /// </summary>
    public float deadzone = 0.25F;
    public string playerName;
    internal Rigidbody rigidbody;

    [Header ("Controller")]
    public bool isDoubleJump;
    public bool isWallJump;
    /// <summary>
    /// Bound on horizontal speed in both directions, enforced by the clamps in Move.
    /// </summary>
    public float maxSpeed = 2f;
    /// <summary>
    /// Velocity added per second in Move at full tilt; SetJumpVariables scales it by airControl in
    /// the air and a wall jump sets it to zero for wallJumpTime.
    /// </summary>
    public float groundAcceleration = 0.2f;
    public float friction = 0.2f;
    /// <summary>
    /// Factor on acceleration when the stick points against the current horizontal velocity.
    /// </summary>
    public float decPercentage = 0.5f;
    /// <summary>
    /// Units per second for the small position nudges in MovementCorrection.
    /// </summary>
    public float movementCorrectionValue = 0.08f;
	/// <summary>
	/// Launch speed, not a height: JumpTreshold sets the vertical velocity to this value.
	/// </summary>
	public float maxJumpHeight = 2f;
	/// <summary>
	/// Vertical velocity a jump is cut to when the button is released while still rising at 10 or
	/// more.
	/// </summary>
	public float minJumpHeight = 1f;
	/// <summary>
	/// Horizontal and vertical components of the wall-jump launch velocity.
	/// </summary>
	public float maxWallJumpX = 2f;
	public float maxWallJumpY = 1f;
	/// <summary>
	/// Seconds until ResetController restores acceleration and friction and clears the wall-jump
	/// flag.
	/// </summary>
	public float wallJumpTime = 0.24f;
    public float doubleJumpHeight = 3f;
    public float gravityMultiplier = 1f;
    public float airControl = 1f;
    /// <summary>
    /// Lower bound of the vertical-velocity clamp; the upward bound is a fixed 25.
    /// </summary>
    public float maxFallSpeed = 20f;
    public float playerPush = 15f;
    private bool canDoubleJump = true;
    /// <summary>
    /// Snapshots taken in Start after any scaling; ResetVariables, SetJumpVariables and
    /// ResetController restore from them.
    /// </summary>
    float maxSpeedStart; 
    float groundAccelerationStart;
    float frictionStart;
    float decPercentageStart;
    float maxJumpHeightStart;
    float minJumpHeightStart;
    float maxWallJumpXStart;
    float maxWallJumpYStart;
    float gravityMultiplierStart;
    float airControlStart;
    internal bool isGrounded;
    internal bool isGroundedWallLeft;
    internal bool isGroundedWallRight;
    GroundCheck groundCheck;
    internal bool isWallJumpingLeft;
    internal bool isWallJumpingRight;
    internal bool isJumping;
    internal bool isFalling;
    internal bool isRunning;
    internal bool isDoubleJumping;
    internal bool isDashing;
    /// <summary>
    /// The initial value is neither Vector3.right nor Vector3.left, so every equality test against
    /// those fails until the stick is first tilted sideways.
    /// </summary>
    internal Vector3 facingDirection = new Vector3(1,0.8f,0.8f);
    internal Vector3 stickDirection;
    /// <summary>
    /// The stick snapped to a single axis (up, down, left or right) or to zero; see
    /// GetDirectionRaw.
    /// </summary>
    internal Vector3 rawDirection;
    Vector2 stickInput;
    /// <summary>
    /// landed and canLand let CheckForLanding fire once per touchdown; canLand starts false, so
    /// nothing plays before the first time the character leaves the ground.
    /// </summary>
    internal bool landed;
    internal bool canLand;
    internal bool isHurt;
    internal FxCharacter FxCharacterRef;
    internal bool isSloMo;
    /// <summary>
    /// Extra gap added to the snap offsets in PhysicsFix; set to 0.11 in Start when isScaled is on.
    /// </summary>
    private float adjustementScale = 0f;
    public bool isScaled;
    /// <summary>
    /// Seconds spent airborne since the last landing; the landing effect needs more than 0.3.
    /// </summary>
    float fallTimer;
    PlayerColor playerColor;
    /// <summary>
    /// When true, Update returns before reading input, so no movement, correction or state update
    /// happens.
    /// </summary>
    internal bool freezeHarvest = false;
    public bool isSkipPuffRun = false;

    /// <summary>
    /// Set in CheckForLanding when falling faster than 17 units per second; nothing in this class
    /// clears it.
    /// </summary>
    internal bool canLandRumble = false;

    private void Awake()
    {
        FxCharacterRef = GetComponent<FxCharacter>();
        // int.Parse below cannot fail because GetPlayer only returns the digits 1 to 4.
        playerNb = "_" + GetPlayer();
        playerInt = int.Parse(GetPlayer());
        groundCheck = GetComponentInChildren<GroundCheck>();
        // Runs before any stick input is read, so rawDirection starts as zero.
        GetDirectionRaw();
        // Sets the global physics step to 0.02 s (50 steps per second) for every object, not just
        // this one.
        Time.fixedDeltaTime = 0.02F;
        // Rewired players are indexed from zero, so player 1 maps to index 0.
        _playerObject = ReInput.players.GetPlayer(playerInt-1);
        // Snaps the spawn position to whole units on x and y so block-aligned raycasts and snaps
        // start from a grid position.
        transform.position = new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), transform.position.z);
    }

	void Start()
    {
        // Scaling runs before the snapshot below, so the restored values are the scaled ones.
        if(isScaled)
        {
            GetScaledValues();
            adjustementScale = 0.11f;
        }
		maxSpeedStart = maxSpeed;
		groundAccelerationStart = groundAcceleration;
		frictionStart = friction;
		decPercentageStart = decPercentage;
		maxJumpHeightStart = maxJumpHeight;
		minJumpHeightStart = minJumpHeight;
		maxWallJumpXStart = maxWallJumpX;
		maxWallJumpYStart = maxWallJumpY;
		gravityMultiplierStart = gravityMultiplier;
		airControlStart = airControl;
        playerColor = GetComponent<PlayerColor>();
        rigidbody = gameObject.GetComponent<Rigidbody>();
	}

    /// <summary>
    /// Assigned in Awake, which runs before every Start, so FartAbility can copy it in its own
    /// Start.
    /// </summary>
    internal Player _playerObject;

    void Update()
    {
        if (freezeHarvest)
		{
			return;
		}

		// The stick has to be read first, because every later step uses stickInput.
		GetStickDeadZone();
		GetDirectionRaw();

        //MOVE
        if (!isWallJumpingLeft && !isWallJumpingRight)
        {
            // Skipped during a wall jump: with acceleration zeroed, Move would clamp a launch
            // moving against the stick down to zero speed, and PhysicsFix could snap the character
            // back to the wall.
            PhysicsFix();
            Move();
        }

        if (!isSloMo)
            MovementCorrection();

        //CHECK GROUNDED
        CheckGroundedWallLeft();
        CheckGroundedWallRight();
        CheckGrounded();

        //JUMP
        JumpTreshold();

        //WALL JUMP
        if (!isGrounded && isWallJump)
            WallJump();

        // Runs after the jump handlers so that a jump started this frame already counts as
        // airborne tuning.
        SetJumpVariables();

        //AIR CHECKS
        CheckFallingState();

        //NORMAL AND DOUBLE JUMP
        ClampGravity();
        CheckForLanding();

        if (isDoubleJump)
            DoubleJump();
    }

    /// <summary>
    /// Changes horizontal velocity toward the stick, or toward zero with friction when the stick is
    /// centred; it always rewrites z velocity to 0.
    /// </summary>
    void Move()
    {
        if (stickInput.x > 0)
        {
            isRunning = true;
            if (rigidbody.velocity.x < 0)
            {
                // Reversing: the clamp's lower bound of 0 means any leftward speed drops straight
                // to 0 in this frame, because the small step cannot outweigh it.
                rigidbody.velocity = new Vector3 (Mathf.Clamp(rigidbody.velocity.x + groundAcceleration * decPercentage * Time.deltaTime, 0, maxSpeed), rigidbody.velocity.y, 0);
            }
            else if(stickInput.x < 0.6f)
            {
                // Partial tilt scales the step: a stick at 0.3 adds 30% of the full-tilt step,
                // while 0.6 or more adds the full step.
                rigidbody.velocity = new Vector3 (Mathf.Clamp(rigidbody.velocity.x + stickInput.x * groundAcceleration * Time.deltaTime, 0, maxSpeed), rigidbody.velocity.y, 0);
            }
            else
            {
                rigidbody.velocity = new Vector3 (Mathf.Clamp(rigidbody.velocity.x + groundAcceleration * Time.deltaTime, 0, maxSpeed), rigidbody.velocity.y, 0);
            }
        }
        else if (stickInput.x < 0)
        {
            isRunning = true;
            if (rigidbody.velocity.x > 0)
            {
                // Mirror of the right-hand reversal: the upper bound of 0 drops rightward speed to
                // 0 at once.
                rigidbody.velocity = new Vector3 (Mathf.Clamp(rigidbody.velocity.x + groundAcceleration * decPercentage * Time.deltaTime, -maxSpeed, 0), rigidbody.velocity.y, 0);
            }
            else if (stickInput.x > -0.6f)
            {
                rigidbody.velocity = new Vector3 (Mathf.Clamp(rigidbody.velocity.x + stickInput.x * groundAcceleration * Time.deltaTime, -maxSpeed,0), rigidbody.velocity.y, 0);
            }
            else
            {
                rigidbody.velocity = new Vector3 (Mathf.Clamp(rigidbody.velocity.x - groundAcceleration * Time.deltaTime, -maxSpeed, 0), rigidbody.velocity.y, 0);
            }
        }
        else if (stickInput.x == 0)
        {
            isRunning = false;
            if (rigidbody.velocity.x == 0)
                return;

            if (rigidbody.velocity.x > 0)
            {
                // The clamp stops at zero, so friction never overshoots: with speed 0.001 and a
                // step of 0.003, the result is 0 and not -0.002.
                rigidbody.velocity = new Vector3 (Mathf.Clamp(rigidbody.velocity.x - friction * Time.deltaTime, 0, maxSpeed), rigidbody.velocity.y, 0);
            }
            else if (rigidbody.velocity.x < 0)
            {
                rigidbody.velocity = new Vector3 (Mathf.Clamp(rigidbody.velocity.x + friction * Time.deltaTime, -maxSpeed, 0), rigidbody.velocity.y, 0);
            }
        }
    }

    /// <summary>
    /// Handles the ground jump and its variable height; it does nothing while touching a wall or
    /// wall-jumping, so WallJump owns the button then.
    /// </summary>
    void JumpTreshold()
    {
        if (isGroundedWallLeft || isGroundedWallRight || isWallJumpingLeft || isWallJumpingRight)
            return;

        // isJumping is cleared only here, on the ground, so it stays true for the whole arc,
        // including the descent.
        if (isGrounded)
            isJumping = false;

        if (_playerObject.GetButtonDown(jumpButton))
        {
            if (!isGrounded)
                return;

            if (!isJumping)
            {
                // Zeroing first means the jump always leaves with exactly maxJumpHeight upward,
                // whatever the vertical speed was; z is zeroed too.
                rigidbody.velocity = new Vector3 (rigidbody.velocity.x, 0, 0);
                rigidbody.velocity = new Vector3 (rigidbody.velocity.x, rigidbody.velocity.y + maxJumpHeight, rigidbody.velocity.z);
                Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.JumpSound, false);

                Vector3 jumpPos = new Vector3 (transform.position.x, transform.position.y + 0.2f, 0);

                if (facingDirection == Vector3.right)
                {
                    FxCharacterRef.PlayFx("Jump", new Vector3 (0, 0.35f, 0), new Vector3 (270,0,0), Color.magenta, false);
                }
                else
                {
                    FxCharacterRef.PlayFx("Jump", new Vector3 (0, 0.35f, 0), new Vector3 (270,0,0), Color.magenta, false);
                }
                isJumping = true;
                // Blocks the stick-driven corrections in MovementCorrection for 0.1 s after
                // take-off.
                StartCoroutine("CorrectTimer");
            }

        }

        if (_playerObject.GetButtonUp(jumpButton))
        {
            // Only a jump still rising at 10 or more is cut; slower rises keep their speed. For
            // example, releasing at 14 with minJumpHeight 1 leaves 1.
            if (rigidbody.velocity.y < 10)
                return;

            rigidbody.velocity = new Vector3 (rigidbody.velocity.x, minJumpHeight, rigidbody.velocity.z);
        }
    }

    /// <summary>
    /// Called only while airborne with isWallJump on. It plays the wall-ride effect on every frame
    /// of contact, and on a jump press it launches the character away from the wall.
    /// </summary>
    public void WallJump()
    {
        if (isGroundedWallLeft)
        {
			Vector3 startPosWall = new Vector3 (transform.position.x -0.5f, transform.position.y, transform.position.z);
            FxCharacterRef.PlayFx("WallRide", new Vector3 (-0.5f, 0, 0), new Vector3 (270,0,0), groundCheck.wallColor, false);
			if (_playerObject.GetButtonDown(jumpButton))
			{
				Vector3 jumpPos = new Vector3 (transform.position.x +0.4f, transform.position.y, 0);
				FxCharacterRef.PlayFx("WallJump", new Vector3 (0.4f, 0, 0), new Vector3 (270,0,0), Color.magenta, false);
				isWallJumpingLeft = true;
				// Zeroing acceleration and friction stops any later Move or air tuning from
				// reducing the launch until ResetController restores them.
				groundAcceleration = 0;
				friction = 0;
                rigidbody.velocity = Vector3.zero;
                // Velocity was just zeroed, so the launch is exactly (maxWallJumpX, maxWallJumpY,
                // 0).
                rigidbody.velocity = new Vector3 (rigidbody.velocity.x + maxWallJumpX, rigidbody.velocity.y + maxWallJumpY, rigidbody.velocity.z);               
				
                Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.JumpSound, false);
				 
				StartCoroutine(ResetController(wallJumpTime, "left"));
				facingDirection = Vector3.right;
				// Returning here keeps the right-wall branch from also firing in the same frame.
				return;
			}
        }
        if (isGroundedWallRight)
        {
			Vector3 startPosWall = new Vector3 (transform.position.x +0.5f, transform.position.y, transform.position.z);
            FxCharacterRef.PlayFx("WallRide", new Vector3 (0.5f, 0, 0), new Vector3 (270,0,180), groundCheck.wallColor, false);
			if (_playerObject.GetButtonDown(jumpButton))
			{
				Vector3 jumpPos = new Vector3 (transform.position.x -0.4f, transform.position.y, 0);
				FxCharacterRef.PlayFx("WallJump_Right", new Vector3 (-0.4f, 0, 0), new Vector3 (0,0,0), Color.magenta, false);
				isWallJumpingRight = true;
				groundAcceleration = 0;
				friction = 0;
				rigidbody.velocity = Vector3.zero;
				// Mirror of the left jump: the result is (-maxWallJumpX, maxWallJumpY, 0).
				rigidbody.velocity = new Vector3 (rigidbody.velocity.x - maxWallJumpX, rigidbody.velocity.y + maxWallJumpY, rigidbody.velocity.z);
                Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.JumpSound, false);
				StartCoroutine(ResetController(wallJumpTime, "right"));
				facingDirection = Vector3.left;
			}
        }
    }

    /// <summary>
    /// Grants one extra jump per airtime. Touching the ground, or a wall when wall jumps are on,
    /// refills it and returns, so a ground or wall jump press in that frame never also counts as a
    /// double jump.
    /// </summary>
    void DoubleJump()
    {
        if (isWallJump)
        {
            if (isGrounded || isGroundedWallLeft || isGroundedWallRight)
            {
                canDoubleJump = true;
                return;
            }
        }
        else
        {
            if (isGrounded)
            {
                canDoubleJump = true;
                return;
            }
        }

        if (!canDoubleJump)
            return;

        if (_playerObject.GetButtonDown(jumpButton))
        {
            isDoubleJumping = true;
            Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.JumpSound, false);
            Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.DoubleJumpSound, false);
            
            Vector3 jumpPos = new Vector3 (transform.position.x, transform.position.y, 0);
            if (facingDirection == Vector3.right)
            {
                FxCharacterRef.PlayFx("DoubleJump", new Vector3 (0,0,0), new Vector3 (270,0,0), Color.magenta, false);
            }
            else
            {
                FxCharacterRef.PlayFx("DoubleJump", new Vector3 (0,0,0), new Vector3 (270,0,0), Color.magenta, false);
            }
            rigidbody.velocity = new Vector3 (rigidbody.velocity.x, 0, 0);
            // Sets the vertical speed to doubleJumpHeight outright instead of adding to it, so a
            // fall is cancelled too.
            rigidbody.velocity = new Vector3 (rigidbody.velocity.x, doubleJumpHeight, 0);
            canDoubleJump = false;
        }
    }

    void MovementCorrection()
    {
        Debug.DrawRay(transform.position, Vector3.down * 0.2f, Color.blue);
        Debug.DrawRay(new Vector3(Mathf.RoundToInt(transform.position.x), transform.position.y, 0) + Vector3.down, facingDirection * 2, Color.blue);
        // Downward correction applies only when grounded, with the stick pushed down past 0.3, and
        // not within 0.1 s of a jump.
        if(isGrounded && stickInput.y < -0.3f && canCorrect )
        {
            //FIX 1 -> CORRECT POSITION TO AVOID GETTING STUCK UNDER CENTER
            bool isBlockedBelow = Physics.Raycast(new Ray(transform.position, Vector3.down), transform.localScale.y + 0.2f);

            //FIX 2 -> CORRECT POSITION TO AVOID GETTING STUCK BELOW
            if(!isBlockedBelow && Physics.Raycast(new Ray(new Vector3(Mathf.RoundToInt(transform.position.x), transform.position.y, 0) + Vector3.down, facingDirection),2f))
            {
                // If nothing lies directly below within localScale.y + 0.2, but a ray from one
                // unit below the rounded x hits along facingDirection within 2, the character
                // sinks by movementCorrectionValue per second; when nearly still (|vx| ≤ 1) x is
                // also snapped to a whole unit.
                if(!isGroundedWallRight && !isGroundedWallLeft)
                {
                    //IF MOVING JUST CAP IT
                    if (rigidbody.velocity.x <= 1 && rigidbody.velocity.x >= -1)
                    {
                    transform.position = new Vector3 (Mathf.RoundToInt(transform.position.x), transform.position.y - movementCorrectionValue * Time.deltaTime, 0);
                    }
                    else
                    {
                    transform.position = new Vector3 (transform.position.x, transform.position.y - movementCorrectionValue * Time.deltaTime, 0);
                    }
                }
            }
        }
        //SIDE WALL CORRECTION
        if (isGroundedWallRight && stickInput.x > 0)
        {
            if(!Physics.Raycast(new Ray(transform.position, Vector3.right), transform.localScale.x + 0.2f))
            {
               transform.position = new Vector3(transform.position.x + movementCorrectionValue * Time.deltaTime, Mathf.RoundToInt(transform.position.y), 0);
               if(isJumping && !isFalling)
               {
                    rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z);
               }
            }
        }
        if (isGroundedWallLeft && stickInput.x < 0)
        {
            if(!Physics.Raycast(new Ray(transform.position, Vector3.left), transform.localScale.x + 0.2f))
            {
               transform.position = new Vector3(transform.position.x - movementCorrectionValue * Time.deltaTime, Mathf.RoundToInt(transform.position.y), 0);
               if(isJumping && !isFalling)
               {
                    rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z);
               }
            }
        }

        // Move is skipped during a wall jump, so this nudge is the only horizontal steering back
        // toward the wall; it scales with stick tilt.
        if (isWallJump)
        {
            if (isWallJumpingLeft)
            {
                if(stickInput.x < 0)
                {
                    transform.position = new Vector3(transform.position.x + (movementCorrectionValue * stickInput.x * Time.deltaTime), transform.position.y, 0);
                }
            }
            else if (isWallJumpingRight)
            {
                if(stickInput.x > 0)
                {
                    transform.position = new Vector3(transform.position.x + (movementCorrectionValue * stickInput.x * Time.deltaTime), transform.position.y, 0);
                }
            }
        }
        // Lifts the character 0.2 and snaps x when CheckRoofTops is true on a jump press.
        if ((groundCheck.CheckRoofTops() && _playerObject.GetButtonDown(jumpButton)))
        {
            transform.position = new Vector3 (Mathf.RoundToInt(transform.position.x), transform.position.y + 0.2f, 0);
        }
        // Upward correction: stick up past 0.3, airborne or holding jump, and rising or level. It
        // snaps x and lifts 0.2; touching a wall returns from the whole method, which is safe
        // because this is the last block.
        if(stickInput.y > 0.3f && canCorrect)
        {
            if(isFalling || isJumping || _playerObject.GetButton(jumpButton))
            {
                if(groundCheck.CheckRoofTopsForCorrect())
                {
                    if(isGroundedWallRight || isGroundedWallLeft)
                    {
                        return;
                    }
                    else
                    {
                        if (rigidbody.velocity.y >= 0)
                        {
                        transform.position = new Vector3 (Mathf.RoundToInt(transform.position.x), transform.position.y + 0.2f, 0);
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Snaps the character flush against the block GroundCheck found. For example, an unscaled
    /// character with scale 1 on a block at y 3 ends at 3 + 0.5 + 0.5 = 4. Layer 9 blocks are left
    /// alone. The stored block is cleared after a snap, so it is not applied again until it is set
    /// again. A return in the ground branch also skips both wall checks.
    /// </summary>
    void PhysicsFix()
    {
        if (groundCheck.CheckGround())
        {
            if (groundCheck.undercube == null)
                return;
                
            if (groundCheck.undercube.layer == 9)
                return;

                if(isGroundedWallLeft || isGroundedWallRight)
                {
                    return;
                }
            transform.position = new Vector3 (transform.position.x, groundCheck.undercube.transform.position.y + (0.5f + transform.localScale.x / 2 + adjustementScale), 0);
            groundCheck.undercube = null;
        }
        if (groundCheck.CheckWallLeft())
        {
            if (groundCheck.wallCube == null)
                return;
                
            if (groundCheck.wallCube.layer == 9)
                return;
                
            // The left and right wall branches share wallCube and differ only in the sign of the
            // offset.
            transform.position = new Vector3 (groundCheck.wallCube.transform.position.x + (0.5f + transform.localScale.x/2 + adjustementScale), transform.position.y, 0);
            groundCheck.wallCube = null;
        }
        if (groundCheck.CheckWallRight())
        {
            if (groundCheck.wallCube == null)
                return;
                        
            if (groundCheck.wallCube.layer == 9)
                return;
                
            transform.position = new Vector3 (groundCheck.wallCube.transform.position.x - (0.5f + transform.localScale.x/2 + adjustementScale), transform.position.y, 0);
            groundCheck.wallCube = null;
        }        
    }

    void CheckGrounded()
    {
        isGrounded = groundCheck.CheckGround();
    }

    void CheckGroundedWallLeft()
    {
        // Wall contact is forced false while grounded, so standing next to a wall never counts as
        // wall contact.
        if(isGrounded)
            isGroundedWallLeft = false;
        else
            isGroundedWallLeft = groundCheck.CheckWallLeft();

    }

    void CheckGroundedWallRight()
    {
        if(isGrounded)
            isGroundedWallRight = false;
        else
            isGroundedWallRight = groundCheck.CheckWallRight();
    }

    void CheckFallingState()
    {
        // A jump's descent is not counted as falling, because isJumping stays true until landing;
        // after a wall jump ends, the character falls until it touches something.
        if (!isGrounded && !isGroundedWallLeft && !isGroundedWallRight && !isJumping && !isWallJumpingLeft && !isWallJumpingRight)
        {
            isFalling = true;
        }
        else
        {
            isFalling = false;
        }
    }

    void ClampGravity()
    {
        // Also rewrites z velocity to 0.
        rigidbody.velocity = new Vector3 (rigidbody.velocity.x, Mathf.Clamp(rigidbody.velocity.y, -maxFallSpeed, 25), 0);
        if (rigidbody.velocity.y > 25)
            rigidbody.velocity = new Vector3 (rigidbody.velocity.x, 25, 0);
    }

    void CheckForLanding()
    {
        if (!isGrounded)
        {
            // Each airborne frame adds to the timer and arms the landing, so the next grounded
            // frame fires the block below once.
            fallTimer += Time.deltaTime;
            landed = false;
            canLand = true;

            if (rigidbody.velocity.y < -17f)
            {
                canLandRumble = true;
            }
        }

        if (isGrounded && !landed && canLand)
        {
            // The sound plays on every landing; the effect needs more than 0.3 s of airtime, so
            // short hops land quietly.
            Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.LandSound, true);
            {
                Vector3 landPos = new Vector3 (transform.position.x, transform.position.y + 0.7f, -0.5f);
                    if(FxCharacterRef != null && fallTimer > 0.3f)
                    FxCharacterRef.PlayFx("Land", new Vector3 (0,0.85f,-0.5f), new Vector3 (270,0,0), Color.magenta, false);
            }
            landed = true;
            fallTimer = 0;
        }
    }

    public void Footstep()
    {
        if(isSkipPuffRun)
        {
            return;
        }
        // Any facing other than exactly right, including the initial value, takes the Step_Right
        // branch.
        if (facingDirection == Vector3.right)
        {
            Vector3 footstepPos = new Vector3 (transform.position.x + 0.3f, transform.position.y - 0.2f, 0);
            FxCharacterRef.PlayFx("Step", new Vector3 (0, -0.5f, -0.2f), new Vector3 (270,0,0), Color.magenta, false);
        }
        else
        {
            Vector3 footstepPos = new Vector3 (transform.position.x -0.3f, transform.position.y - 0.2f, 0);
            FxCharacterRef.PlayFx("Step_Right", new Vector3 (0, -0.5f, -0.2f), new Vector3 (270,0,0), Color.magenta, false);            
        }
    }

    bool canCorrect = true;
    /// <summary>
    /// Started by its string name in JumpTreshold, so renaming this method breaks that call.
    /// </summary>
    IEnumerator CorrectTimer()
    {
        canCorrect = false;
        yield return new WaitForSeconds(0.1f);
        canCorrect = true;
    }

    /// <summary>
    /// Restores the Start snapshots, not the air-scaled values; SetJumpVariables reapplies
    /// airControl on the next frame if the character is jumping or falling. Only "left" or "right"
    /// clears a wall-jump flag.
    /// </summary>
    public IEnumerator ResetController(float time, string side)
    {
        yield return new WaitForSeconds(time);
        groundAcceleration = groundAccelerationStart;
        friction = frictionStart;
        if (side == "left")
            isWallJumpingLeft = false;
        if (side == "right")
            isWallJumpingRight = false;
    }

    private string GetPlayer()
	{
        if(isPlayer1)
        return "1";
        if(isPlayer2)
        return "2";
        if(isPlayer3)
        return "3";
        if(isPlayer4)
        return "4";

        return "1";
    }

    void ResetVariables()
    {
        // Needs a Shoot component on the same object; while it is in slow motion, the tuning
        // values keep their current values.
        if (gameObject.GetComponent<Shoot>().isDoingSloMo)
            return;

		// maxFallSpeed and doubleJumpHeight have no snapshot and are not restored here.
		maxSpeed = maxSpeedStart;
		groundAcceleration = groundAccelerationStart;
		friction = frictionStart;
		decPercentage = decPercentageStart;
		maxJumpHeight = maxJumpHeightStart;
		minJumpHeight = minJumpHeightStart;
		maxWallJumpX = maxWallJumpXStart;
		maxWallJumpY = maxWallJumpYStart;
		gravityMultiplier = gravityMultiplierStart;
		airControl = airControlStart;
    }

    void GetScaledValues()
    {
        // Speeds and wall-jump components scale with localScale.x, while jump heights do not. For
        // example, scale 0.5 turns maxSpeed 2 into 1.
        maxSpeed = maxSpeed * transform.localScale.x;
        groundAcceleration = groundAcceleration * transform.localScale.x;
        friction = friction;
        decPercentage = decPercentage;
        maxFallSpeed = maxFallSpeed * transform.localScale.x;
        maxJumpHeight = maxJumpHeight;
        minJumpHeight = minJumpHeight;
        maxWallJumpX = maxWallJumpX * transform.localScale.x;
        maxWallJumpY = maxWallJumpY * transform.localScale.x;
        gravityMultiplier = gravityMultiplier;
        airControl = airControl;
    }

    void SetJumpVariables()
    {

        // In the air, acceleration and friction become the snapshot times airControl; for example,
        // 0.2 × 0.5 gives 0.1. During a wall jump neither flag is set and the ground check fails,
        // so the zeroed values are left in place.
        if (isJumping || isFalling)
        {
            groundAcceleration = groundAccelerationStart * airControl;
            friction = frictionStart * airControl;
            decPercentage = decPercentageStart;
            maxJumpHeight = maxJumpHeightStart;
            minJumpHeight = minJumpHeightStart;
            maxWallJumpX = maxWallJumpXStart;
            maxWallJumpY = maxWallJumpYStart;
            gravityMultiplier = gravityMultiplierStart;
        }
        else
        {
            if (groundCheck.CheckGround())
            {
                ResetVariables();
            }
        }
    }

    //Get sticks direction
    void GetDirectionRaw()
    {
        
    	// The stick is cut into four sectors by the diagonals: (0.5, 0.7) gives up, (0.5, 0.3)
    	// gives right, and an exact diagonal like (0.5, 0.5) gives the horizontal side.
    	stickDirection = new Vector3 (stickInput.x, stickInput.y, 0);
    	if (stickDirection.x > 0)
    	{
            // Starts a new delayed facing change on every frame the stick has an x component; a
            // centred or purely vertical stick keeps the current facing.
            StartCoroutine("ChangeFacingDirection", Vector3.right);           

    		if (stickDirection.y > stickDirection.x)
    			rawDirection = new Vector3 (0, 1, 0);
    		else if (stickDirection.y < -stickDirection.x)
    			rawDirection = new Vector3 (0, -1, 0);
    		else
    			rawDirection = new Vector3 (1, 0, 0);

    	}
    	else if (stickDirection.x < 0)
    	{
            StartCoroutine("ChangeFacingDirection", Vector3.left);

    		if (stickDirection.y > -stickDirection.x)
    			rawDirection = new Vector3 (0, 1, 0);
    		else if (stickDirection.y < stickDirection.x)
    			rawDirection = new Vector3 (0, -1, 0);
    		else 
    			rawDirection = new Vector3 (-1, 0, 0);
    	}
    	else if (stickDirection.x == 0)
    	{
    		if (stickDirection.y > 0)
    			rawDirection = new Vector3 (0, 1, 0);
    		else if (stickDirection.y < 0)
    			rawDirection = new Vector3 (0, -1, 0);
    		else if (stickDirection.y == 0)
    			rawDirection = Vector3.zero;
    	}


    }

    /// <summary>
    /// The parameter hides the rawDirection field; facing takes the argument 0.05 s after the call.
    /// </summary>
    IEnumerator ChangeFacingDirection(Vector3 rawDirection)
    {
        yield return new WaitForSeconds(0.05f);
        facingDirection = rawDirection;
    }

    /// <summary>
    /// FartAbility starts this on this component and then disables it. Coroutines keep running on a
    /// disabled MonoBehaviour, so this turns the controller back on, along with Harvest, Shoot and
    /// gravity.
    /// </summary>
    public IEnumerator ReactivateController(float time)
    {
        yield return new WaitForSeconds(time);
        this.GetComponent<CustomController>().enabled = true;
        this.GetComponent<Harvest>().enabled = true;
        this.GetComponent<Shoot>().enabled = true;
        this.GetComponent<Rigidbody>().useGravity = true;
    }

    /// <summary>
    /// Per-axis dead zone: each axis under 0.25 in magnitude becomes 0, and the other axis keeps
    /// its raw value without rescaling. For example, (0.2, 0.9) becomes (0, 0.9).
    /// </summary>
    void GetStickDeadZone()
    {
        deadzone = 0.25F;

        stickInput = new Vector2(_playerObject.GetAxisRaw(leftStickHorizontal), _playerObject.GetAxisRaw(leftStickVertical));

        if(Mathf.Abs(stickInput.x) < deadzone)
        {
            stickInput.x = 0;
        }
        if(Mathf.Abs(stickInput.y) < deadzone)
        {
            stickInput.y = 0;
        }
    }
}
