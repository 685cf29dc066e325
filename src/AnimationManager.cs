/*
 * Turns the movement state of the CustomController on the root object, plus shooting and
 * harvesting state from the root's Shoot and Harvest, into Animator parameters, sounds and rumble
 * for this sprite. Each frame, Update copies the controller's flags into local fields and then
 * calls the Play methods in a fixed order, so a later method can overwrite a parameter that an
 * earlier one set in the same frame. Several Play methods clear a flag on the controller or on
 * Shoot after firing, so their one-shot trigger and sound run once per event.
 */
using UnityEngine;
using System.Collections;

public class AnimationManager : MonoBehaviour
{
	CustomController controller;

	Shoot _shoot;
	Harvest _harvest;
	Animator _animator;

	bool isDashing;
	bool isJumping;
	bool isIdle;
	bool isRunning;

	bool isFalling;

	bool isGroundedWallLeft;
	bool isGroundedWallRight;

	bool isWallJumpingLeft;
	bool isWallJumpingRight;

	bool isGrounded;
	bool isDoubleJumping;
	bool isLanded;
    bool canLand;

    Rewired.Player _playerObject;


	void Start()
	{
		controller = transform.root.GetComponent<CustomController> ();
		_animator = gameObject.GetComponent<Animator> ();
		_shoot = transform.root.gameObject.GetComponent<Shoot>();
		_harvest = transform.root.gameObject.GetComponent<Harvest>();

		_playerObject = controller._playerObject;

		GetComponent<SpriteRenderer> ().sortingOrder = 3;

		// Viewport (0.5, 0.5) is the centre of the main camera's view, so a character that starts
		// to the right of it is turned to face left.
		Vector3 viewport = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, 0f));

		if(transform.position.x > viewport.x)
		{
			controller.facingDirection = new Vector3(-1, 0, 0);
		}
	}

    void Update()
    {
		// Mirrors the sprite by the sign of facingDirection.x at a fixed 1.1 scale, so facing (-1,
		// 0, 0) gives (-1.1, 1.1, 1.1); the scale is written only when it differs.
		if(transform.localScale != new Vector3 (1.1f * controller.facingDirection.x, 1.1f, 1.1f))
		{
			transform.localScale = new Vector3 (1.1f * controller.facingDirection.x, 1.1f, 1.1f);
		}
        
        isRunning = controller.isRunning;
		isGroundedWallLeft = controller.isGroundedWallLeft;
		isGroundedWallRight = controller.isGroundedWallRight;
		isGrounded = controller.isGrounded;
		isJumping = controller.isJumping;
		isFalling = controller.isFalling;
		isDoubleJumping = controller.isDoubleJumping;
		isLanded = controller.landed;
        canLand = controller.canLand;
		isDashing = controller.isDashing;
		isWallJumpingLeft = controller.isWallJumpingLeft;
		isWallJumpingRight = controller.isWallJumpingRight;

		PlayWalk ();

		PlayJump ();
		PlayDoubleJump ();

		PlayWallSlide();
		PlayWallJump();
		
		PlayDash ();
		PlayIdle ();

		PlayFall();
		PlayLand ();

		PlayShoot ();

		PlayHurt ();
    }

	/// <summary>
	/// Runs only when no movement, air or wall flag is set. Up is tested before down, and any
	/// horizontal facing ends in the plain Idle trigger; if no direction matches, only moving is
	/// cleared.
	/// </summary>
	void PlayIdle()
	{
		if(isDashing || isJumping || isIdle || isRunning  || isFalling || isGroundedWallLeft || isGroundedWallRight)
		{
			return;
		}

		_animator.SetBool ("moving", false);
		
		if(controller.rawDirection == Vector3.up || controller.facingDirection == Vector3.up)
		{
			_animator.SetTrigger("IdleUp");
		}
		else if(controller.rawDirection == Vector3.down || controller.facingDirection == Vector3.down)
		{
			_animator.SetTrigger ("IdleDown");
		}
		else if (controller.rawDirection == Vector3.left || controller.facingDirection == Vector3.left || controller.facingDirection == Vector3.right)
		{
			_animator.SetTrigger ("Idle");
		}
	} 
  
    void PlayWalk()
    {
		if(isGroundedWallLeft||isGroundedWallRight|| isDashing)
		{
			return;
		}
		if(isJumping || isFalling)
		{
			return;
		}

        // Only ever sets moving to true; PlayIdle sets it back to false.
        if (isRunning)
        {
            _animator.SetBool("moving", true);
        }
    }

	void PlayWallSlide()
	{
		// While isWallJump is false, wallSliding keeps whatever value it last had.
		if(!controller.isWallJump)
		{
			return;
		}

		if(isGroundedWallLeft || isGroundedWallRight)
		{
            _animator.SetBool("wallSliding", true);
		}
		if(!isGroundedWallLeft && !isGroundedWallRight)
		{
            _animator.SetBool("wallSliding", false);
		}
	}
    
   

	void PlayDash()
	{
		if (isDashing) 
		{
			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.DashSound);

			// The scale is left unmirrored because the sprite is rotated to point along
			// rawDirection instead; this overrides the scale set at the top of Update for this
			// frame.
			transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			// The dash pose holds while harvesting continues; once harvesting stops, the end
			// trigger fires and the rotation returns to default.
			if(!_harvest.stillHarvesting)
			{
				_animator.SetTrigger ("DashEnd");
				_animator.SetBool ("Dashing", false);
				
				ResetRotation();
			}
			else
			{
				_animator.SetBool ("Dashing", true);
				
				transform.right = controller.rawDirection;
			}
			
		}

	}
	
	public void ResetRotation()
    {
		// Points the local x axis at world right, which undoes the rotation set while dashing.
		transform.right = new Vector3(1, 0, 0);
	}
    

    void PlayJump()
    {
		if(isGroundedWallLeft || isGroundedWallRight || isGrounded)
		{
			return;
		}

        // The sound and the bool are set on every frame that isJumping holds while in the air.
        if (isJumping)
        {
			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.JumpSound);
            _animator.SetBool("jumping", true);
        }
        
    }

    void  PlayDoubleJump()
    {
		if(isGroundedWallLeft || isGroundedWallRight)
		{
			return;
		}

        if ( isJumping && isDoubleJumping )
        {
			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.DoubleJumpSound);

            _animator.SetTrigger("makeDoubleJump");

            // Clearing the controller's flag makes the trigger and sound fire once, while the
            // local copy stays true for the rest of this frame.
            controller.isDoubleJumping = false;
        }
		
    }

	void PlayWallJump()
	{
		// Nothing guards this, so the trigger is set on every frame that either flag holds.
		if(isWallJumpingLeft  || isWallJumpingRight)
        {
	        _animator.SetTrigger ("makeWallJump");
        }
	}

    void PlayFall()
    {
		if(isGroundedWallLeft || isGroundedWallRight)
		{
			return;
		}

        if (isFalling)
        {
			// While still rising, the jump pose stays; once vertical velocity turns negative, the
			// fall pose takes over.
			if(controller.rigidbody.velocity.y >= 0)
			{
				_animator.SetBool("jumping", true);
			}
			else
			{				
				_animator.SetBool("jumping", false);
		        _animator.SetBool("jumping_fall", true);
			}
        }
    }

    void PlayLand()
    {
        if (isLanded && canLand)
        {
            _animator.SetBool("jumping", false);
            _animator.SetBool("jumping_fall", false);
            _animator.SetTrigger("makeLand");
            // Cleared so the landing fires only once, until the controller sets canLand again.
            controller.canLand = false;
			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.LandSound);

            if(controller.canLandRumble)
            {
                controller.canLandRumble = false;
            }
        }
    }

	void PlayShoot()
	{
		if(!_shoot.isShooting)
		{
			return;
		}

		if(_shoot.isSloMo)
		{
			if(controller.rawDirection == Vector3.up)
			{
				_animator.SetTrigger("TriggerShootUpSlo");
			}

			else if(controller.rawDirection == Vector3.down)
			{
				_animator.SetTrigger ("TriggerShootDownSlo");
			}

			else if(controller.rawDirection == Vector3.left ||  controller.rawDirection == Vector3.right || controller.rawDirection == Vector3.zero)
			{
				_animator.SetTrigger("TriggerShootSlo");
			}
			
			// In slow motion the shot's animation stays open until aiming ends; the coroutine then
			// ends it. The flag is cleared at once so the trigger and coroutine start once a shot.
			StartCoroutine("ShootDirectionChange");
			_shoot.isShooting = false;
		}
		else
		{
			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.ShootSound);

			// A zero rawDirection counts as horizontal; any other direction sets no trigger, but
			// the shot flag is still cleared below.
			if(controller.rawDirection == Vector3.up)
			{
			
				_animator.SetTrigger("makeShootUp");
			}

			else if(controller.rawDirection == Vector3.down)
			{	
				_animator.SetTrigger ("makeShootDown");
			}

			else if(controller.rawDirection == Vector3.left ||  controller.rawDirection == Vector3.right || controller.rawDirection == Vector3.zero)
			{			
				_animator.SetTrigger("makeShootHorizontal");
			}
			
			_shoot.isShooting = false;
		}
	}

	IEnumerator ShootDirectionChange()
	{
		// Yields one frame at a time, and each slow-motion shot starts its own copy of this loop.
		while(_shoot.isAiming)
		{
			yield return null;
		}

		_animator.SetTrigger("TriggerSloEnd");

		_shoot.isShooting = false;
	}

	void PlayHurt()
	{
		// The trigger and the vibration are requested on every frame that isHurt holds.
		if (controller.isHurt) {
            _animator.SetTrigger("makeHurt");
            Singleton<RumbleManager>.Instance.StartVibrate(_playerObject, 0.3f, 0.5f, false);
        }
	}


    public void Footstep()
    {
        // SendMessage calls every method named Footstep on the parent's components, and then the
        // footstep sound plays.
        transform.parent.SendMessage("Footstep");
        Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.FootSteps, true);
	}
}
