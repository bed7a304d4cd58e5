using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent (typeof (Rigidbody))]
public class PlayerMovement : MonoBehaviour
{
	#region AnimationCurves
	/**
	 * Deceleration curve to gradually bring player to a standstill in cover.
	 */ 
	public AnimationCurve stopCurve;
	
	/**
	 * Time at which the next bored animation is played while in cover.
	 */
	private float coverBoredActivateTime;
	
	/**
	 * Speed curve for the player while running, evaluated over the time spent running.
	 */
	public AnimationCurve speedCurve;
	
	#endregion //AnimationCurves
	
	#region junk
	#region PublicMemberVariables
	public enum MovementState {Cover, Run, Static};

	/**
	 * Velocity impulse that is given to the player when it jumps.
	 */
	public float jumpVelocity;
	
	/**
	 * Sound played when the player jumps.
	 */
	public AudioClip jumpSound;

	/**
	 * Sound played when the player enters cover after running a while.
	 */
	public AudioClip coverSound;
	
	/**
	 * Layer mask of the cover
	 */
	public LayerMask coverLayer = -1;

	/**
	* Animations which block the jump while they are playing (see PlayingJumpBlockAnimation).
	* Jump WILL NOT WORK during playback!
	*/
	public AnimationClip[] jumpBlockingAnimations;

	/**
	* Control a target node that influences Charlie's weapon direction.
	*/
	public Transform charlieAimNode;
	
	/**
	 * The player's animation component.
	 */
	public PlayerAnimation playerAnimation;
	
	/**
	 * Time until player enters a "bored" state if no cover tap is made. This is the state where the player stops
	 * and sighs
	 */
	public float coverBoredAnimationTime = 5;

	/**
	 * Pitch the jump sound is played at.
	 */
	public float jumpPitch = 1;
	
	/**
	 * The Animation Set for the Cover State
	 */
	private PlayerAnimationSet coverAnimations = null;
	
	/**
	 * The Animation Set for the Run State
	 */
	public PlayerAnimationSet runAnimations = null;
	
	/**
	 * Events are fired off when the playermovement state is changed, so we can properly switch behaviors.
	 */
	public Action<MovementState> stateChanged;
	
	/**
	* A copy of the spawn camera animation clip
	*/
	public AnimationClip spawnCameraAnimation;	
	
	/**
	 * position player respawns at
	 */
	public Vector3 spawnLocation;
		
	/**
	 * Camera follow is used to reset camera position on respawn
	*/
	private FollowXYZ cameraFollow;
	
	/**
	 * The camera's animation player is queried to determine the current animation
	 * which is used to rewind on respawn (so the respawn appears seamless).
	*/
	private AnimationPlayer cameraMovement;
	
	/**
	 * The Default Camera Position, used to reset the camera at game startup
	 */
	public AnimationClip cameraDefaultPosition;
	#endregion

	#region PrivateMemberVariables
	/**
		Whether the player has jumped and not landed yet.
	**/
	public bool Jumped
	{
		get {return jumped;}
	}
	
	private Health health;
	private float runTime;
	private float coverTime;
	private int grounded;
	private bool hitCover;
	private bool willJump;
	private bool willRun;
	private bool tempDeath;
	private bool climbing;
	//current cover has been entered, but not exited
	private Cover currentCover;
	private float airTime;
	private bool jumped;
	private MovementState state = MovementState.Run;
   	

	
	/**
	 * We need this so we can keep track of what UIElementEnabler zone we are in
	 */
	private UIElementEnabler uiEnablerZone;
	
	/**
	 * Time spent standing still in the current UIElementEnabler zone
	 */
	private float uiEnablerZoneTime;
	
	/**
	* We need to keep track of if we are currently showing help
	*/
	private bool showingUIEnablerHelp;
	
	/**
	 * Charlie's aim node's offset from his position
	 */
	private Vector3 charlieAimNodeOffset = Vector3.zero;
	
	/**
	* Charlie aim node's last known position
	*/
	private Vector3 lastCharlieAimNodePosition = Vector3.zero;
	
	/**
	 * The Last Transition Position for Achievement Tracking
	 */
	private Vector3 runStateStart = Vector3.zero;
	#endregion
	#endregion
	
	#region Properties
	public PlayerMovement.MovementState State
	{
		get {return state;}
	}
	#endregion
	
	private void Awake()
	{
		charlieAimNodeOffset = charlieAimNode.position - transform.position;

		//Initialize Last Position As Current On Startup
		lastCharlieAimNodePosition = charlieAimNode.position;
		
		//A number of components on the player will want this
		spawnLocation = transform.position;
		
		// grab player animation component
		if (playerAnimation == null)
		{
			playerAnimation = gameObject.GetComponent<PlayerAnimation>();
		}
		
		if (health == null)
		{
			health = gameObject.GetComponent<Health>();
		}
		
		// grab the compnents we need
		cameraFollow = CachedUniqueTagObjectMap.GetObject("CameraFollowPlayer").GetComponent<FollowXYZ>();
		cameraMovement = CachedUniqueTagObjectMap.GetObject("CameraMovement").GetComponent<AnimationPlayer>();
		
		//Initialize Default Spawn Camera Animation
		spawnCameraAnimation = cameraDefaultPosition;
	}
	
	
	public void Start()
	{
		rigidbody.sleepVelocity = 0;
		rigidbody.sleepAngularVelocity = 0;
		
        runStateStart = rigidbody.position;
	}
	
	/**
	 * Player can jump if we're on the ground, or recently left the ground.
	 * As long as they're not already jumping.
	 */
	public bool CanJump()
	{
		return grounded > 0 || (Time.time - airTime < 0.1f && !jumped);
	}

	public void ChangeState(MovementState newState)
	{
		if (state == MovementState.Run)
		{
			int lastRunYardage = (int)Mathf.Max(rigidbody.position.x - runStateStart.x, 0);
            InGameAchievementManager.ReportAchievement("running_man", lastRunYardage);
		}
        
		// Turn off the invincibility when leaving the static state
		if (state == MovementState.Static) 
		{
			SendMessage("Invincible", false);
		}

		state = newState;
				
		switch(newState)
		{
			case MovementState.Cover:
				//we don't want automatic animation transitions between run and cover
				playerAnimation.SetStateAnimations(coverAnimations);
				
				//Kick An Initial Idle Anim
				playerAnimation.CrossFadeAnimation(PlayerAnimation.PlayerAnimationType.Idle, true);
					
				rigidbody.isKinematic = false;

				//Play The Cover Sounds and Effects
				if (runTime > 3)
				{
					audio.PlayOneShot(coverSound);	
				}

				//Animation Handling
				coverBoredActivateTime = Mathf.Max(coverBoredActivateTime, Time.time + coverBoredAnimationTime);
				break;
			case MovementState.Run:

				//we don't want automatic animation transitions between run and cover
				playerAnimation.SetStateAnimations(runAnimations);
			
				//Kick An Initial Idle Anim
				playerAnimation.CrossFadeAnimation(PlayerAnimation.PlayerAnimationType.Idle, true);
				
				rigidbody.isKinematic = false;
	
				//Achievement Tracking
                runStateStart = rigidbody.position;
				break;
			case MovementState.Static:
				// Keep the player from being killed while static by turning on our invincibility
				SendMessage("Invincible", true);
				rigidbody.isKinematic = true;
				break;
		}
		//If we're going to a new state, reset players countdowns
		runTime = 0;
		coverTime = 0;
		hitCover = false;
		if (stateChanged != null)
		{
			stateChanged(newState);
		}
	}
	
	private void Update()
	{
		// stop doing any logic if we are currently climbing
		if(climbing)
		{
			return;
		}
		
		// need to handle mobile where input comes from touch
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// phone code to jump on two finger tap
			List<InputData> inputs = InputManager.inputData;
			
			// count the ones that have not already been processed
			int unprocessedInputs = 0;
			for(int i = 0; i < inputs.Count; ++i)
			{
				if(!inputs[i].processed)
				{
					unprocessedInputs++;
				}
			}
			
			// must have two-fingers
			// this may causing some problems with identifying two fingers separatly, but it's a good way to prevent
			// Charlie from just running off the world if there happens to be a noise state in the touch screen
			if(unprocessedInputs >= 2)
			{
				// check for a UIEnablerZone and let that take precedence for the jump
				if(uiEnablerZone != null && uiEnablerZone.triggerWithGesture == true)
				{
					uiEnablerZone.GestureTrigger();
				}
				else
				{
					Jump();
				}
				
				// everything is processed now
				for(int i = 0; i < inputs.Count; ++i)
				{
					inputs[i].processed = true;
				}
			}
		}
		else	
		if(Input.GetAxis("Jump") > 0)
		{
			// check for a UIEnablerZone and let that take precedence for the jump
			if(uiEnablerZone != null && uiEnablerZone.triggerWithGesture == true)
			{
				uiEnablerZone.GestureTrigger();
			}
			else
			{
				Jump();
			}
		}
		
		//Kick off a new bore animation if the counter has elapsed
		if (state == MovementState.Cover && !tempDeath )
		{
			//If we get user input (attacks or jumps, stop or reset the timer)
			if (InputManager.inputData.Count > 0)
			{
				coverBoredActivateTime = Mathf.Max(coverBoredActivateTime, Time.time + coverBoredAnimationTime);
			}
			
			if (coverBoredActivateTime < Time.time)
			{
				float coverLength = playerAnimation.CrossFadeAnimation(PlayerAnimation.PlayerAnimationType.CoverBored, false);
				
				//set the time at which we'll try to fire off a new bored animation
				//we give a transitional animation time to run 
				coverBoredActivateTime += coverLength + coverBoredAnimationTime;
			}
		}
		
		// if we are in a uiEnabler zone
		if(uiEnablerZone != null)
		{
			// count the time the player stands still, turn off the help and reset the timer if the player moves
			if(rigidbody.velocity.magnitude < 0.1f)
			{
				uiEnablerZoneTime += Time.deltaTime;

				//show help 
				if(uiEnablerZoneTime > actionButtonHelpThreshold && showingUIEnablerHelp == false)
				{
					showingUIEnablerHelp = true;
					uiEnablerZone.ShowHelp();
				}
			}
			else
			{
				uiEnablerZoneTime = 0;
				if(showingUIEnablerHelp)
				{
					showingUIEnablerHelp = false;
					uiEnablerZone.HideHelp();
				}
			}
		}
	}
	
	/**
	 * Handle state transitions every fixed update, because that's what the rigid
	 * body cares about.
	 */
	public float actionButtonHelpThreshold = 5;
	private bool resetCameraFromRespawn;
	private bool waitingForFixedUpdateRespawn;
	private void FixedUpdate()
	{		
		//Respawn Code Call (moved here for computation bug)
		if (tempDeath && waitingForFixedUpdateRespawn)
		{
			//Call Triggle Fixed Update After Animation Has Played Out (to avoid computation edge case bug)
			gameObject.rigidbody.position = spawnLocation;
			
			tempDeath = false;
			waitingForFixedUpdateRespawn = false;
			resetCameraFromRespawn = true;
			
			return;
		}
		
		if (resetCameraFromRespawn)
		{

			resetCameraFromRespawn = false;
			cameraFollow.UseOffset(true);
			cameraFollow.ResetPosition(true, true, false);
		}
		
		// stop doing any logic if we are currently climbing
		if(climbing)
		{
			return;
		}
		
		//Aim node can only move on the Y axis after the beginning, force this to happen
		//by keeping track of the last aim position and overwriting the new aim position
		//if the player is in the air
		Vector3 newAimNodePosition = charlieAimNode.position;
		if (grounded > 0)
		{
			// Follow player
			newAimNodePosition.y = transform.position.y + charlieAimNodeOffset.y;
		}
		else
		{
			// Follow last on air position of player on the Y
			newAimNodePosition.y = lastCharlieAimNodePosition.y; 
		}
		charlieAimNode.position = newAimNodePosition;
		lastCharlieAimNodePosition = newAimNodePosition;
		
		rigidbody.WakeUp();
		switch (state)
		{
			case MovementState.Cover:
				//hitting run can only take effect when the player is not in mid-air
				if (willRun && AliveAndAble())
				{
					hitCover = false;
					//clear out this variable because we're not in cover any longer
					currentCover = null;
					
					ChangeState(MovementState.Run);
					willRun = false;
				}
				break;
			case MovementState.Run:
				willRun = false;
			
				if (CanJump() && willJump)
				{	
					Vector3 velocity = rigidbody.velocity;
					velocity.y = jumpVelocity;
					rigidbody.velocity = velocity;
					if (audio != null && jumpSound != null)
					{
						if( jumped == false)
						{
							audio.pitch = jumpPitch;
							audio.PlayOneShot(jumpSound);
						}
					}

					//Set Animation
					playerAnimation.CrossFadeAnimation(PlayerAnimation.PlayerAnimationType.Jump, false);
					
					SendMessage("OnJump", SendMessageOptions.DontRequireReceiver);
					jumped = true;
					InGameAchievementManager.ReportAchievement("bunny_hop", 1);
				}
				
				if (hitCover)
				{
					hitCover = false;
					ChangeState(MovementState.Cover);
				}
				break;
		}

		// update player's time in the state
		switch (state)
		{
			case MovementState.Cover:
				coverTime += Time.deltaTime;
				break;
			case MovementState.Run:
				runTime += Time.deltaTime;
				break;
		}
		
		willJump = false;

		//update the state's movement.
		Vector3 velocityChange = rigidbody.velocity;
		switch (state)
		{
			case MovementState.Cover:
				velocityChange.x = stopCurve.Evaluate(coverTime) * speedModifier;
				break;
			case MovementState.Run:
				velocityChange.x = speedCurve.Evaluate(runTime) * speedModifier;
				break;
			case MovementState.Static:
				break;
		}

		if (state != MovementState.Static && !rigidbody.isKinematic)
		{
			rigidbody.velocity = velocityChange;
		}
	}
	
	public void OnRespawn(bool replenishHealth)
	{		
		climbing = false;
		
		//Placed here to lock player during respawn animation (cannot lock in update, must be done in fixedupdate)
        ChangeState(MovementState.Static);
		
		//Respawn At The Spawn Location
		gameObject.rigidbody.position = spawnLocation;
		
		//Reset Our State On-Respawn
		hitCover = false;
		
		speedModifier = 1;
		
		//Rewind Camera Animation To Get To The Spawn Position
        cameraMovement.CrossFadeAnimation(spawnCameraAnimation, 0.02f);
		cameraMovement.SetNormalizedTime(spawnCameraAnimation, 1.0f);
		
		waitingForFixedUpdateRespawn = true;
	}
	
	/**
	 * Called by our respawn animation.
	 */
	private void OnRespawnAnimationOver()
	{
		if (currentCover != null)
		{
			ChangeState(MovementState.Cover);
		}
		else
		{
			ChangeState(MovementState.Run);
		}
	}

	#region SpawnTriggers
	private void OnSpawnEnter(Spawn.SpawnParameters spawnParameters)
	{
		// spawn cleanup if any
		StopCoroutine("SetSpawnLocationWhenOnGround");
		
		if(spawnParameters.usePlayerPosition == true)
		{
			spawnLocation = transform.position;
			
			// if not grounded, we need to drop to the correct y position
			if(grounded <= 0)
			{
				spawnLocation.y = spawnParameters.spawnLocation.position.y;
			}
		}
		else
		{
			// cache the position
			spawnLocation = spawnParameters.spawnLocation.position;
		}
		
		//Cache the camera's previous position
		spawnCameraAnimation = cameraMovement.LastPlayed;
	}
    #endregion
    
    #region TempDisableRuntime
	private void OnCoverDisabled(Cover cover)
	{
		if (currentCover != cover)
		{
			Debug.LogWarning("Current Cove is not the same as the cover that was just disabled. This shouldn't happen.");
		}

			currentCover = null;
			
			// we've left because the cover went away (done vertically), and we want to start running
			Run();
	}
	#endregion
	
	#region collision & triggers
	private float speedModifier = 1;
	private void OnCoverEnter(Cover cover)
	{
		hitCover = true;
		if (willRun)
		{
			Debug.LogWarning(GetType().Name + ".OnCoverEnter(): willRun is active at the same time as hitCover, bad things may happen.");
		}
		currentCover = cover;
		coverAnimations = cover.coverAnimations;
		GuideFirstController.CoverTimes++;
			if (Application.loadedLevel == 5 && GuideFirstController.CoverTimes == 2 && GuideFirstController.GuideFirst == -1)
			{
				GuideFirstController.GuideFirst = 8;	
            	Store.GetStoreItem("air_strike_1").PurchaseSuccessful(2);
			}
			else if (Application.loadedLevel == 6 && GuideFirstController.CoverTimes == 3 && GuideFirstController.GuideFirst == 9)
			{
				GuideFirstController.GuideFirst = 10;
                Store.GetStoreItem("robo_mayhem_1").PurchaseSuccessful(2);
			}
			else if (Application.loadedLevel == 6 && GuideFirstController.CoverTimes == 5 && GuideFirstController.GuideFirst == 10)
			{
				GuideFirstController.GuideFirst = 11;
				Store.GetStoreItem("bonus_bullets_1").PurchaseSuccessful(3);
			}
	}
	
	private void OnCoverExit(Cover cover)
	{
		hitCover = false;
		currentCover = null;
	}
	
	private void OnSpeedModifierEnter(SpeedModifier modifier)
	{
		speedModifier = modifier.speedModifier;
	}
	
	private void OnGroundEnter(GameObject ground)
	{
		if (grounded <= 0)
		{
			SendMessage("OnGrounded", SendMessageOptions.DontRequireReceiver);
			jumped = false;
		}
		grounded++;
	}
	
	private void OnGroundExit(GameObject ground)
	{
		grounded--;
		if (!CanJump())
		{
			airTime = Time.time;
		}	
	}
	#endregion
	
	private void OnChopperTriggerEnter()
	{
		ChangeState(MovementState.Static);
	}
	
	public void Jump()
	{
		if (!enabled || willJump)
		{
			return;
		}

		if (!AliveAndAble())
		{
			return;
		}
		
		if (PlayingJumpBlockAnimation())
		{
			return;
		}
		
		willJump = true;
	}
	
	private bool PlayingJumpBlockAnimation()
	{
		// Loop through all our jump blocking animations to make
		// sure none are being played
		for (int i = 0; i < jumpBlockingAnimations.Length; i++ )
		{
			if (playerAnimation.animationNode[jumpBlockingAnimations[i].name].enabled)
			{
				return true;
			}
		}
		return false;
	}
	
	public void Run()
	{
		if (!enabled)
		{
			return;
		}
		willRun = true;
	}
	
	public bool AliveAndAble()
	{
		return health.Alive() && !tempDeath;
	}
	
	public void SetClimbing(bool _climbing)
	{
		climbing = _climbing;
	}
	
	public bool IsClimbing()
	{
		return climbing;
	}
	
	private void OnKill(bool gameOver)
	{
		speedModifier = 0;
		tempDeath = true;
	}
	
	public void OnUIEnablerZoneEnter(UIElementEnabler enabler)
	{	
		//Checking that we can't set more than one zone at once
		if(uiEnablerZone != null)
		{
			Debug.LogError("PlayerMovement.OnUIEnablerZoneExit(): Enabler overlap");
		}
		
		if(enabler.triggerWithGesture == true || enabler.helpWhenStuck == true)
		{
			//Reset Zone Timer
			uiEnablerZoneTime = 0;
			uiEnablerZone = enabler;
			
			if (GuideFirstController.GuideFirst == 8)
			{
				GuideFirstController.GuideFirst = 9;
			}
		}
	}
	
	public void OnUIEnablerZoneExit(UIElementEnabler enabler)
	{	
		if(enabler.triggerWithGesture == false && enabler.helpWhenStuck == false && uiEnablerZone != enabler)
		{
			return;
		}
		
		//Reset Timer and Zone
		//Quick Error Checking
		if(uiEnablerZone == enabler)
		{
			uiEnablerZoneTime = 0;
			uiEnablerZone = null;
		}
		else
		{
			Debug.LogError("PlayerMovement.OnUIEnablerZoneExit(): Enabler mismatch");
		}
	}
}
