/*
 * Handles a tank's death, with Awake finding named child transforms and the body rigidbody by
 * recursive search. Awake also caches the body counter, main camera, camera animation, TempFocus
 * and SlowTimeController. OnDamaged reports "panzerschreck" for a bazooka kill when
 * awardPanzerschreck is set. OnKill runs DeathExplosion, which spawns pooled turret and body
 * debris carrying the tank's motion, optional dog effects and an explosion, and counts a body. For
 * a dramatic death with the body on screen, it also focuses the camera on the debris and briefly
 * slows time.
 */
using UnityEngine;

public class CharlieTankDeath : MonoBehaviour {

	public string tankBodyName;
	private Transform tankBody;
	
	public string tankBodyRigidbodyName;

	private Rigidbody tankBodyRigidbody;
	
	public string tankTurretName;
	private Transform tankTurrent;
	
	public string dog1Name;
	private Transform dog1;
	
	public string dog2Name;
	private Transform dog2;
	
	public string explostionPositionNodeName;
	private Transform explosionPosition;
	
	public GameObject bodyDeathEffect;
	public GameObject turretDeathEffect;
	public GameObject explosionEffect;
	public GameObject dog1Effect;
	public GameObject dog2Effect;
	
	public bool dramaticDeath;
	public AnimationClip dramaticCameraAnimation;
	
	public bool awardPanzerschreck;
	
	public Vector3 turretUpVelocity = new Vector3(0,15,0);
	public Vector3 bodyUpVelocity = new Vector3(0,13,0);
	
	public float dramaticSlowTime = 0.1f;
	public float timeScaleTarget = 0.35f;
	public float timeScaleBlendTime = 0.2f;
	
	TempFocus cameraTempFocus;
	private Camera cam;
	private Animation cameraAnimation;
	
	private SlowTimeController slowTimeController;
	
	private StatCounter bodyCounter;
	
	private void Awake(){
		
		this.tankBody = transform.FindChildRecursive(this.tankBodyName);
		this.tankTurrent = transform.FindChildRecursive(this.tankTurretName);
		this.explosionPosition = transform.FindChildRecursive(this.explostionPositionNodeName);
		// Its velocity and angular velocity are what the debris inherits on death.
		this.tankBodyRigidbody = transform.FindChildRecursive(this.tankBodyRigidbodyName).rigidbody;
		
		// Dog names are optional, and an empty name leaves that transform unset.
		if( this.dog1Name != string.Empty ){
			this.dog1 = transform.FindChildRecursive(this.dog1Name);
		}
		
		if( this.dog2Name != string.Empty ){
			this.dog2 = transform.FindChildRecursive(this.dog2Name);
		}
		
		this.bodyCounter = CachedUniqueTagObjectMap.GetObject("BodyCounter").GetComponent<StatCounter>();
		
		cam = CachedUniqueTagObjectMap
			.GetObject("MainCamera")
			.camera;
		
		cameraAnimation = CachedUniqueTagObjectMap
			.GetObject("CameraMovement")
			.animation;
		
		cameraTempFocus = CachedUniqueTagObjectMap
			.GetObject("TempFocus")
			.GetComponent<TempFocus>();
		
		slowTimeController = SlowTimeController.GetInstance();
	}
	
	void OnDamaged(Health.OnDamagedParameters parameters)
	{
		
		if( this.awardPanzerschreck && parameters.killed && parameters.weaponType == PlayerGun.WeaponType.Bazooka )
		{
			InGameAchievementManager.ReportAchievement("panzerschreck");	
		}
	}
	
	
	
	private void OnKill( bool gameOver){	

		this.DeathExplosion();	
	}
	
	private void DeathExplosion(){
		
		GameObject turret = null;
		// Turret debris is optional, and without it only the body is launched and focused.
		if( this.turretDeathEffect != null ){
			turret = ObjectPoolManager.InstantiatePooled(this.turretDeathEffect, this.tankTurrent.position, this.tankTurrent.rotation);
			// Copying the tank's motion makes the debris carry on from how the tank was moving.
			turret.rigidbody.velocity = this.tankBodyRigidbody.velocity;
			turret.rigidbody.angularVelocity = this.tankBodyRigidbody.angularVelocity;
		}
		
		GameObject body = ObjectPoolManager.InstantiatePooled(this.bodyDeathEffect, this.tankBody.position, this.tankBody.rotation);
		body.rigidbody.velocity = this.tankBodyRigidbody.velocity;
		body.rigidbody.angularVelocity = this.tankBodyRigidbody.angularVelocity;
		
		if( this.dog1Effect != null ){
			ObjectPoolManager.InstantiatePooled(this.dog1Effect, this.dog1.position, this.dog1.rotation);
		}
		
		if( this.dog2Effect != null ){
			ObjectPoolManager.InstantiatePooled(this.dog2Effect, this.dog2.position, this.dog2.rotation);
		}
		
		this.bodyCounter.Increment();
		
		Vector3 pos = this.explosionPosition.position;
		ObjectPoolManager.InstantiatePooled( this.explosionEffect, pos, Quaternion.identity );
		
		// VelocityChange ignores mass, so the defaults add exactly 13 units/s upward to the body
		// and 15 to the turret.
		body.rigidbody.AddForce(this.bodyUpVelocity, ForceMode.VelocityChange);
		if(turret != null){
			turret.rigidbody.AddForce(this.turretUpVelocity, ForceMode.VelocityChange);
		}
		
		if( dramaticDeath ){
			
			Vector3 bodyPos = cam.WorldToViewportPoint(this.tankBody.position);
			
			// With offset 0, the body must be strictly inside the viewport.
			float offset = 0f;
			
			if ( bodyPos.x > offset && bodyPos.x < 1f-offset && bodyPos.y > offset && bodyPos.y < 1f-offset ){
				
				if( turret != null ){
					this.cameraTempFocus.StartTempFocus( 2f, 0.4f, new GameObject[2]{body, turret} );
				}
				else{
					this.cameraTempFocus.StartTempFocus( 2f, 0.4f, new GameObject[1]{body} );
				}
				
				// Blends toward timeScaleTarget over timeScaleBlendTime, and the controller then
				// runs SpeedTimeDefault after dramaticSlowTime. Invoke runs on scaled time, so
				// that wait lasts longer in real seconds.
				this.slowTimeController.SetTargetTimeScale( this.timeScaleTarget, this.timeScaleBlendTime );
				this.slowTimeController.Invoke("SpeedTimeDefault", this.dramaticSlowTime );
				
				if( this.dramaticCameraAnimation != null ){
					this.cameraAnimation.CrossFade( this.dramaticCameraAnimation.name );
				}
			}
		}
	}
}
