/*
 * Drives the grenade throw as a three-state machine. SpawnGrenade puts a shell in the hand and
 * starts the throw animation, which is frozen after prepareThrowTime. In Update, a touch that
 * begins while Idle aims and shows the trajectory, held input keeps re-aiming, and releasing
 * throws. When the animation ends the state returns to Idle and SwapBackToGun hands control back
 * to PlayerShooting; a movement state change does the same at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayersGrenade : MonoBehaviour
{
	//--------------------------------------------
	/// IDLE - Making sure the player is ready to use their grenade
	///			The hand must release the trigger and anything else first
	/// ThrowPrepared - Finger pressed, aim the thing
	/// Throwing - WHOOOSH!!!
	public enum GrenadeThrowState
	{
		Idle,
		ThrowPrepared,
		Throwing
	};
	//--------------------------------------------
	
	//--------------------------------------------
	public Camera cam;
	
	public BallisticShellParameters grenade;
	private Transform grenadeReleaseNode;
	public float prepareThrowTime = 0.2f;
	public string grenadeReleaseNodeName = "Wrist_Left";
	
	public PlayerAnimation playerAnimation;
	
	public LayerMask ShootableLayers;
	public int maxDistance = int.MaxValue;
	
	public AudioClip grenadePrepSound;
	public AudioClip grenadeThrowSound;
	
	private GrenadeThrowState state;
	private Ray throwRay;
	
	private Transform dynamicBin;
	//--------------------------------------------
	
	//--------------------------------------------
	// Use this for initialization
	void Awake()
	{
		grenadeReleaseNode = transform.FindChildRecursive( grenadeReleaseNodeName );
		
        //Set the Camera
        if(cam==null)
        {
            // Without an assigned camera, the object registered under the MainCamera tag is used
            // for screen-to-world aiming.
            cam = CachedUniqueTagObjectMap.GetObject("MainCamera").GetComponent<Camera>();
            if(cam==null)
            {
                Debug.LogError(this.GetType()+".Start() There is no camera set");
            }
        }
		
		if(playerAnimation == null)
			playerAnimation = gameObject.GetComponent<PlayerAnimation>();
		
		// Subscribing here means any change of movement state leaves grenade mode through
		// SwapBackToGun.
		PlayerMovement movement = GetComponent<PlayerMovement>();
		if(movement != null)
			movement.stateChanged += OnPlayerMovementStateChange;
		
		
		dynamicBin = DynamicBin.GetInstance().transform;
	}
	
	void CalculateNadeTarget( Vector3 screenPoint )
	{
		Ray ray = cam.ScreenPointToRay(screenPoint);
		
		RaycastHit hit;
		
		// A sphere cast of radius 0.1 is made against ShootableLayers, up to maxDistance.
		bool hitTargetable = Physics.SphereCast( ray, 0.1f, out hit, maxDistance, ShootableLayers.value );
		
		// On a miss the target is the point maxDistance along the ray, e.g. origin (0,0,0),
		// direction (0,0,1) and maxDistance 100 give (0,0,100).
		if(!hitTargetable)
			grenade.worldTarget = ray.origin + ray.direction.normalized * maxDistance;
		else
			grenade.worldTarget = hit.point;
		
	}
	
	
	void ReleaseGrenade()
	{
		// Release Grenade
		gameObject.SendMessage( "OnReleaseGrenade", SendMessageOptions.DontRequireReceiver );
		grenade.FireShell( dynamicBin );
		
		// Sound
		if(audio != null && grenadeThrowSound != null)
			audio.PlayOneShot(grenadeThrowSound);
	}
	
	
	void ThrowPrepared()
	{
		// Freezing is skipped once Throwing, so a throw made before this delayed call keeps
		// animating.
		if(state == GrenadeThrowState.ThrowPrepared || state == GrenadeThrowState.Idle)
		{
			// Freeze in place
			playerAnimation.SetAnimationSpeed( PlayerAnimation.PlayerAnimationType.Throw, 0f );
		}
	}
	
	public bool IsHoldingGrenade()
	{
		return (grenade.ShellInstance != null);
	}
	
	void ThrowGrenade()
	{
		state = GrenadeThrowState.Throwing;
		
		ReleaseGrenade();
		
		// The animation resumes from prepareThrowTime, where it was frozen, so the time left below
		// is measured from there.
		playerAnimation.SetAnimationTime( PlayerAnimation.PlayerAnimationType.Throw, prepareThrowTime );
		playerAnimation.SetAnimationSpeed( PlayerAnimation.PlayerAnimationType.Throw, 1f );
		
		float throwTimeLeft = playerAnimation.GetAnimationPlayTimeLeft( PlayerAnimation.PlayerAnimationType.Throw );
		
		// Both callbacks fire when the throw animation ends; SpawnGrenade cancels the pending swap
		// if a new grenade comes first.
		Invoke("GrenadeThrowOver", throwTimeLeft );
		Invoke("SwapBackToGun", throwTimeLeft );
	}
	
	void GrenadeThrowOver()
	{
		state = GrenadeThrowState.Idle;
		gameObject.SendMessage( "OnGrenadeThrowOver", SendMessageOptions.DontRequireReceiver );
	}
	
	// Update is called once per frame
	void Update ()
	{
		List<InputData> inputs = InputManager.inputData;
		
		if(grenade != null)
			grenade.Update();
		
		if(inputs.Count > 0)
		{
			InputData input = inputs[0];
			
			// Only the first input counts. && binds before ||, so this reads: an unprocessed touch
			// beginning while Idle, or any unprocessed input once a throw is under way, which
			// keeps re-aiming while held.
			if( !input.processed && input.phase == TouchPhase.Began && state == GrenadeThrowState.Idle ||
				state != GrenadeThrowState.Idle && !input.processed) // Latch
			{
				CalculateNadeTarget(input.position);
				
				if( state == GrenadeThrowState.ThrowPrepared )
				{
				}
				else if( state == GrenadeThrowState.Idle )
				{
					// Prepare Grenade for Throw
					grenade.SpawnTrajectoryLine( grenadeReleaseNode );
					
					state = GrenadeThrowState.ThrowPrepared;
					
					gameObject.SendMessage( "OnGrenadePrepareThrow", SendMessageOptions.DontRequireReceiver );
					
					if(audio != null && grenadePrepSound != null)
						audio.PlayOneShot(grenadePrepSound);
				}
				
				// Lifting the finger throws only from ThrowPrepared; an Ended touch during
				// Throwing does nothing.
				if(input.phase == TouchPhase.Ended && state == GrenadeThrowState.ThrowPrepared)
				{
					ThrowGrenade();
				}
			}
		}
		
	}
	
	public void SpawnGrenade()
	{
		// Cancelling the pending swap keeps a grenade spawned during the previous throw's tail
		// from being swapped away.
		if(IsInvoking("SwapBackToGun"))
		{
			CancelInvoke("SwapBackToGun");
		}
		
		grenade.SpawnShell( grenadeReleaseNode );
		playerAnimation.PlayAnimation(PlayerAnimation.PlayerAnimationType.Throw, false);
		playerAnimation.SetAnimationSpeed( PlayerAnimation.PlayerAnimationType.Throw, 1f );
		
		Invoke("ThrowPrepared", prepareThrowTime);
	}
	
	/// <summary>
	/// Re-enabling always starts from Idle, whatever state the component was disabled in.
	/// </summary>
	void OnEnable() {
		state = GrenadeThrowState.Idle;
	}
	
	void OnKill( bool gameOver )
	{
		this.enabled = false;
	}
	
	void OnPlayerMovementStateChange( PlayerMovement.MovementState state )
	{
		SwapBackToGun();
	}
	
	void SwapBackToGun()
	{
		this.enabled = false;
		PlayerShooting pshoot = GetComponent<PlayerShooting>();
		pshoot.enabled = true;
		pshoot.ShowGun();
		grenade.DestroyShell();
	}
}
