/*
 * Base behaviour for collectable items. On collection it spawns pooled pickup effects, shows an
 * info message, hides renderers and disables colliders, then calls the subclass hook
 * PickedUpSpecific. Setup runs in two stages: Awake caches components and registers OnPostLoad,
 * which subclasses extend through OnPostLoadSpecific once all objects exist. Collection can come
 * from a direct PickedUp call, being shot, reaching the screen edge, or a timed auto-pickup
 * started by AutoPickup. The pickedUp flag limits collection to once per round unless
 * infinitePickups is set, and Start restores renderers and colliders.
 */
using UnityEngine;

// all items that can be picked up share these stats
public class PickupItem : MonoBehaviour {
	
	public string pickupMessage = string.Empty;
	/// <summary>
	/// When true, PickedUp does nothing while the player's Health reports not alive.
	/// </summary>
	public bool PickupOnlyIfAlive = true;
	public GameObject pickupEffect;		// if auoPickupEffect is not set
	public GameObject pickupEffect2;	
	public GameObject auoPickupEffect;	// for the auto pickup which happens when off screen
	
	/// <summary>
	/// When true, collecting leaves the item visible and collectable, so it can be picked up
	/// repeatedly.
	/// </summary>
	public bool infinitePickups = false;
	
	// fake scale components
	public Transform[] fakeScaleLayers;
	/// <summary>
	/// World z beyond which the fake-scale layers are pushed; see Start.
	/// </summary>
	public float scaleFrom;
	
	private InfoMessage infoMessage;	
	private Health playerHealth;
	private bool pickedUp = false;		// has it been picked up this round
		
	// info for colourful effects
	public Renderer[] renderers;
	public LookAtXYZ lookAt;
	public bool autoScreenEdgePickup = false;
	public bool autoPickup = false;
	/// <summary>
	/// Seconds before a timed auto-pickup fires; AutoPickup adds additionalAutoPickupDelay once per
	/// drop index.
	/// </summary>
	public float autoPickupDelay = 0.2f;
	public float additionalAutoPickupDelay = 0.1f;		// each successive pickup will have this added to it to 'fall' properly
		
	public Transform effectSpawn;	// if its coming from another object (like an enemy spawn, spawn from it instead of player)

	public BlinkerParameters blinkerParameters;
	
	private Camera cam;
	private Collider[] colliders;
	float pickupTime = 0;
	private bool autoPickupActive = false;

    #region Unity Callbacks

	public virtual void Awake() 
	{	
		infoMessage = InfoMessage.GetInstance();
		
		colliders = GetComponentsInChildren<Collider>(true);	// all children - if they are disabled on start, they won't be enabled later on
		
		if( effectSpawn == null )
		{
			effectSpawn = transform;
		}
		
		// do this last, this ensures all health initialisation is complete first
		InitialisationController.RegisterPostLoadMessageObject( OnPostLoad );
    }
	
	private void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject( OnPostLoad );
	}
	#region PostLoadInitialisation
	// replaces Start() as all objects have been created, now we can query them
	public void OnPostLoad()
	{
		OnPostLoadSpecific();		
	}
	
	// main post load init
	protected virtual void OnPostLoadSpecific()
	{
		// Health is looked up again every Update while missing, so a player found later is still
		// picked up.
		CheckPlayerHealthComp();
		
		if( autoScreenEdgePickup ){
			// The camera is only fetched when screen-edge pickup is on; Update skips the edge test
			// while it is null.
			cam = CachedUniqueTagObjectMap.GetObject( Tags.MAIN_CAMERA ).GetComponent<Camera>();
		}
	}
	#endregion
	
	#region Update
	// Check for null to acquire the player's health component
	private void CheckPlayerHealthComp()
	{
		if( playerHealth == null )
		{
			GameObject playerObject = CachedUniqueTagObjectMap.GetObject( Tags.PLAYER );
			if( playerObject != null )
			{
				playerHealth = playerObject.GetComponent<Health>();
			}
		}
	}
	
	//---------------------------------------------------------------
	private void Start() 
	{	
		pickedUp = false;
		
		// look at stuff early - dont destroy the component, as destroying it after could allow it te transform to recalculate rotation slightly to incorrect
		if( lookAt != null ){
			lookAt.LookAt();
		}
		
		// fake-scale layers
		float zpos = -Mathf.Max( 0, transform.position.z - scaleFrom ) * 0.5f;
		for( int i = 0; i < fakeScaleLayers.Length; i++ ){
			Transform childTransform = fakeScaleLayers[i];
			Vector3 localPos = childTransform.localPosition;
			localPos.z = zpos;
			childTransform.localPosition = localPos;
		}
		
		// Setup renderers and colliders - mainly used for when we turn the game off, that we can return it to original state before we disable it.
		for( int i = 0; i < renderers.Length; i++ ){
			Renderer renderer = renderers[i];
			if( renderer != null ){
				renderer.gameObject.SetActive( true );
			}
		}
		
		for( int i = 0; i < colliders.Length; i++ ){
			colliders[i].enabled = true;
		}
		if( blinkerParameters != null )
		{
			blinkerParameters.spawnBlinkOverEffect = true;
		}
	}
	
	//---------------------------------------------------------------
	private void Update()
	{
		CheckPlayerHealthComp();
		
		if( autoScreenEdgePickup && cam != null && !ChopperReached.levelEnded ){
			Vector3 screenPos = cam.WorldToViewportPoint( transform.position );
			
			// Viewport coordinates run from 0 to 1, so this fires within 5% of any edge. It calls
			// PickedUp every frame there, and unless infinitePickups is set, the pickedUp flag
			// lets only the first call take effect.
			if( screenPos.x <= 0.05f || screenPos.x >= 0.95f ||
				screenPos.y <= 0.05f || screenPos.y >= 0.95f )
			{
				GameObject putObject = pickupEffect;
				if( auoPickupEffect != null )
				{
					putObject = auoPickupEffect;
				}
				PickedUp( putObject, pickupEffect2 );
			}
		}
		
		if( autoPickupActive && !PauseGameControl.Paused ){
			// The countdown uses DeltaRealtime.deltaRealtime and stops while PauseGameControl
			// reports paused.
			pickupTime -= DeltaRealtime.deltaRealtime;
			if( pickupTime < 0.0f )
			{
				PickedUp();
			}
		}
	}	
	#endregion
    #endregion
	
	#region pickups
	//---------------------------------------------------------------
	virtual public void PickedUp()
	{
		PickedUp( pickupEffect, pickupEffect2 );	
	}
	
	virtual public void PickedUp( GameObject effect1, GameObject effect2 )
	{
		if( playerHealth == null ){
			return;
		}
		
		// Returns without effect until the player's Health is found, while the player is dead and
		// PickupOnlyIfAlive is set, or once collected this round.
		if( (!playerHealth.Alive() && PickupOnlyIfAlive ) || pickedUp){
			return;
		}
		
		// if this is in the middle of auto-pickup delay, cancel that
		if( IsInvoking("PickedUp") ){
			CancelInvoke( "PickedUp" );
		}
		autoPickupActive = false;
		
		GameObject fx1 = null;
		GameObject fx2 = null;
		if( effect1 != null ){
			// Effects spawn at effectSpawn with no rotation; Awake defaults effectSpawn to this
			// transform.
			fx1 = ObjectPoolManager.InstantiatePooled( effect1, effectSpawn.position, Quaternion.identity );
		}
		if( effect2 != null ){
			fx2 = ObjectPoolManager.InstantiatePooled( effect2, effectSpawn.position, Quaternion.identity );
		}
					
		if( infoMessage != null && pickupMessage != string.Empty ){
			infoMessage.Display( pickupMessage, true, false );
		}
		
		if( !infinitePickups )
		{
			for( int i = 0; i < renderers.Length; i++ ){
				Renderer renderer = renderers[i];
				if( renderer != null ){
					renderer.gameObject.SetActive( false );
				}
			}
			
			// Set only here and reset in Start; Disable relies on it.
			pickedUp = true;
			for( int i = 0; i < colliders.Length; i++ ){
				colliders[i].enabled = false;
			}
			
			// this is funny, we need to turn it off as more coins get spawned and we dont want the we coins to pick pick it up in sequence, only on timed intervals
			if( blinkerParameters != null )
			{
				blinkerParameters.spawnBlinkOverEffect = false;
			}
		}
		
		// Subclasses receive the spawned instances, either of which is null when its prefab is
		// unset. Afterwards, every component on this object that defines OnPickedUp receives it.
		PickedUpSpecific( fx1, fx2 );
		SendMessage( "OnPickedUp", SendMessageOptions.DontRequireReceiver );
	}
	
	//---------------------------------------------------------------
	// Used to differentiate it from pooled fx disabling, as certain objects will never be re-enabled & recycled.
	virtual public void Disable()
	{
		// Only a collected item is deactivated; calling this earlier leaves it active.
		if( pickedUp ){
			gameObject.SetActive( false );
		}
	}
	
	#region on shot event	
	//---------------------------------------------------------------
	public void OnShot( Shootable.OnShotParameters shotParameters )
	{
		// Being shot counts as collecting and uses the normal pickup effects.
		PickedUp();
	}
	#endregion
	#endregion
	
	#region auto pickup
	public void AutoPickup( int dropIndex )
	{
		// Ignored when already collected or when autoPickup is off.
		if( !pickedUp && autoPickup )
		{
			// disable colliders so player wont pick it up yet
			for( int i = 0; i < colliders.Length; i++ ){
				colliders[i].enabled = false;
			}
			autoPickupActive = true;
			// Example: delay 0.2 and step 0.1 give drop index 3 a timer of 0.2 + 3 * 0.1 = 0.5
			// seconds, so successive drops are collected one after another.
			pickupTime = autoPickupDelay + (float)dropIndex * additionalAutoPickupDelay;
		}
	}
	#endregion

	
	//---------------------------------------------------------------
	virtual protected void PickedUpSpecific( GameObject effect1Instance, GameObject effect2Instance )
	{
	}
}
