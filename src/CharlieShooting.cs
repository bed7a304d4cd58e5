/*
 * Drives an enemy's firing in sprays, with PrepareShot, filtered by prepareShotIndex, calling
 * PrepareShotInternal. PrepareShotInternal decides whether the shot is a danger shot, shows a
 * warning for it, schedules ShootDanger or ShootHarmless with Invoke after shotDelay, then counts
 * down the spray and reschedules itself. A danger warning stays parented to dangerEffectSpawn
 * until firing, when it moves to the dynamic bin and is handed to the bullet. Difficulty from
 * GameModeManager shortens the warning delay and raises the danger chance. OnKill cancels pending
 * invokes and removes any warning still shown.
 */
using UnityEngine;

public class CharlieShooting : MonoBehaviour {	

	public GameObject target;
	public GameObject heroNode;
	public Transform bulletSpawn;
	public GameObject bulletPrefab;
	public GameObject dangerEffect;
	public Transform dangerEffectSpawn;
	public GameObject dangerBulletPrefab;
	public Vector3 inaccuracy = Vector3.zero;
	public float dangerShotPercentage;
	public int maxBulletsPerSpray = 1;
	public int minBulletsPerSpray = 1;
	public int bulletsPerBurst = 1;
	public float bulletsPerSecond = 1f;
	public GameObject muzzleFlashEffect;
	public AnimationClip shootDetailAnimation;
	public bool firstShotAlwaysDangerShot;
	public float bulletSpawnRotation;			// Rotates the projectile when spawned.

	private PlayerMovement playerMovement;

	/// <summary>
	/// Shots left in the current spray, rerolled in Awake and at each spray end between
	/// minBulletsPerSpray and maxBulletsPerSpray inclusive.
	/// </summary>
	private int bulletsLeftInSpray = 1;
	/// <summary>
	/// Lead time before the first shot of a spray, set to 0 for the rest of that spray.
	/// </summary>
	private float shotDelay;
	public float dangerEffectLength = 0.5f;
	
	/// <summary>
	/// A value of 0 lets PrepareShot accept any index, and any other value accepts only an equal
	/// index.
	/// </summary>
	public int prepareShotIndex = -1;

	private Transform dynamicBin;
	private GameObject dangerEffectInstance;
	private bool hadDangerEffect;
	private Camera cam;
	private float modeDifficultyScale = 1f;
	private bool hasShot;
	/// <summary>
	/// Allows a random danger shot only on the first shot of each spray.
	/// </summary>
	private bool canDangerShoot = true;
	
	public bool HadDangerEffectOnDeath {
		get { return dangerEffectInstance != null || hadDangerEffect; }
	}

	public bool HasShot {
		get { return hasShot; }
	}

	private void Awake() {
		
		if (shootDetailAnimation != null && base.animation[shootDetailAnimation.name] == null) {
			base.animation.AddClip(shootDetailAnimation, shootDetailAnimation.name);
		}

		if( shootDetailAnimation != null ) {
			// Layer 1 lets the shoot detail clip play over base-layer animations.
			base.animation[shootDetailAnimation.name].layer = 1;
		}

		if (bulletSpawn == null) {
			bulletSpawn = this.gameObject.transform.FindChild("BulletSpawn");
			if (bulletSpawn == null) {
				Debug.LogError("CharlieShooting.Start() There is no locatator to spawn bullets.");			
			}
		}
		
		if (bulletPrefab == null) {
			bulletPrefab = Resources.Load("DefaultBullet") as GameObject;
		}
		
		if (target == null) {
			GameObject aimNode = CachedUniqueTagObjectMap.GetObject("CharlieAimNode");
			if (aimNode != null) {
				target = aimNode;
			} else {
				Debug.LogError("CharlieShooting.Start() There is no target.");					
			}
		}

		if (heroNode == null) {
			GameObject heroPlayer = CachedUniqueTagObjectMap.GetObject("Player");
			if (heroPlayer != null) {
				heroNode = heroPlayer;
			} else {
				Debug.LogError("CharlieShooting.Start() There is no heroNode.");			
			}

			playerMovement = heroNode.GetComponent<PlayerMovement>();
		}
		
		if(cam == null) {
			cam = CachedUniqueTagObjectMap.GetObject("MainCamera").GetComponent<Camera>();
		
			if(cam == null) {
				Debug.LogError("CharlieShooting::Start() There is no camera set");
			}
		}
		
		if (dynamicBin == null && DynamicBin.InstanceExists()) {
			dynamicBin = DynamicBin.GetInstance().transform;
		}
		
		// The int overload of Random.Range excludes its maximum, hence the +1, so min 1 and max 3
		// give 1, 2 or 3.
		this.bulletsLeftInSpray = Random.Range( minBulletsPerSpray, maxBulletsPerSpray + 1 );
		if (bulletsPerSecond <= 0f) {
			Debug.LogError("CharlieShooting.Start() bulletsPerSecond must be > 0.");
			bulletsPerSecond = 1f;
		}

		this.canDangerShoot = true;
		this.shotDelay = GetShotDelay();
	}
	
	private float GetShotDelay() {
		// Difficulty trims the delay, capped at 60% of dangerEffectLength: length 0.5 with
		// difficulty 10 gives 0.5 - min(0.3, 0.1) = 0.4, and difficulty 50 gives 0.5 - 0.3 = 0.2.
		return dangerEffectLength - Mathf.Min(dangerEffectLength * 0.6f, GameModeManager.GetDifficultyCount() / 100f);
	}
	
	private void PrepareShotInternal() {
	
		if( enabled == false ){
			return;
		}

        bool isDangerShot = IsDangerShot();
		// Later shots in this spray cannot roll a danger shot.
		canDangerShoot = false;

		// only fires a shot at all if within the screen
		if( IsOnScreen( this.dangerEffectSpawn.position ) ){
			// The forced first danger shot is used up only by a shot that is actually on screen.
			firstShotAlwaysDangerShot = false;
			if ( isDangerShot ) {
				SpawnDangerShotWarning();	
				Invoke("ShootDanger", shotDelay);
			} else {
				Invoke("ShootHarmless", shotDelay);
			}
		}
		
		// Off-screen shots still use up the spray.
		bulletsLeftInSpray--;
		if( bulletsLeftInSpray > 0 ){
			// The next shot waits for the warning delay plus one fire interval, so shotDelay 0.4
			// at 2 bullets per second gives 0.9s. After that shotDelay is 0, so the remaining
			// shots come 0.5s apart and fire with no lead time.
			Invoke("PrepareShotInternal", shotDelay + 1f/bulletsPerSecond);	
			shotDelay = 0f;
		}else{
			// When the spray is done, this rerolls its length, allows danger again and restores
			// the delay for the next PrepareShot.
			bulletsLeftInSpray = Random.Range( minBulletsPerSpray, maxBulletsPerSpray + 1 );
			this.canDangerShoot = true;
			this.shotDelay = GetShotDelay();
		}	
	}
	
	private void PrepareShot(int index) {
		if (this.prepareShotIndex != 0 && this.prepareShotIndex != index) {
			return;
		}

		PrepareShotInternal();
	}
	
	private bool IsOnScreen(Vector3 point) {
	
		Vector3 viewportPosition = cam.WorldToViewportPoint(point);
			
		// Edges count as on screen, and only x and y are tested.
		if( viewportPosition.x < 0f || viewportPosition.x > 1f || viewportPosition.y < 0f || viewportPosition.y > 1f ){
			return false;
		}
		
		return true;
	}

	private bool IsDangerShot() {
		// The chance grows with difficulty, e.g. 0.2 with difficulty 2 and scale 1 gives 0.2 * 3 =
		// 0.6, while firstShotAlwaysDangerShot bypasses both the roll and canDangerShoot.
		bool isDangerShot = ((Random.value < dangerShotPercentage * (1f + (GameModeManager.GetDifficultyCount() * this.modeDifficultyScale))) && canDangerShoot)
					|| firstShotAlwaysDangerShot;

		// don't danger shoot if there already is a danger shot on screen.
        if (dangerEffectInstance != null) {
			isDangerShot = false;
		}

        return isDangerShot;
    }

	private void SpawnDangerShotWarning() {
		if (dangerEffectInstance != null) {
			Debug.LogError("Danger effect is still in use but a new one is about to be spawned");
			SafelyRemoveDangerEffect();
		}

		if (enabled == true && dangerEffect != null) {
			this.canDangerShoot = false;
			// The pooled effect needs a FollowXYZ component, which is turned off because the
			// effect is parented to the spawn instead.
			dangerEffectInstance = ObjectPoolManager.InstantiatePooled(dangerEffect, dangerEffectSpawn.position, Quaternion.identity);
			FollowXYZ follow = dangerEffectInstance.GetComponent<FollowXYZ>();
			follow.enabled = false;
			
			// parent transform for the effect.
			dangerEffectInstance.transform.parent = dangerEffectSpawn;
			dangerEffectInstance.transform.localScale = Vector3.one;
		}
	}
	
	private void ShootDanger() {
		// Rechecks the screen at fire time, since the shooter can move off it during the delay.
		if (enabled == true && IsOnScreen(dangerEffectSpawn.position) && dangerBulletPrefab != null) {
			if (muzzleFlashEffect != null) {
				GameObject muzzleFlash = ObjectPoolManager.InstantiatePooled(muzzleFlashEffect, bulletSpawn.position, bulletSpawn.rotation);
				muzzleFlash.transform.parent = bulletSpawn;
			}

			// Spawn danger bullet.
			GameObject dangerBullet = SpawnBullet(dangerBulletPrefab, true);

			// Set the bullet to be affeced by the danger warning for hit detection.
			if (dangerEffectInstance != null) {
				// Moving the warning to the dynamic bin detaches it from the shooter, and clearing
				// the field means OnKill no longer removes it.
				dangerEffectInstance.transform.parent = dynamicBin;
				dangerEffectInstance.transform.localScale = Vector3.one;
				dangerBullet.GetComponent<CharlieBullet>().SetDangerEffect(dangerEffectInstance);
				dangerEffectInstance = null;
			}

			// Spawn the remaining normal bullets of the burst.
			for (int i = 1; i < bulletsPerBurst; ++i) {
				SpawnBullet(bulletPrefab, false);
			}
		} else if (dangerEffectInstance != null) {
			// Remove danger effect if no bullet is spawned.
			dangerEffectInstance.transform.parent = null;
			ObjectPoolManager.DestroyPooled(dangerEffectInstance);
			dangerEffectInstance = null;
		}
	}

	private void ShootHarmless() {
		if (enabled == true && bulletPrefab != null) {
			if (muzzleFlashEffect != null) {
				GameObject muzzleFlash = ObjectPoolManager.InstantiatePooled(muzzleFlashEffect, bulletSpawn.position, bulletSpawn.rotation);
				muzzleFlash.transform.parent = bulletSpawn;
			}

			// Spawn normal bullets.
			for (int i = 0; i < bulletsPerBurst; ++i) {
				SpawnBullet(bulletPrefab, false);
			}
		}
	}

	private GameObject SpawnBullet(GameObject bulletTemplate, bool dangerShot) {
		GameObject projectile = ObjectPoolManager.InstantiatePooled(bulletTemplate, bulletSpawn.position, bulletSpawn.rotation);

		if (projectile != null) {
			projectile.SetActive(true);
			Vector3 targetPosition = target.transform.position;
			if (!dangerShot) {
				// Only harmless bullets scatter, by up to ±inaccuracy in x and z and only upward
				// by up to inaccuracy.y.
				targetPosition += new Vector3(UnityEngine.Random.Range(-inaccuracy.x, inaccuracy.x), UnityEngine.Random.Range(0f, inaccuracy.y), UnityEngine.Random.Range(-inaccuracy.z, inaccuracy.z));
			}

			projectile.GetComponent<CharlieBullet>().ShootAt(targetPosition, heroNode.rigidbody.velocity, playerMovement);
			// Counter-rotates the projectile around its local forward axis.
			projectile.transform.Rotate(Vector3.forward, -bulletSpawnRotation, Space.Self);

			if (shootDetailAnimation != null) {
				// Stop then Play restarts the clip from the beginning on every bullet.
				base.animation.Stop(shootDetailAnimation.name);
				base.animation.Play(shootDetailAnimation.name);
			}

			this.hasShot = true;
		}

		return projectile;
	}

	private void SafelyRemoveDangerEffect() {
		if (dangerEffectInstance != null) {
			//safely remove the danger article from the danger spawn.
			if (dangerEffectInstance.transform.parent == dangerEffectSpawn) {
				dangerEffectInstance.transform.parent = null;
			}

			// Inactive instances are not passed to DestroyPooled.
			if(dangerEffectInstance.activeInHierarchy){
				ObjectPoolManager.DestroyPooled(dangerEffectInstance);
			}
		}

		dangerEffectInstance = null;
	}

	private void OnKill(bool gameOver) {

		// Stops pending shots and the spray loop.
		CancelInvoke();

		if (dangerEffectInstance != null) {
			SafelyRemoveDangerEffect();
			// Recorded so HadDangerEffectOnDeath stays true after the instance is cleared.
			hadDangerEffect = true;
		}
	}

	public bool IsShooting(){
		// True only while the next shot of a spray is scheduled, and false between sprays.
		return this.IsInvoking("PrepareShotInternal");
	}
}
