/*
 * Drives the player's aiming, firing and reloading for whichever gun is attached. Each frame
 * Update gates shooting, reads the first touch, calls Aim to steer two paused animation clips
 * toward the touch point and, while the gun allows, calls ShootRays. ShootRays uses GetRayHitsList
 * to pick targets and then fires instant rays, ballistic projectiles or bullets. Timers started
 * with Invoke chain the phases: AimOver runs after aiming stops and schedules AutoReload, which
 * starts the ReloadCurrentGun coroutine. InitialiseGun swaps guns when equipment changes or ammo
 * runs out, and it cancels any pending reload so that the reload cannot act on the new gun.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class PlayerShooting : MonoBehaviour
{
    public Camera cam;
	
	/// <summary>
	/// Layer masks for the raycasts and sphere casts in GetRayHitsList. The hits they find are
	/// collected into one list and sorted by distance.
	/// </summary>
	public LayerMask playerShootableLayers;
	public LayerMask charlieLayers;
	public LayerMask noAutoAimCharlieLayers;
	public LayerMask dangerBulletLayers;
	
    public GameObject startingGun;
	public GameObject defaultGun;
	
	public bool autoReload = false;
    public bool overrideAimTimeWithAnimationLength = false;
    public AnimationClip recoilDetailAnimation;
    public Animation recoilAnimationNode;
    public AnimationClip aimRotationAnimation;
    public AnimationClip aimRotationPitchAnimation;

    public BulletTracerAnchor bulletTracerAnchor;

    public AnimationClip[] blockingAnimation;
	
	public float bulletRadiusCharlie = 0.5f;
	/// <summary>
	/// Base auto-aim radius. Initialise copies bulletRadiusCharlie into it, and ShootRays
	/// multiplies it by the gun's aim multipliers.
	/// </summary>
	private float platformCorrectedBulletRadius = 0.5f;
	
	public float autoAimRadiusIPadModifier = 0.5f;
	public float autoAimRadiusPCModifier = 0.5f;
	
	public float secondaryBulletRadiusCharlie = 0.5f;
	
    public float bulletForce = 15f;
    public float upForce = 10f;
	
    public Vector3 shotOffset = new Vector3(0, 20, 0);
	
    public float jumpBlockTime = 0.2f;
	
    public bool useStartingGun = true;
	
	/// <summary>
	/// Seconds an aim is held before AimOver fires, unless the override below replaces it.
	/// </summary>
	public float aimTime = 0.5f;
    private float pitchVelocity = 0.0f;
    private float yawVelocity = 0.0f;
	
	private bool jumpingPenalty;
    private bool jumping;
    /// <summary>
    /// Passed with every shot and projectile so that hits can be grouped by spray. ReloadCurrentGun
    /// increments it, so each reload starts a new spray.
    /// </summary>
    private int sprayID;
	
    public struct RayPair
    {
        public Ray aimRay;
        public Ray shotRay;

        public RayPair(Ray aimRay, Ray shotRay)
        {
            this.aimRay = aimRay;
            this.shotRay = shotRay;
        }
    }
	
	private Transform gunAttachNode;
    public string gunAttachNodeName = "Wrist_Right";
	
    private Transform GunAttachNode
    {
        get { return gunAttachNode; }
        set { gunAttachNode = value; }
    }
	
    private InfoMessage infoMessage;
    private Renderer muzzleFlashMaterialRenderer;
    public string muzzleFlashMaterialRendererName = "Hip";

	public string infoMessageReloadText = "Reload";
    public string infoMessageOutOfAmmoText = "Ammo Out";
	
	private bool reloading;
	
	public bool activated = true;
	
    private ComboCounter comboCounter;
    private AccuracyCounter accuracyCounter;
    private PCCustomCursor pcCursor;
    private PlayerGun currentGun;
    public PlayerGun CurrentGun {
        get { return currentGun; } 
    }
    private Health health;
	
	private bool pauseReload = false;

	private bool initialised = false;

    private AnimationState aimRecoilAnimationState;
    private AnimationState aimRotationPitchAnimationState;

    public PlayerAnimation playerAnimation;
	
    public bool bonusBulletsActive;
    private bool heroTimeActive;
    public float spreadFactor = 1f;
    /// <summary>
    /// Normalized times (0 to 1) for the paused yaw and pitch aim clips. A value of 0.5 is the
    /// centred pose, and Update eases the clips toward these values.
    /// </summary>
    private float pitchTarget = 0.5f;
    private float yawTarget = 0.5f;
    public float aimBlendTime = 0.1f;
    public float heroTimeSpreadFactor = 0.2f;

    /// <summary>
    /// Spread multiplier passed to PlayerGun.GetShotRays. Hero time replaces it with
    /// heroTimeSpreadFactor, and leaving hero time restores it to spreadFactor.
    /// </summary>
    private float spread = 1f;

    /// <summary>
    /// Sets the flag before starting the effects, because StartBonusBulletEffects does nothing
    /// unless the flag is set.
    /// </summary>
    public void ActivateBonusBullets()
    {
        bonusBulletsActive = true;
        StartBonusBulletEffects();
    }

    private void StartBonusBulletEffects()
    {
        if (bonusBulletsActive)
        {
            currentGun.bonusAnimationNode.Stop();
            currentGun.bonusAnimationNode.Play(currentGun.BonusAnimationOnName);
        }
    }

    public void DeactivateBonusBullets()
    {
        currentGun.bonusAnimationNode.Stop();
        currentGun.bonusAnimationNode.Play(currentGun.BonusAnimationOffName);
        bonusBulletsActive = false;
    }

    /// <summary>
    /// Only changes the spread used for later shots. Reload timing reads heroTimeActive directly in
    /// AimOver.
    /// </summary>
    public void ActivateHeroTime()
    {
        heroTimeActive = true;
        spread = heroTimeSpreadFactor;
    }

    public void DeactivateHeroTime()
    {
        heroTimeActive = false;
        spread = spreadFactor;
    }

    public bool HeroTimeActive()
    {
        return heroTimeActive;
    }

    public bool BonusBulletsActive()
    {
        return bonusBulletsActive;
    }

    public GameObject CurrentGunPrefab { get { return currentGunPrefab; } }

    /// <summary>
    /// The gun counts as on screen only when its attach node falls inside the 0 to 1 viewport
    /// square and in front of the camera (z not negative). Update refuses to shoot otherwise.
    /// </summary>
    private bool IsOnScreen()
    {
        Vector3 gunViewportPos = cam.WorldToViewportPoint(gunAttachNode.position);
        // Behind us.
        if (gunViewportPos.x < 0 || gunViewportPos.x > 1 || gunViewportPos.y < 0 || gunViewportPos.y > 1 || gunViewportPos.z < 0)
        {
            return false;
        }
        return true;
    }

    private GameObject screenHitEffect;
    public void SetActivated(bool activated)
    {
        this.activated = activated;
    }

    public void HideGun()
    {
        currentGun.gameObject.SetActive(false);
    }

    public void ShowGun()
    {
        currentGun.gameObject.SetActive(true);
        if (bonusBulletsActive)
        {
            Invoke("StartBonusBulletEffects", 0.1f);
        }
    }

    private GameObject currentGunPrefab;
	/// <summary>
	/// Replaces the held gun with an instance of newGun and parents it to the attach node. A gun
	/// that was hidden stays hidden after the swap.
	/// </summary>
	public void InitialiseGun(GameObject newGun)
	{
        // Reads the old gun's visibility before destroying it, so the hidden state can be carried
        // over to the new gun.
        bool wasHidden = false;
        if (currentGun != null)
        {
            wasHidden = !currentGun.gameObject.activeInHierarchy;
            Destroy(currentGun.gameObject);
        }

        // The generic screen-hit effect is loaded from Resources once and reused. It is the
        // fallback when a Shootable supplies no effect of its own.
        if (screenHitEffect == null)
        {
            screenHitEffect = Resources.Load("ScreenHitGenericEffect") as GameObject;
        }

        // Clears the reload state and stops pending reloads and coroutines so that none of them
        // runs against the new gun.
        reloading = false;
        CancelInvoke("AutoReload");
        StopAllCoroutines();
        currentGunPrefab = newGun;
        // The gun is created at the attach node's pose and then parented there, so it follows the
        // wrist without an offset.
        GameObject newGunObject = Instantiate(newGun, GunAttachNode.position, GunAttachNode.rotation) as GameObject;
        currentGun = newGunObject.GetComponent<PlayerGun>();
	    currentGun.SetFlashMaterial(muzzleFlashMaterialRenderer.sharedMaterial);
        newGunObject.transform.parent = GunAttachNode;

        // Each new gun starts with full ammo.
        currentGun.ResetGunAmmo();

        currentGun.SetScreenEffects();

        // Bonus effects are replayed on the new gun because the old gun's effect nodes were
        // destroyed with it.
        if (bonusBulletsActive)
        {
            StartBonusBulletEffects();
        }
        if (wasHidden)
        {
            HideGun();
        }
	}

    /// <summary>
    /// The post-load callback runs Initialise. The equipment event swaps guns at runtime, and
    /// OnDestroy removes both subscriptions so the static event does not keep calling a destroyed
    /// component.
    /// </summary>
    void Awake()
    {
        InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
        Equipment.onEquippedPrefabChanged += OnEquippedPrefabChanged;
    }

    void OnDestroy()
    {
        InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
        Equipment.onEquippedPrefabChanged -= OnEquippedPrefabChanged;
    }

	public void OnPostLoad()
	{
		Initialise();
	}

    /// <summary>
    /// Runs only once, guarded by the flag. If the named wrist child is missing, the gun is
    /// attached to this object's own transform. The equipped weapon takes priority over startingGun
    /// when no gun is held yet.
    /// </summary>
    public void Initialise()
    {
		if (initialised)
		{
			return;
		}
		initialised = true;

        // FindChildRecursive is used by name. The renderer's shared material becomes each gun's
        // muzzle flash material.
        muzzleFlashMaterialRenderer = transform.FindChildRecursive(muzzleFlashMaterialRendererName).renderer;
        GunAttachNode = transform.FindChildRecursive(gunAttachNodeName);
        if (gunAttachNode == null)
        {
            Debug.LogWarning(this.GetType() + ".Initialise(): gun attach node " + gunAttachNodeName + " cannot be found.");
            GunAttachNode = transform;
        }

        // Instantiate the top weapon.
	    if (currentGun == null && useStartingGun)
	    {
	        // If a weapon is equipped, it is used through the same handler as a runtime equipment
	        // change.
	        Equipment weapon = Equipment.GetEquippedEquipment(Equipment.EquipmentType.Weapon);
            if (weapon != null)
            {
                OnEquippedPrefabChanged(weapon);
            }
            else
            {
                InitialiseGun(startingGun);
            }
	    }

        if (cam == null)
        {
			cam = CachedUniqueTagObjectMap.GetObject("MainCamera").GetComponent<Camera>();

            if (cam == null)
            {
                Debug.LogError(this.GetType().ToString() + ".Initialise() There is no camera set");
            }
        }

        if (comboCounter == null)
        {
			GameObject comboCounterObject = CachedUniqueTagObjectMap.GetObject("ComboCounter");
			if (comboCounterObject != null)
			{
				comboCounter = comboCounterObject.GetComponent<ComboCounter>();
			}
        }

		GameObject accuracyCounterObject = CachedUniqueTagObjectMap.GetObject("AccuracyCounter");
        if (accuracyCounterObject != null)
        {
            accuracyCounter = accuracyCounterObject.GetComponent<AccuracyCounter>();
        }

	    if (playerAnimation == null)
        {
            playerAnimation = gameObject.GetComponent<PlayerAnimation>();
        }

        if (playerMovement == null)
        {
            playerMovement = GetComponent<PlayerMovement>();
        }

        if (health == null)
        {
            health = gameObject.GetComponent<Health>();
        }

        if (health == null)
        {
            health = GetComponent<Health>();
        }

        // Both cached animation states are driven in Update, so Update depends on Initialise
        // having run first.
        platformCorrectedBulletRadius = bulletRadiusCharlie;
        aimRecoilAnimationState = recoilAnimationNode[aimRotationAnimation.name];
        aimRotationPitchAnimationState = recoilAnimationNode[aimRotationPitchAnimation.name];
    }

	/// <summary>
	/// Applies one instant-ray hit to a Shootable: effects, the Shot call, and physics force.
	/// wasAccurate is false when shootable is null, and otherwise is read back from the parameters
	/// after Shot.
	/// </summary>
	public void ShootInstantRay(RaycastHit hitInfo, Ray ray, Shootable shootable, int shotCount, GameObject bulletTracer, float damage, float weaponForce, PlayerGun.WeaponType weaponType, Vector3 origin, GameObject screenHitEffect, Vector3 screenHitPosition, float timeSinceShot, bool autoPickupCoins, bool jumped, bool bonusShot, out bool wasAccurate)
	{
	    Vector3 forward = ray.direction;
		
        if (shootable == null)
        {
            wasAccurate = false;
            return;
        }

        // When the target supplies its own screen effect, it plays at the hit point. Otherwise the
        // generic effect plays at screenHitPosition.
        Vector3 effectPosition = hitInfo.point;
        GameObject screenEffectToUse = shootable.GetScreenHitEffect();
        if (screenEffectToUse == null)
        {
            effectPosition = screenHitPosition;
            screenEffectToUse = screenHitEffect;
        }
        // For power weapons that pierce several targets, effects and tracers play only for the
        // first Shootable hit (shotCount 1), or for a head whose Health is still alive.
        if (shotCount == 1 || (shootable.victomType == Shootable.VictomType.Head && shootable.Health != null && shootable.Health.Alive()))
        {
            if (screenEffectToUse != null)
            {
				ObjectPoolManager.InstantiatePooled(screenEffectToUse, effectPosition, Quaternion.identity);
            }
            if (bulletTracer != null)
            {
				GameObject newobj = ObjectPoolManager.InstantiatePooled(bulletTracer, origin, Quaternion.identity);
                newobj.GetComponent<BulletTracer>().SpawnTracer(bulletTracerAnchor, effectPosition, timeSinceShot);
            }
        }

        // shotPower carries shotCount, so later targets in a pierced line receive higher values.
        // For example, the third Shootable on the ray gets 3.
        Shootable.OnShotParameters parameters = new Shootable.OnShotParameters();
        parameters.point = hitInfo.point;
        parameters.direction = forward;
        parameters.damage = damage;
        parameters.countAccuracy = true;
        parameters.sprayID = sprayID;
        parameters.weaponType = weaponType;
        parameters.shotPower = shotCount;
        parameters.autoPickupCoins = autoPickupCoins;
        parameters.jumping = jumped;
        parameters.bonusBulletsActive = bonusShot;

        shootable.Shot(parameters);
        
        wasAccurate = parameters.countedAccuracy;

        // Only non-kinematic rigidbodies on targets that opt in get pushed. The push is an impulse
        // along the ray scaled by bulletForce times the weapon's force, plus an impulse of upForce
        // opposite to gravity.
        if (hitInfo.rigidbody != null && !hitInfo.rigidbody.isKinematic && shootable.useBulletForce)
        {
            hitInfo.rigidbody.AddForceAtPosition(forward * bulletForce * weaponForce, hitInfo.point, ForceMode.Impulse);
            hitInfo.rigidbody.AddForce(Physics.gravity.normalized * -upForce, ForceMode.Impulse);
        }
	}

	/// <summary>
	/// Used for ballistic guns during bonus bullets. A tracer goes straight to the hit, and a
	/// projectile is spawned at the hit point, launched with zero time and exploded at once.
	/// </summary>
	private void ShootInstantBallistic(RaycastHit hitInfo, Shootable shootable, GameObject bulletTracer, PlayerGun.WeaponType weaponType, Vector3 origin)
	{
		if (shootable == null)
        {
            return;
        }
        
        if (bulletTracer != null)
        {
			GameObject newobj = ObjectPoolManager.InstantiatePooled(bulletTracer, origin, Quaternion.identity);
            newobj.GetComponent<BulletTracer>().SpawnTracer(origin, hitInfo.point, currentGun.TimeSinceLastShot);
        }

        GameObject newBallisticObject = ObjectPoolManager.InstantiatePooled(currentGun.projectile, hitInfo.point, Quaternion.identity);
        Ballistic ballistic = newBallisticObject.GetComponent<Ballistic>();
        ballistic.Launch(hitInfo.point, shootable, sprayID, currentGun.weaponType, this, 0f, CanAutoCollectCoins(), playerMovement.Jumped);
        ballistic.Explode();
	}

	private bool CanAutoCollectCoins()
	{
		return true;
	}

	/// <summary>
	/// Spawns a projectile at the muzzle and launches it toward ballisticTarget. The gun's time
	/// since its last shot is passed along.
	/// </summary>
	private void ShootBallistic(Vector3 ballisticTarget, Shootable shootable)
	{
        GameObject newBallisticObject = ObjectPoolManager.InstantiatePooled(currentGun.projectile, currentGun.MuzzleFlashNode.position, Quaternion.identity);
        Ballistic ballistic = newBallisticObject.GetComponent<Ballistic>();
        ballistic.Launch(ballisticTarget, shootable, sprayID, currentGun.weaponType, this, currentGun.TimeSinceLastShot, CanAutoCollectCoins(), playerMovement.Jumped);
	}
	
    /// <summary>
    /// Like ShootBallistic, but launches a PlayerBullet that carries the gun's damage, the base
    /// auto-aim radius, force and recoil.
    /// </summary>
    private void ShootBullet(Vector3 ballisticTarget, Shootable shootable)
    {
        GameObject newBulletObject = ObjectPoolManager.InstantiatePooled(currentGun.projectile, currentGun.MuzzleFlashNode.position, Quaternion.identity);
        PlayerBullet bullet = newBulletObject.GetComponent<PlayerBullet>();
        bullet.LaunchBullet(ballisticTarget, shootable, sprayID, currentGun.weaponType, currentGun.damage, platformCorrectedBulletRadius, currentGun.bulletForce, this, currentGun.BulletRecoil, currentGun.TimeSinceLastShot, CanAutoCollectCoins(), playerMovement.Jumped);
    }

    /// <summary>
    /// Fills rayHitsList with candidate hits for one ray, sorted near to far, and sets
    /// bestGuessDistance to the nearest useful distance. Danger bullets come first. Then sphere
    /// casts on charlieLayers pick the target best aligned with the ray, and a ray is recast toward
    /// it. Without such targets, a plain raycast on playerShootableLayers is used.
    /// </summary>
    public void GetRayHitsList(ref List<RaycastHit> rayHitsList, ref float bestGuessDistance, Ray ray, float length, float autoAimRadius, float spread, bool powerWeapon)
    {
        // Danger bullets are tested at unlimited range, whatever length is given.
        RaycastHit[] dangerBulletHits = Physics.RaycastAll(ray, float.PositiveInfinity, dangerBulletLayers.value);
        if (dangerBulletHits.Length > 0 && currentGun.canShootDangerBullets) // We are aiming at a danger bullet.
        {
            rayHitsList.AddRange(dangerBulletHits);
            rayHitsList.Sort((RaycastHit hit1, RaycastHit hit2) => hit1.distance.CompareTo(hit2.distance));
            bestGuessDistance = rayHitsList[0].distance;
            // Ordinary weapons stop at danger bullets. Power weapons continue and append the other
            // targets after them.
            if (!powerWeapon)
            {
                return; // Stop any further shots on danger bullets.
            }
        }

        // Targets on noAutoAimCharlieLayers use a much smaller radius: autoAimRadius × 0.2 ×
        // max(0.1, 2 − spread). With spread 1 this gives 0.2 of the radius, with spread 0.5 it
        // gives 0.3, and with spread 2 or more it gives 0.02.
        charlieHitsList.Clear();
        charlieHitsList.AddRange(Physics.SphereCastAll(ray, autoAimRadius, length, charlieLayers.value));
        charlieHitsList.AddRange(Physics.SphereCastAll(ray, autoAimRadius * 0.2f * Mathf.Max(0.1f, 2f - spread), length, noAutoAimCharlieLayers.value));
        // Sort by distance.
        charlieHitsList.Sort((RaycastHit hit1, RaycastHit hit2) => hit1.distance.CompareTo(hit2.distance));

        // Only when neither sphere cast found anything is the exact ray used. If that also finds
        // nothing, rayHitsList and bestGuessDistance are left unchanged.
        if (charlieHitsList.Count == 0)
        {
            RaycastHit[] shootableHits = Physics.RaycastAll(ray, length, playerShootableLayers.value);
            rayHitsList.AddRange(shootableHits);
            if (rayHitsList.Count == 0)
            {
                return;
            }
            rayHitsList.Sort((RaycastHit hit1, RaycastHit hit2) => hit1.distance.CompareTo(hit2.distance));
            bestGuessDistance = rayHitsList[0].distance;
            return;
        }

        // Picks the hit whose direction from the ray origin is closest to the ray. The sphere
        // casts can catch several targets, and the nearest one is not necessarily the one aimed
        // at.
        RaycastHit mostAlignedCharlieHit = charlieHitsList[0];
        float highestRegularity = float.MinValue;

        for (int i = 0; i < charlieHitsList.Count; ++i)
        {
            RaycastHit charlieHit = charlieHitsList[i];
            // |cos angle| − 1 lies between −1 and 0, with 0 for a point exactly on the ray. A hit
            // 10 units ahead and 1 unit to the side scores about −0.005.
            float regularity = Mathf.Abs(Vector3.Dot((charlieHit.point - ray.origin).normalized, ray.direction.normalized)) - 1f;
            if (regularity > highestRegularity)
            {
                highestRegularity = regularity;
                mostAlignedCharlieHit = charlieHit;
            }
        }

        bestGuessDistance = mostAlignedCharlieHit.distance;

        // Recasts toward the chosen target so the shot actually travels to it.
        Ray newShootRay = new Ray(ray.origin, (mostAlignedCharlieHit.point - ray.origin).normalized);
        RaycastHit[] alignedShootableHits = Physics.RaycastAll(newShootRay, length, playerShootableLayers.value);
        System.Array.Sort(alignedShootableHits,
                (RaycastHit hit1, RaycastHit hit2) =>
                    {
                        return hit1.distance.CompareTo(hit2.distance);
                    });
        if (alignedShootableHits.Length > 0)
        {
            bestGuessDistance = alignedShootableHits[0].distance;
        }
        // If something else is closer along that recast line, the target is blocked. The list then
        // falls back to all shootable hits on the original ray at unlimited range.
        if (alignedShootableHits.Length > 0 && (alignedShootableHits[0].collider != mostAlignedCharlieHit.collider))
        {
            alignedShootableHits = Physics.RaycastAll(ray, float.PositiveInfinity, playerShootableLayers.value);
            System.Array.Sort(alignedShootableHits,
                (RaycastHit hit1, RaycastHit hit2) =>
                {
                    return hit1.distance.CompareTo(hit2.distance);
                });
        }

        rayHitsList.AddRange(alignedShootableHits);
    }

    RaycastHit[] rayHits;
    /// <summary>
    /// These lists are reused across calls to avoid allocations. Each call clears them before
    /// filling.
    /// </summary>
    List<RaycastHit> charlieHitsList = new List<RaycastHit>(8);
    List<RaycastHit> rayHitsList = new List<RaycastHit>(10);
    /// <summary>
    /// Plays the actual gun discharge: achievement reports per weapon type, the PC cursor shot
    /// effect, the gun's own Fire, and a restarted recoil clip. ShootRays calls it at most once per
    /// call, and only after a Shootable is found.
    /// </summary>
    private void Fire()
    {
        if (currentGun.weaponType == PlayerGun.WeaponType.PistolSilenced)
        {
            InGameAchievementManager.ReportAchievement("bondage", 1);
        }
        else if (currentGun.weaponType == PlayerGun.WeaponType.LightMachineGun)
        {
            InGameAchievementManager.ReportAchievement("rambro", 1);
        }
        else if (currentGun.weaponType == PlayerGun.WeaponType.ChickenLauncher)
        {
            InGameAchievementManager.ReportAchievement("clucking_mad", 1);
        }

		if(pcCursor != null)
		{
			// The cursor effect is skipped for instant-ray guns unless the cursor is set to show
			// it for power weapons.
			if(pcCursor.useForPowerWeapons || currentGun.projectileType != PlayerGun.ProjectileType.InstantRay)
			{
				pcCursor.Shoot();
			}
        }

        currentGun.Fire(bonusBulletsActive, heroTimeActive);

        // The clip is stopped before playing so that rapid shots restart the recoil from the
        // beginning.
        recoilAnimationNode.Stop(recoilDetailAnimation.name);
        recoilAnimationNode.Play(recoilDetailAnimation.name);
	}

	/// <summary>
	/// Performs one trigger pull along aimRay. Bonus bullets make every gun a power weapon and turn
	/// Bullet guns into instant rays. Instant rays resolve each pellet ray on the spot. Other types
	/// resolve the aim ray once and launch every pellet toward the first Shootable found.
	/// </summary>
	private void ShootRays(Ray aimRay)
    {
        // Caps projectile target distance at the furthest active Health, so projectiles are not
        // aimed past every live target.
        float maxDistance = Health.GetFurthestActiveHealthDistance(cam);

        bool hasFiredGun = false;
        PlayerGun.ProjectileType shootingAs = currentGun.projectileType;
        bool powerWeapon = currentGun.powerWeapon;
        if (bonusBulletsActive)
        {
            powerWeapon = true;
            if (shootingAs == PlayerGun.ProjectileType.Bullet)
            {
				shootingAs = PlayerGun.ProjectileType.InstantRay;
            }
        }

		// Bullet guns use their own aim multiplier instead of the auto-aim multiplier.
		float autoAimRadius = platformCorrectedBulletRadius * currentGun.autoAimMultiplier;
		if (shootingAs == PlayerGun.ProjectileType.Bullet)
		{
			autoAimRadius = platformCorrectedBulletRadius * currentGun.bulletAimMultiplier;
		}

        rayHitsList.Clear();
        // Shared by all pellet rays and updated by each GetRayHitsList call.
        float bestGuessDistance = float.MaxValue;

        if (shootingAs == PlayerGun.ProjectileType.InstantRay)
        {
            // This chap gets all the hits
            bool wasAccurateShot = false;
            
			// The gun's recoil value acts as the spread for the no-auto-aim sphere radius in
			// GetRayHitsList.
			float activeSpread = currentGun.BulletRecoil;
            Ray[] shotRays = currentGun.GetShotRays(aimRay, cam, spread, spreadFactor);
            for (int shotIndex = 0; shotIndex < shotRays.Length; ++shotIndex)
            {
                if (accuracyCounter != null) accuracyCounter.AddShot();

                rayHitsList.Clear();
				// Each pellet ray is resolved on its own. Pellets that hit nothing add a shot to
				// the accuracy counter but produce no effects.
				GetRayHitsList(ref rayHitsList, ref bestGuessDistance, shotRays[shotIndex], float.PositiveInfinity, autoAimRadius, activeSpread, powerWeapon);
                if (rayHitsList.Count == 0)
                {
                    continue;
                }

                int shotCount = 0;
                for (int i = 0; i < rayHitsList.Count; ++i)
                {
                    RaycastHit hit = rayHitsList[i];
                    Shootable shootable = hit.collider.gameObject.GetComponent<Shootable>();
                    if (shootable == null)
                    {
                        continue;
                    }
					shotCount++;
                    // The gun only fires its visuals and ammo use once a Shootable is hit. If no
                    // ray meets one, Fire is not called for this pull.
                    if (!hasFiredGun)
                    {
                        Fire();
                        hasFiredGun = true;
                    }
                    float shootingDamage = currentGun.damage;
                    GameObject shootingBulletEffect = currentGun.bulletTracer;
                    // Bonus bullets double the damage and swap in the bonus tracer.
                    if (bonusBulletsActive)
                    {
                        shootingBulletEffect = currentGun.bonusBulletTracer;
                        shootingDamage *= 2;
                    }
                    bool thisShotWasAccurate = false;
                    ShootInstantRay(hit, shotRays[shotIndex], shootable, shotCount, shootingBulletEffect, shootingDamage, currentGun.bulletForce, 
                                    currentGun.weaponType, currentGun.MuzzleFlashNode.position, screenHitEffect,
                                    hit.point, currentGun.TimeSinceLastShot, CanAutoCollectCoins(), playerMovement.Jumped, bonusBulletsActive, out thisShotWasAccurate);
                    wasAccurateShot |= thisShotWasAccurate;
                    // Non-power weapons apply only the nearest Shootable on each pellet ray. Power
                    // weapons pierce through every Shootable in the list.
                    if (!powerWeapon)
                    {
                        break; // Stop firing after the first shot, unless using a power weapon.
                    }
                }
				// After the first pellet, the remaining pellets use the secondary radius, so only
				// the first pellet gets the full auto-aim.
				autoAimRadius = secondaryBulletRadiusCharlie * currentGun.autoAimMultiplier;
            }

            // The achievement is reset when no pellet in this pull counted as accurate.
            if (!wasAccurateShot)
            {
                InGameAchievementManager.ResetAchievement("ace");
            }
        }
        else
        {
            // Projectile guns resolve only the aim ray, passing zero spread (radius factor 0.4)
            // and no piercing. This also sets bestGuessDistance used below.
            GetRayHitsList(ref rayHitsList, ref bestGuessDistance, aimRay, float.PositiveInfinity, autoAimRadius, 0f, false);
            // Closer targets get tighter spread. At distance 100 the multiplier is 0.67, and from
            // about 212 onward it is clamped to 0.3. When nothing was hit, the distance stays
            // float.MaxValue and the multiplier is 0.3.
            float spreadMul = Mathf.Max(1f - bestGuessDistance * 0.0033f, 0.3f); // Better for close range.
            Ray[] shotRays = currentGun.GetShotRays(aimRay, cam, spread * spreadMul, spreadFactor * spreadMul);
            if (rayHitsList.Count == 0)
            {
                return;
            }

            for (int i = 0; i < rayHitsList.Count; ++i)
            {
                RaycastHit hit = rayHitsList[i];
                Shootable shootable = hit.collider.gameObject.GetComponent<Shootable>();
                if (shootable == null)
                {
                    continue;
                }

                if (!hasFiredGun)
                {
                    Fire();
                    hasFiredGun = true;
                }

                // Every pellet is launched at the same Shootable. Its target is the point along
                // the pellet's own ray at the best-guess distance, capped by maxDistance.
                for (int shotIndex = 0; shotIndex < shotRays.Length; ++shotIndex)
                {
                    if (accuracyCounter != null) accuracyCounter.AddShot();

                    switch (shootingAs)
                    {
                        case PlayerGun.ProjectileType.Ballistic:
                            // Bonus bullets make ballistic shots instant: the projectile explodes
                            // at the hit point instead of flying.
                            if (bonusBulletsActive)
                            {
                                ShootInstantBallistic(hit, shootable, currentGun.bonusBulletTracer, currentGun.weaponType, currentGun.MuzzleFlashNode.position);
                            }
                            else
                            {
                                ShootBallistic(shotRays[shotIndex].origin + shotRays[shotIndex].direction * Mathf.Min(bestGuessDistance, maxDistance), shootable);
                            }
                            break;
                        case PlayerGun.ProjectileType.Bullet:
                            ShootBullet(shotRays[shotIndex].origin + shotRays[shotIndex].direction * Mathf.Min(bestGuessDistance, maxDistance), shootable);
                            break;
                    }
                }
                // Projectile types never pierce, so only the first Shootable in the list is used.
                break; // Only hit the first object.
            }
        }
    }

    // Use this for initialization
	void Start()
	{
		// Get the pause menu manager
		GameObject pauseMenu = UIMenuManager.GetInstance().gameObject;
		if (pauseMenu != null)
		{
			// Get the InfoMessage from the pusemenu object
			infoMessage = InfoMessage.GetInstance();
		}
		//get the pc cursor
		if (pauseMenu != null)
		{	
			// Get the Cursor object
			PCCustomCursor[] cursorObjects = pauseMenu.GetComponentsInChildren<PCCustomCursor>(true);
			if (cursorObjects != null && cursorObjects.Length > 0)
			{
				pcCursor = cursorObjects[0];
			}
		}
		
        // Both aim clips are played and then frozen at speed 0, so normalizedTime works as a scrub
        // control. Starting at 0.5 gives the centred pose, and pitch blends at half weight.
        recoilAnimationNode.Play(aimRotationAnimation.name);
        recoilAnimationNode.Play(aimRotationPitchAnimation.name);
        recoilAnimationNode[aimRotationAnimation.name].speed = 0;
        recoilAnimationNode[aimRotationPitchAnimation.name].speed = 0;
        recoilAnimationNode[aimRotationAnimation.name].normalizedTime = 0.5f;
        recoilAnimationNode[aimRotationPitchAnimation.name].normalizedTime = 0.5f;
        pitchTarget = 0.5f;
        yawTarget = 0.5f;
        recoilAnimationNode[aimRotationAnimation.name].weight = 1f;
        recoilAnimationNode[aimRotationPitchAnimation.name].weight = 0.5f;
	}

	PlayerMovement playerMovement;

    /// <summary>
    /// A blocking animation cancels any pending aim end or auto reload. pauseReload records that a
    /// reload was owed, and OnAimOver is still sent so listeners leave the aim state.
    /// </summary>
    private void OnBlockingAnimationStart()
    {
        if (IsInvoking("AutoReload") || IsInvoking("AimOver"))
        {
            if (IsInvoking("AimOver"))
            {
                gameObject.SendMessage("OnAimOver");
            }
            CancelInvoke("AimOver");
            CancelInvoke("AutoReload");
            pauseReload = true;
            yawTarget = 0.5f;
            pitchTarget = 0.5f;
        }
    }

    /// <summary>
    /// Resumes the owed reload as automatic, unless a new aim has started in the meantime.
    /// </summary>
    private void OnBlockingAnimationEnd()
    {
        if (pauseReload && !IsInvoking("AimOver"))
        {
            StartCoroutine(ReloadCurrentGun(true));
            pauseReload = false;
        }
    }

    /// <summary>
    /// Ends an aim: it centres the aim targets, notifies listeners, drops the tracer anchor,
    /// returns to idle unless blocked, and schedules AutoReload.
    /// </summary>
    void AimOver()
    {
		pitchTarget = 0.5f;
        yawTarget = 0.5f;

        CancelInvoke("AimOver");
        gameObject.SendMessage("OnAimOver");

        bulletTracerAnchor.AnchorActive = false;

        if (!playerAnimation.Blocking)
        {
            playerAnimation.CrossFadeAnimation(PlayerAnimation.PlayerAnimationType.Idle, true);
        }

        // Reload delay is the fade length, plus the gun's reload delay when the clip is not empty,
        // plus warm-up times cool-down for guns that reload after cooling. For example, 0.3 + 0.5
        // + 0.5 × 1 = 1.3 seconds, which becomes 0.65 during hero time.
        float reloadTime = playerAnimation.defaultFadeLength;
        if (!currentGun.NeedsReload)
        {
            reloadTime += currentGun.reloadDelay;
            if (currentGun.reloadAfterCoolDown)
            {
                reloadTime += currentGun.WarmUpValue * currentGun.coolDownTime;
            }
        }
        if (heroTimeActive)
        {
            reloadTime *= 0.5f; // Halve the reload delay during hero time
        }


        Invoke("AutoReload", reloadTime);
    }

    void AutoReload()
    {
        if (autoReload)
        {
            StartCoroutine(ReloadCurrentGun(true));
        }
    }

    /// <summary>
    /// Reloads the gun, swapping to defaultGun first when no ammo is left at all. A manual reload
    /// (automaticReload false) sets reloading, which blocks shooting in Update, and first waits for
    /// a warm reload-after-cool-down gun to cool.
    /// </summary>
    IEnumerator ReloadCurrentGun(bool automaticReload)
    {
        // A new spray begins with each reload attempt.
        sprayID++;

        CancelInvoke("AutoReload");
        if (currentGun.CanReload)
        {
            reloading = !automaticReload;
            while(!automaticReload && currentGun.Warm && currentGun.reloadAfterCoolDown)
            {
                yield return null;
            }

            // Out of ammo: the default gun replaces the current one, its name is announced, and
            // the out-of-ammo message is hidden.
            if (currentGun.TotalAmmoLeft <= 0)
            {
                InitialiseGun(defaultGun);
                if (infoMessage != null)
                {
                    infoMessage.QueueDisplay(currentGun.displayName, false);
                    infoMessage.HideMessage(infoMessageOutOfAmmoText);
                }
            }
            else if (infoMessage != null)
            {
                infoMessage.HideMessage(infoMessageReloadText);
            }

            // The reload animation is skipped once the level has ended. A long reload plays the
            // clip a second time in full after a half-length wait.
            currentGun.Reload();
            if (!ChopperReached.levelEnded)
            {
                float reloadTime = playerAnimation.CrossFadeAnimation(PlayerAnimation.PlayerAnimationType.Reload, false);
                yield return new WaitForSeconds(reloadTime * 0.5f);
                if (currentGun.longReload)
                {
                    yield return null;
                    reloadTime = playerAnimation.CrossFadeAnimation(PlayerAnimation.PlayerAnimationType.Reload, false);
                    yield return new WaitForSeconds(reloadTime);
                }
            }
            reloading = false;
        }
    }

    private bool PlayerWantsToShoot(InputData input)
    {
		// True for a fresh, unprocessed touch that is beginning, held or moving.
		return !input.processed && (input.phase == TouchPhase.Began || input.phase == TouchPhase.Stationary || input.phase == TouchPhase.Moved);
    }

    /// <summary>
    /// Starts or extends an aim at a screen point. The yaw and pitch targets are the viewport
    /// offset from the gun plus 0.5. For example, a touch at x 0.8 with the gun at x 0.5 gives a
    /// yaw of 0.8.
    /// </summary>
    private void Aim(Vector3 aimAtScreenLocation)
    {
        CancelInvoke("AutoReload");
        Vector3 aimViewportPos = cam.ScreenToViewportPoint(aimAtScreenLocation);
        Vector3 gunViewportPos = cam.WorldToViewportPoint(gunAttachNode.position);
        yawTarget = aimViewportPos.x - gunViewportPos.x + 0.5f;
        pitchTarget = aimViewportPos.y - gunViewportPos.y + 0.5f;

		float aimingTime = aimTime;
        float animationAimTime = 0f;
        // The tracer anchor is active only while running.
        if (playerMovement.State == PlayerMovement.MovementState.Run) // We are running.
        {
            bulletTracerAnchor.AnchorActive = true;
        }
        else
        {
            bulletTracerAnchor.AnchorActive = false;
        }

        if (jumping)
        {
            if (playerAnimation.CurrentAnimation != PlayerAnimation.PlayerAnimationType.JumpShoot)
            {
                playerAnimation.PlayAnimation(PlayerAnimation.PlayerAnimationType.JumpShoot, true, true);
                playerAnimation.Sample();
            }
        }
        else if (playerAnimation.CurrentAnimation != PlayerAnimation.PlayerAnimationType.Aim && playerAnimation.CurrentAnimation != PlayerAnimation.PlayerAnimationType.Cartwheel)
        { 
            playerAnimation.PlayAnimation(PlayerAnimation.PlayerAnimationType.Aim, true, false);
            playerAnimation.Sample();
        }
        // animationAimTime is 0 here, so the override leads to the snap branch below with a
        // one-second hold.
        if (overrideAimTimeWithAnimationLength)
        {
            aimingTime = animationAimTime;
        }

        // OnAim is sent only when a new aim begins. Re-aiming during an aim just extends it.
        if (IsInvoking("AimOver"))
        {
            CancelInvoke("AimOver");
        }
        else
        {
            gameObject.SendMessage("OnAim");
        }

        // A zero aim time snaps the clips straight to the targets instead of easing.
        if (aimingTime <= 0f)
        {
            recoilAnimationNode[aimRotationAnimation.name].normalizedTime = yawTarget;
            recoilAnimationNode[aimRotationPitchAnimation.name].normalizedTime = pitchTarget;
            aimingTime = 1f;
        }

        if (currentGun.MuzzleFlashNode != null)
        {
            bulletTracerAnchor.transform.position = currentGun.MuzzleFlashNode.position;
        }
        // Each call pushes AimOver back, so holding fire keeps the aim active.
        Invoke("AimOver", aimingTime);
    }

    /// <summary>
    /// On death, it refills the gun, snaps the aim to centre, cancels the timers and disables this
    /// component. OnRespawnAnimationOver enables it again.
    /// </summary>
    void OnKill(bool gameOver)
    {
        if (currentGun != null)
        {
            currentGun.ResetGunAmmo();
        }

        yawTarget = 0.5f;
        pitchTarget = 0.5f;
        recoilAnimationNode[aimRotationAnimation.name].normalizedTime = yawTarget;
        recoilAnimationNode[aimRotationPitchAnimation.name].normalizedTime = pitchTarget;
        recoilAnimationNode.Sample();
        CancelInvoke("AutoReload");
        CancelInvoke("AimOver");
        enabled = false;
        useStartingGun = true;
    }

    public void OnRespawn(bool replenishHealth)
    {
        if (currentGun != null)
        {
    		// Top-up the clip instead of leaving it emptyish.
    		currentGun.ResetGunAmmo();
        }
    }

    /// <summary>
    /// AimOver is called to schedule the normal auto reload after respawning.
    /// </summary>
    void OnRespawnAnimationOver()
    {
        enabled = true;
        AimOver();
    }
	
    /// <summary>
    /// Compares the player's current clip against the blocking list by reference.
    /// </summary>
    private bool IsPlayingAShootBlockingAnimation()
    {
        for (int i = 0; i < blockingAnimation.Length; i++)
        {
            if (playerAnimation.animationNode.clip == blockingAnimation[i])
            {
                return true;
            }
        }
        return false;
    }
	
    // Update is called once per frame
    void Update()
    {
		// While inactive, dead, off screen or playing a blocking animation, no input is read, and
		// the gun is told it stopped shooting.
		if (!activated || !health.Alive() || !IsOnScreen() || IsPlayingAShootBlockingAnimation())
        {
            currentGun.StoppedShooting();
            return;
        }
        List<InputData> inputData = InputManager.inputData;
		
        // The reload or out-of-ammo prompt is shown every frame the clip is empty.
        bool needsReload = currentGun.NeedsReload;
        if (needsReload && infoMessage != null)
        {
			string message = infoMessageReloadText;
			if(currentGun.TotalAmmoLeft <= 0)
			{
				message = infoMessageOutOfAmmoText;
			}
            infoMessage.Display(message, false, false);
        }

        // Only the first touch is used. Shooting is blocked while reloading and during the short
        // jump penalty.
        if (inputData.Count >= 1 && !reloading && !jumpingPenalty)
        {
            InputData input = inputData[0];
            if (currentGun.ShouldFire(input))
            {
            	Aim(input.position);
                
                currentGun.WarmUp();
                if (currentGun.NeedsReload)
                {
                	currentGun.FireEmpty(heroTimeActive);
                }
				else
				{
					// Fires repeatedly in the same frame for as long as the gun allows it and has
					// ammo left.
					while(currentGun.CanFire(input, heroTimeActive) && !currentGun.NeedsReload)
					{
						ShootRays(cam.ScreenPointToRay(input.position));
					}
				}
                // While the trigger is held, the empty-clip reload branch below is not taken.
                needsReload = false;
            }
        }
        else if (needsReload && !reloading)
        {
            // Releasing with an empty clip ends the aim and starts a manual reload.
            currentGun.StoppedShooting();
            AimOver();
            StartCoroutine(ReloadCurrentGun(false));
        }
        else
        {
            currentGun.StoppedShooting();
        }

        // SmoothDamp eases the frozen aim clips toward their targets over aimBlendTime.
        aimRecoilAnimationState.normalizedTime = Mathf.SmoothDamp(aimRecoilAnimationState.normalizedTime, yawTarget, ref yawVelocity, aimBlendTime);
        aimRotationPitchAnimationState.normalizedTime = Mathf.SmoothDamp(aimRotationPitchAnimationState.normalizedTime, pitchTarget, ref pitchVelocity, aimBlendTime);
    }

    /// <summary>
    /// Re-centres the aim pose when disabled. The null check covers a disable during teardown.
    /// </summary>
    void OnDisable()
    {
        yawTarget = 0.5f;
        pitchTarget = 0.5f;
        if (recoilAnimationNode != null)
        {
            recoilAnimationNode[aimRotationAnimation.name].normalizedTime = yawTarget;
            recoilAnimationNode[aimRotationPitchAnimation.name].normalizedTime = pitchTarget;
        }
    }

    /// <summary>
    /// Jumping blocks shooting for jumpBlockTime seconds. jumping stays true until OnGrounded and
    /// selects the jump-shoot animation in Aim.
    /// </summary>
    void OnJump()
	{
		jumpingPenalty = true;
        jumping = true;
        Invoke("JumpPenaltyOver", jumpBlockTime);
    }

    void JumpPenaltyOver()
	{
		jumpingPenalty = false;
    }

    void OnGrounded()
    {
        jumping = false;
    }

    void OnEnable()
    {
        if (currentGun != null)
        {
    		// Top-up the clip instead of leaving it emptyish.
    		currentGun.ResetGunAmmo();
        }
    }

    /// <summary>
    /// A weapon change swaps the gun.
    /// </summary>
    private void OnEquippedPrefabChanged(Equipment equipment)
    {
        if (equipment.equipementType == Equipment.EquipmentType.Weapon)
        {
            InitialiseGun(equipment.EquipmentPrefab);
        }
        // We need to set up the effects gameobject each time the kevlar changes
        // this is because we restore the kevlar when reviving
        if (equipment.equipementType == Equipment.EquipmentType.Kevlar) {
            // currentGun must already exist here, so a Kevlar change before any gun is created
            // would fail on it.
            currentGun.SetFlashMaterial(muzzleFlashMaterialRenderer.sharedMaterial);
        }
    }
}
