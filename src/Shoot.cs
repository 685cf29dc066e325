/*
 * Fires the first cube in the player's inventory when the harvest button is pressed and
 * Harvest.canShoot is set. Update caches the next cube, remembers the last stick direction and
 * starts ShootInventory. A triggerInUse latch makes one press fire only once, until the button is
 * released. ShootInventory can first run a slow-motion aiming phase that lasts until release or
 * sloMoTime. It then puts the cube on the player's rounded grid cell, configures its MoveThrow,
 * CubeState and LastBlockAddedProprieties, plays effects and sound, and drops the cube from the
 * inventory. Player gravity is restored by Unfreeze 0.2 s after the throw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Shoot : MonoBehaviour 
{
	internal GameObject objectToThrow;

	internal List<GameObject> inventory = new List<GameObject>();
	public int inventorySlotsMax = 4;
	
	GroundCheck groundcheck;
	CustomController controller;
	CollectPU collectPu;
	public float throwSpeed = 10;
	string shootButton;
	string playerNb;
	public LayerMask layerMask;
	internal bool gotBullet;
	/// <summary>
	/// Fallback throw direction when the stick is neutral; starts as right in Start.
	/// </summary>
	internal Vector3 previousDir = Vector3.zero;
	string harvestButton;
	Harvest harvest;
	internal bool triggerInUse;
	internal bool isShooting;
	internal Vector3 posToShootBlock;
	TargetAiming targetAimingRef;
	FxCharacter FxCharacterRef;
	
	Rewired.Player _playerObject;

	public bool isSloMo;

	public float sloMoTime = 1f;
	public float sloMoSpeedX = 2;
	public float sloMoSpeedY = 0.1f;


	public GameObject sloMoLine;


	internal bool isAiming;
	internal bool isDoingSloMo;

	TargetAiming targetAiming;

	void Start()
	{
		targetAiming = GetComponent<TargetAiming>();
		FxCharacterRef = GetComponent<FxCharacter>();
		collectPu = GetComponent<CollectPU>();
		targetAimingRef = GetComponent<TargetAiming>();
		controller = GetComponent<CustomController>();
		shootButton = controller.shootButton;
		playerNb = controller.playerNb;
		harvestButton = controller.harvestButton;
		
		harvest = GetComponent<Harvest>();
		
		groundcheck = controller.gameObject.GetComponentInChildren<GroundCheck>();
		
		previousDir = Vector3.right;
		
		_playerObject = controller._playerObject;
	}

	void Update()
	{
		// Runs every frame so objectToThrow already points at inventory[0] before a press starts
		// ShootInventory.
		GetObjectToThrow();
		
		// 1st shoot button
		if(_playerObject.GetButtonUp(harvestButton))
		{
			triggerInUse = false;
		}
		
		if(controller.stickDirection != Vector3.zero)
		{
			// Updated only while the stick is off-center, so the last real aim survives after the
			// stick returns to neutral.
			previousDir = controller.rawDirection;
		}

		if(_playerObject.GetButtonDown(harvestButton))
		{
			// Holding the button keeps the latch set, so no repeat shot happens until GetButtonUp
			// clears it.
			if(triggerInUse)
				return;
			
			if(harvest.canShoot)
			{
				StartCoroutine(ResetHarvest());
				isShooting = true;
				StartCoroutine("ShootInventory");
			}

			// Set even when canShoot is false, so a press that could not fire must still be
			// released before the next attempt.
			triggerInUse = true;
		}
	}

	void GetObjectToThrow()
	{
		if(objectToThrow == null)
		{
			if(inventory.Count == 0)
				return;			
			
			objectToThrow = inventory[0];
		}
	}
	
	IEnumerator ShootInventory()
	{
		// Spawn point of the block; in slow motion it is taken again after aiming, so the block
		// appears where the player is at release.
		posToShootBlock = transform.position;



		if(!isSloMo)
		{
			GetComponent<Rigidbody>().useGravity = false;
			// Keeps horizontal speed but zeroes vertical speed and gravity, holding the player in
			// the air for the short throw.
			GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, 0f, 0f);
		}
		
		

		if(isSloMo)
		{
			ApplySloMoValues();
		}

		harvest.isStartHarvest = false;
		
		GameObject effect = collectPu.GetPU();

		if(effect != null)
		{
			// A power-up returned by GetPU is parented to the cube at its origin and stored in
			// CubeState.PU.
			effect.transform.parent = objectToThrow.transform;
			effect.transform.localPosition = Vector3.zero;
			objectToThrow.GetComponent<CubeState>().PU = effect;
		}


		if(!isSloMo)
		{
			yield return new WaitForSeconds(0.08f);
		}

		if(isSloMo)
		{
			// Started by name so it can be stopped by name at release; if it finishes first it
			// clears isDoingSloMo, which ends the wait loop below.
			StartCoroutine("ResetPlayerValues");
			// Fades the near target marker from alpha 0.3 to 1 over sloMoTime through AlphaUpdate
			// on this object, while it grows to scale 1.4.
			iTween.ValueTo(targetAiming.TargetNear.gameObject, iTween.Hash("time", sloMoTime, "easetype", iTween.EaseType.linear,"onupdate", "AlphaUpdate", "from", 0.3f, "to", 1, "onupdatetarget",this.gameObject));
			iTween.ScaleTo(targetAiming.TargetNear.gameObject,iTween.Hash("time", sloMoTime, "scale", new Vector3(1.4f,1.4f,1.4f), "easetype", iTween.EaseType.linear));

			isAiming = true;
			isDoingSloMo = true;
			controller.isSloMo = true;

			while(!_playerObject.GetButtonUp(harvestButton) && isDoingSloMo)
			{
				yield return null;
			}
			
			isAiming = false;

			// Stops the marker tweens and restores its start color and scale, because aiming may
			// end before they finish.
			iTween.Stop(targetAiming.TargetNear.gameObject);
			targetAiming.TargetNear.GetComponent<SpriteRenderer>().color = targetAiming.startColor;
			targetAiming.TargetNear.localScale = targetAiming.startScale;

			sloMoLine.SetActive(false);

			posToShootBlock = transform.position;

			ResetValues();

			StopCoroutine("ResetPlayerValues");

		}
		
		
		// move
		MoveThrow moveThrowRef = objectToThrow.GetComponent<MoveThrow>();

		// check if controller has a direction
		if(controller.rawDirection != Vector3.zero)
		{
			moveThrowRef.direction = controller.rawDirection;
		}
		// if no direction, get the previous known direction
		else
		{
			moveThrowRef.direction = previousDir;
		}

		// Cleared before each launch so the moving cube starts with m_HasLooped false.
		moveThrowRef.m_HasLooped = false;
		
		if(objectToThrow)
		{
			bool knockBack = false;
			
			RaycastHit hit;
			
			// A hit within one unit along the throw direction sets knockBack, which pushes the
			// player one unit back after the launch.
			if(Physics.Raycast(transform.position,moveThrowRef.direction, out hit, 1, 8))
			{
				knockBack = true;			
			}
			
					
			targetAimingRef.objectThrown = objectToThrow.GetComponent<CubeState>();
			
			// Rounds the spawn point to a grid cell, e.g. (2.6, -0.4) becomes (3, 0, 0).
			objectToThrow.transform.position = new Vector3(Mathf.RoundToInt(posToShootBlock.x),Mathf.RoundToInt(posToShootBlock.y), 0);
			CubeState cubeStateRef = objectToThrow.GetComponent<CubeState>();
			cubeStateRef.isActive = true;
			cubeStateRef.playerWhoActivated = controller.playerInt;
			
			objectToThrow.GetComponent<AcrossScreen>().enabled = true;
			moveThrowRef.throwSpeed = throwSpeed;
			moveThrowRef.player = gameObject.transform;
			
			targetAimingRef.DrawTarget(objectToThrow.transform.position, moveThrowRef.direction);
			
			
			// Added only on the first throw of this cube; later throws reuse the existing
			// component.
			if(objectToThrow.GetComponent<LastBlockAddedProprieties>() == null)
				objectToThrow.AddComponent<LastBlockAddedProprieties>();
				
			LastBlockAddedProprieties lastBlockRef = objectToThrow.GetComponent<LastBlockAddedProprieties>();
			
			lastBlockRef.playerWinning = cubeStateRef.playerWhoActivated;
			lastBlockRef.addedByPlayer = true;
			lastBlockRef.direction = moveThrowRef.direction;
			cubeStateRef.direction = moveThrowRef.direction;
			
			moveThrowRef.enabled = true;
			
			if(objectToThrow.GetComponent<Animator>() != null)
			{
				cubeStateRef.isShoot = true;
			}
		
		
			if(knockBack)
			{
				// knockback player
				transform.position = new Vector3(transform.position.x - moveThrowRef.direction.x,transform.position.y - moveThrowRef.direction.y,0);
			}


			StartCoroutine("Unfreeze");

			// down direction, set rotation to 0
			if(controller.rawDirection != Vector3.zero
			   && controller.rawDirection == Vector3.down)
			{
				objectToThrow.transform.rotation = Quaternion.Euler(objectToThrow.transform.eulerAngles.x, 0, objectToThrow.transform.eulerAngles.z);
			}
			
			isShooting = false;

		
			if(inventory.Count > 0)
			{
				// Removes the cube that GetObjectToThrow took from index 0, keeping the two in
				// step.
				inventory.RemoveAt(0);
			}
			else
			{
				inventory.Clear();
			}
			
			GetComponent<GotBullet>().gotBullet = false;

			Vector3 posForShoot = new Vector3(transform.position.x, transform.position.y, transform.position.z - 1.5f);

			Vector3 rotationEffect = Vector3.zero;
			
			// Traced cases: (1,0) and (1,-1) give (0,90,0); (0,-1) gives (90,90,0); (0,1) and
			// (-1,1) give (270,90,0); (-1,0) gives (180,90,0); (1,1) and (-1,-1) fall through with
			// zero rotation.
			if(moveThrowRef.direction.x > moveThrowRef.direction.y)
			{
				//right
				if(moveThrowRef.direction.x > 0)
				{
					rotationEffect = new Vector3(0,90,0);
				}
				else
				{
					rotationEffect = new Vector3(90,90,0);
				}
			}
			else if(moveThrowRef.direction.x < moveThrowRef.direction.y)
			{
				if(moveThrowRef.direction.y > 0)
				{
					rotationEffect = new Vector3(270,90,0);
				}
				//left
				else
				{
					rotationEffect = new Vector3(180,90,0);
				}
			}


			FxCharacterRef.PlayFx("Shoot", moveThrowRef.direction * 0.75f, rotationEffect, objectToThrow.GetComponent<CubeAnimationManager>().colorBlockSprite.colorOfCube, false);

			Singleton<FXManager>.Instance.PlayFX(controller.playerName, "Shoot", 2f,transform.position,0,false);

			Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.ShootSound, false);

			
			// Clearing this lets GetObjectToThrow pick the next inventory cube on the next frame;
			// canShoot stays false until something sets it again.
			objectToThrow = null;
			
			harvest.canShoot = false;
		}
	}

	/// <summary>
	/// Callback for the ValueTo tween; it keeps the marker's start RGB and changes only alpha.
	/// </summary>
	void AlphaUpdate(float alpha)
	{
		Color newColor = new Color(targetAiming.startColor.r, targetAiming.startColor.g, targetAiming.startColor.b, alpha);
		targetAiming.TargetNear.GetComponent<SpriteRenderer>().color = newColor;
	}
	

	
	IEnumerator ResetPlayerValues()
	{
		yield return new WaitForSeconds(sloMoTime);

		ResetValues();
		isDoingSloMo = false;
		controller.isSloMo = false;


	}

	void ApplySloMoValues()
	{
		controller.maxFallSpeed = sloMoSpeedY;
		// Besides capping speeds, sets the current velocity directly to (sloMoSpeedY, sloMoSpeedY,
		// 0).
		controller.rigidbody.velocity = new Vector3(sloMoSpeedY,sloMoSpeedY,0);
		controller.maxSpeed = sloMoSpeedX;
	}

	void ResetValues()
	{
		isShooting = false;
		// Restores the fixed values 17.5 and 6.65, not values saved before ApplySloMoValues.
		controller.maxFallSpeed = 17.5f;
		controller.maxSpeed = 6.65f;
		isDoingSloMo = false;
		controller.isSloMo = false;
	}
	
	IEnumerator ResetHarvest()
	{
		harvest.canHarvest = false;
		// Blocks harvesting for 0.15 s after a shot begins.
		yield return new WaitForSeconds(0.15f);
		harvest.canHarvest = true;
	}
	
	
	IEnumerator Unfreeze()
	{
		yield return new WaitForSeconds(0.2f);
		GetComponent<Rigidbody>().useGravity = true;
	}
	
	
	// ne sert plus mais si besoin
	Vector3 CheckBlocksForKnockBack(Vector3 otherDir)
	{
		Vector3 dir = Vector3.zero;
			
		Ray ray = new Ray(transform.position,- otherDir);
		Ray rayUp = new Ray(transform.position,Vector3.up);
		Ray rayLeft = new Ray(transform.position,Vector3.left);
		Ray rayRight = new Ray(transform.position,Vector3.right);
		Ray rayDown= new Ray(transform.position,Vector3.down);
		
		RaycastHit hitTest;
		
		// Rays reach localScale.x + 0.3; if the way behind is free the result is -otherDir,
		// otherwise it is the opposite of the first free direction among up, left, right, down (up
		// free gives down), or zero when all are blocked.
		if(Physics.Raycast(ray, out hitTest, transform.localScale.x + 0.3f, layerMask))
		{
			dir = Vector3.zero;
			
			if(Physics.Raycast(rayUp, out hitTest, transform.localScale.x + 0.3f, layerMask))
			{
				dir = Vector3.zero;
				
				if(Physics.Raycast(rayLeft, out hitTest, transform.localScale.x + 0.3f, layerMask))
				{
					dir = Vector3.zero;
					
					if(Physics.Raycast(rayRight, out hitTest, transform.localScale.x + 0.3f, layerMask))
					{
						dir = Vector3.zero;
						
						if(Physics.Raycast(rayDown, out hitTest, transform.localScale.x + 0.3f, layerMask))
						{
							dir = Vector3.zero;
						}
						else
						{
							dir = Vector3.up;
						}
					}
					else
					{
						dir = Vector3.left;
					}
				}
				else
				{
					dir = Vector3.right;
				}
			}
			else
			{
				dir = Vector3.down;
			}
		}
		else
		{
			dir = - otherDir;
		}
			
		return dir;
	}
}
