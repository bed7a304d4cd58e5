/*
 * Runs one player weapon's firing cycle: stats loaded from saved upgrade levels, clip and reserve
 * ammo kept in StatCounter components, fire timing with warm-up and hero-time scaling, spread that
 * grows with recoil, and muzzle flash and sound effects. Awake runs SetWeaponDetail and also
 * assigns it as the Store upgrade callback, so an upgrade rebuilds stats, effects and ammo. A
 * caller checks CanFire, then uses GetShotRays and Fire, or FireEmpty when the clip is empty, and
 * calls StoppedShooting when input ends. WarmUp must be called on each frame the trigger is held,
 * because LateUpdate treats any other frame as cooling down and recovers recoil.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerGun : MonoBehaviour {
	public string displayName = "PISTOL";
	public string storeItemID = "pistol";
	public WeaponType weaponType;
	public int level;
	public bool powerWeapon;
	public int clipsLeft;
	public bool automatic;
	public float burstSpread;
 	public float spread;
 	private float bulletRecoil;
 	public float minSpread;
	public float damage = 1.0f;
	private float fireInterval = 0.25f;
	public int roundsPerClip = 30;
	public float rateOfFire = 4.0f;
	public bool infinateAmmo = true;
	public int burstNumber = 1;
	public float recoilPercentagePerBullet = 0.3f;
	public float recoilRecoverySpeed = 1;
	public bool longReload = false;
	public float reloadDelay = 0.3f;
	public float autoAimMultiplier = 1;
	public float bulletAimMultiplier = 2;
	public GameObject pickUp;
	public float bulletForce = 1;
	public bool canShootDangerBullets = true;
	// In seconds to reach normal fire speed from stationary.
	// If set to zero, fire speed specified by rateOfFire will be used.
	public float warmUpTime;
	// In seconds to return from normal speed to stationary fire speed.
	// If set to zero, weapon will instantly be shooting at its stationary rate.
	public float coolDownTime;
	public bool reloadAfterCoolDown;
	/// <summary>
	/// Warm-up progress, clamped to 0..1; it picks the fire interval, the warm-up audio pitch and
	/// volume, and the warm-up animation speed.
	/// </summary>
	private float warmUp;
	/// <summary>
	/// Frame of the last WarmUp call, read by WarmingUp.
	/// </summary>
	private int lastWarmUpFrame;

	private StatCounter reserveAmmoLeft;
	private StatCounter clipAmmoLeft;
	/// <summary>
	/// Time slot of the most recent shot; while shooting it advances by one interval per shot, so
	/// the cadence does not drift with frame timing.
	/// </summary>
	private float lastFired;
	/// <summary>
	/// Lets a semi-automatic gun take only one tap per frame, and stops the fire sound playing
	/// twice in one frame.
	/// </summary>
	private int lastFiredFrame;
	public GameObject muzzleFlashEffect;

	public Texture screenHitTexture;
	public Material screenHitMaterial;

	public Texture charlieHitTexture;
	public Texture charlieHitHeadTexture;
	public Material charlieHitMaterial;

	public AudioClip fireSound;
	public AudioSource[] fireSources;
	/// <summary>
	/// Picks which entry of fireSources plays each shot, round-robin.
	/// </summary>
	private int shotCount;
	public AudioClip emptyFireSound;
	public AudioClip reloadSound;
	public AudioSource reloadSource;
	public AudioSource warmUpAudio;
	public AnimationClip warmUpAnimation;

	public AnimationClip muzzleFlashLightAnimation;
	public Color muzzleFlashLightColour;
	public string muzzleFlashColourVariableName;

	public Texture muzzleFlashTexture;
	public Texture muzzleFlashTextureDeluxe;
	private Texture muzzleFlashTextureRuntime;
	public string flashTextureVariableName;
	public AudioClip bonusBulletSound;

	public Animation bonusAnimationNode;
	public AnimationClip bonusAnimationOn;
	public AnimationClip bonusAnimationOff;
	private string bonusAnimationOnName;
	private string bonusAnimationOffName;

	public float warmUpMinPitch = 1.0f;
	public float warmUpMaxPitch = 1.0f;
	
	public bool Warm
	{
		get { return warmUp > 0.0f; }
	}
	
	public float BulletRecoil
	{
		get
		{
			return bulletRecoil;
		}
	}
	
	public float WarmUpValue
	{
		get { return warmUp; }
	}
	
	public float LastFired
	{
		get { return lastFired; }
	}

	public float TimeSinceLastShot
	{
		get { return Time.time - lastFired; }
	}

	public string BonusAnimationOnName
	{
		get
		{
			return bonusAnimationOnName;
		}
	}

	public string BonusAnimationOffName
	{
		get
		{
			return bonusAnimationOffName;
		}
	}

	public Transform MuzzleFlashNode
	{
		get
		{
			return muzzleFlashNode;
		}
	}
	
	public string muzzleFlashLocatorName = "MuzzleFlash_Locator";

	public enum ProjectileType
	{
		InstantRay,
		Ballistic,
		Bullet,
	}

	public ProjectileType projectileType;
	public GameObject projectile;
	public GameObject bulletTracer;
	public GameObject bonusBulletTracer;
	
	private string cachedMuzzleFlashAnimationName = string.Empty;
	private string cachedWarmUpAnimationName = string.Empty;
	
	public void Awake()
	{
		// Registers this method as the store's upgrade handler, so bought upgrades rerun the stat,
		// effect and ammo setup below.
		Store.onUpgradeWeapon = SetWeaponDetail;
		SetWeaponDetail();
	}

	
	/// <summary>
	/// Each case reads the saved upgrade level for its weapon, defaulting to 0, and takes rate of
	/// fire, damage and rounds per clip from the table row's x, y and z. Weapon types without a
	/// case keep their inspector values.
	/// </summary>
	void SetWeaponDetail()
	{
		switch( weaponType )
		{
		case WeaponType.Pistol:	
			this.rateOfFire = NewDate.PistolProperty[PlayerPrefs.GetInt("PistolPropertyLevel", 0)].x;
			this.damage = NewDate.PistolProperty[PlayerPrefs.GetInt("PistolPropertyLevel", 0)].y;
			this.roundsPerClip =(int) NewDate.PistolProperty[PlayerPrefs.GetInt("PistolPropertyLevel", 0)].z;
			break;
		case WeaponType.Shotgun:	
			this.rateOfFire = NewDate.ShotgunProperty[PlayerPrefs.GetInt("ShotgunPropertyLevel", 0)].x;
			this.damage = NewDate.ShotgunProperty[PlayerPrefs.GetInt("ShotgunPropertyLevel", 0)].y;
			this.roundsPerClip =(int) NewDate.ShotgunProperty[PlayerPrefs.GetInt("ShotgunPropertyLevel", 0)].z;
			break;
		case WeaponType.Uzi:
			this.rateOfFire = NewDate.UziProperty[PlayerPrefs.GetInt("UziPropertyLevel",0)].x;
			this.damage = NewDate.UziProperty[PlayerPrefs.GetInt("UziPropertyLevel",0)].y;
			this.roundsPerClip =(int) NewDate.UziProperty[PlayerPrefs.GetInt("UziPropertyLevel",0)].z;
			break;
		case WeaponType.P90:
			this.rateOfFire = NewDate.SG90Property[PlayerPrefs.GetInt("SG90PropertyLevel",0)].x;
			this.damage = NewDate.SG90Property[PlayerPrefs.GetInt("SG90PropertyLevel",0)].y;
			this.roundsPerClip =(int) NewDate.SG90Property[PlayerPrefs.GetInt("SG90PropertyLevel",0)].z;
			break;
		case WeaponType.Rifle:
			this.rateOfFire = NewDate.RifleProperty[PlayerPrefs.GetInt("RiflePropertyLevel", 0)].x;
			this.damage = NewDate.RifleProperty[PlayerPrefs.GetInt("RiflePropertyLevel", 0)].y;
			this.roundsPerClip = (int)NewDate.RifleProperty[PlayerPrefs.GetInt("RiflePropertyLevel", 0)].z;
			break;
		case WeaponType.LightMachineGun:
			this.rateOfFire = NewDate.LightGunProperty[PlayerPrefs.GetInt("LightGunPropertyLevel",0)].x;
			this.damage = NewDate.LightGunProperty[PlayerPrefs.GetInt("LightGunPropertyLevel",0)].y;
			this.roundsPerClip =(int) NewDate.LightGunProperty[PlayerPrefs.GetInt("LightGunPropertyLevel",0)].z;
			break;
		case WeaponType.AutomaticGrenadeLauncher:
			this.rateOfFire = NewDate.AutoLauncherProperty[PlayerPrefs.GetInt("AutoLauncherPropertyLevel",0)].x;
			this.damage = NewDate.AutoLauncherProperty[PlayerPrefs.GetInt("AutoLauncherPropertyLevel",0)].y;
			this.roundsPerClip =(int) NewDate.AutoLauncherProperty[PlayerPrefs.GetInt("AutoLauncherPropertyLevel",0)].z;
			break;
		case WeaponType.PlasmaRifle:
			this.rateOfFire = NewDate.PlasmaProperty[PlayerPrefs.GetInt("PlasmaPropertyLevel",0)].x;
			this.damage = NewDate.PlasmaProperty[PlayerPrefs.GetInt("PlasmaPropertyLevel",0)].y;
			this.roundsPerClip =(int) NewDate.PlasmaProperty[PlayerPrefs.GetInt("PlasmaPropertyLevel",0)].z;
			break;
		case WeaponType.ChickenLauncher:
			this.rateOfFire = NewDate.ChickenLauncherProperty[PlayerPrefs.GetInt("ChickenLauncherPropertyLevel",0)].x;
			this.damage = NewDate.ChickenLauncherProperty[PlayerPrefs.GetInt("ChickenLauncherPropertyLevel",0)].y;
			this.roundsPerClip =(int) NewDate.ChickenLauncherProperty[PlayerPrefs.GetInt("ChickenLauncherPropertyLevel",0)].z;
			break;
		case WeaponType.MiniGun:
			this.rateOfFire = NewDate.ChainGunProperty[PlayerPrefs.GetInt("ChainGunPropertyLevel",0)].x;
			this.damage = NewDate.ChainGunProperty[PlayerPrefs.GetInt("ChainGunPropertyLevel",0)].y;
			this.roundsPerClip =(int) NewDate.ChainGunProperty[PlayerPrefs.GetInt("ChainGunPropertyLevel",0)].z;
			break;
		case WeaponType.PistolSilenced:
			this.rateOfFire = NewDate.SilencedPistolProperty[PlayerPrefs.GetInt("SilencedPistolPropertyLevel",0)].x;
			this.damage = NewDate.SilencedPistolProperty[PlayerPrefs.GetInt("SilencedPistolPropertyLevel",0)].y;
			this.roundsPerClip =(int) NewDate.SilencedPistolProperty[PlayerPrefs.GetInt("SilencedPistolPropertyLevel",0)].z;
			break;
		case WeaponType.AutomaticShotgun:
			this.rateOfFire = NewDate.AutoShotGunProperty[PlayerPrefs.GetInt("AutoShotGunPropertyLevel",0)].x;
			this.damage = NewDate.AutoShotGunProperty[PlayerPrefs.GetInt("AutoShotGunPropertyLevel",0)].y;
			this.roundsPerClip =(int) NewDate.AutoShotGunProperty[PlayerPrefs.GetInt("AutoShotGunPropertyLevel",0)].z;
			break;
		case WeaponType.AutomaticSniper:
			this.rateOfFire = NewDate.AutoSniperProperty[PlayerPrefs.GetInt("AutoSniperPropertyLevel",0)].x;
			this.damage = NewDate.AutoSniperProperty[PlayerPrefs.GetInt("AutoSniperPropertyLevel",0)].y;
			this.roundsPerClip =(int) NewDate.AutoSniperProperty[PlayerPrefs.GetInt("AutoSniperPropertyLevel",0)].z;
			break;
		case WeaponType.Quadzooka:
			this.rateOfFire = NewDate.QuadzookaProperty[PlayerPrefs.GetInt("QuadzookaPropertyLevel",0)].x;
			this.damage = NewDate.QuadzookaProperty[PlayerPrefs.GetInt("QuadzookaPropertyLevel",0)].y;
			this.roundsPerClip =(int) NewDate.QuadzookaProperty[PlayerPrefs.GetInt("QuadzookaPropertyLevel",0)].z;
			break;
		default:
			break;
		}
		// For example, 4 shots per second gives a 0.25 second interval.
		fireInterval = 1.0f / rateOfFire;
		muzzleFlashNode = TransformExtensions.FindChildRecursive(transform, muzzleFlashLocatorName);
		if (muzzleFlashNode == null)
		{
			Debug.LogWarning(GetType() + ".Awake(): No muzzle flash locator found. Searched for node named " + muzzleFlashLocatorName + ".");
			muzzleFlashNode = transform;
		}
		// The flash object is created only once. On later calls, such as after an upgrade, the
		// existing flash is sampled at its last frame and stopped, so it rests at its end pose.
		if (muzzleFlashEffect != null && currentMuzzleFlash == null)
		{
			var flash = Instantiate(muzzleFlashEffect, Vector3.zero, Quaternion.identity) as GameObject;
			flash.transform.parent = muzzleFlashNode;
			flash.transform.localPosition = Vector3.zero;
			flash.transform.localRotation = Quaternion.identity;
			flash.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			currentMuzzleFlash = flash;
		}
		else if (currentMuzzleFlash != null)
		{
			currentMuzzleFlash.animation.Play();
			currentMuzzleFlash.animation[currentMuzzleFlash.animation.clip.name].normalizedTime = 1.0f;
			currentMuzzleFlash.animation.Sample();
			currentMuzzleFlash.animation.Stop();
		}
		// Counters come from the tagged objects when those exist; otherwise counters are added to
		// this object, so the ammo logic always has one to use.
		var reserveAmmoLeftObject = CachedUniqueTagObjectMap.GetObject("AmmoReserveCounter");
		if (reserveAmmoLeftObject != null)
		{
			reserveAmmoLeft = reserveAmmoLeftObject.GetComponent<StatCounter>();
		}
		else
		{
			reserveAmmoLeft = gameObject.AddComponent<StatCounter>();
		}
		var clipAmmoLeftObject = CachedUniqueTagObjectMap.GetObject("AmmoClipCounter");
		if (clipAmmoLeftObject != null)
		{
			clipAmmoLeft = clipAmmoLeftObject.GetComponent<StatCounter>();
		}
		else
		{
			clipAmmoLeft = gameObject.AddComponent<StatCounter>();
		}
		
		bulletCasingEffect = GetComponentInChildren<SharedParticleEmitter>();
		
		if (muzzleFlashLightAnimation != null)
		{
			cachedMuzzleFlashAnimationName = muzzleFlashLightAnimation.name;
		}
		
		if (warmUpAnimation != null)
		{
			cachedWarmUpAnimationName = warmUpAnimation.name;
		}

		muzzleFlashTextureRuntime = muzzleFlashTexture;
		// Deluxe quality swaps in the deluxe flash texture; every other quality keeps the standard
		// one.
		switch (Qualities.quality)
		{
			case Quality.Deluxe:
				muzzleFlashTextureRuntime = muzzleFlashTextureDeluxe;
				break;
		}

		// Sized for one ray per burst pellet and reused by each GetShotRays call.
		shotRays = new List<Ray>(burstNumber);

		bonusAnimationOnName = bonusAnimationOn.name;
		bonusAnimationOffName = bonusAnimationOff.name;
		// Refills ammo, so a changed roundsPerClip takes effect at once.
		ResetGunAmmo();
	}
	
	/// <summary>
	/// Advances warm-up by deltaTime / warmUpTime. With warmUpTime 2 at 60 fps, each call adds
	/// about 0.0083, and the gun is fully warm after about 120 frames. Volume uses warmUp × 4, so
	/// it reaches full at warmUp 0.25 while pitch keeps rising to 1.
	/// </summary>
	public void WarmUp()
	{
		if (warmUpTime > 0.0f)
		{
			warmUp += Time.deltaTime / warmUpTime;
		}
		else
		{
			warmUp = 1.0f;
		}
		warmUp = Mathf.Clamp(warmUp, 0.0f, 1.0f);
		
		if (warmUpAudio != null && warmUpAudio.clip != null)
		{
			if (!warmUpAudio.isPlaying)
			{
				warmUpAudio.Play();
			}
			warmUpAudio.pitch = Mathf.Lerp(warmUpMinPitch, warmUpMaxPitch, warmUp);
			warmUpAudio.volume = Mathf.Lerp(0.0f, 1.0f, Mathf.Min(1.0f, warmUp * 4.0f));
		}
		
		if (animation != null && warmUpAnimation != null && animation[cachedWarmUpAnimationName] != null)
		{
			animation[cachedWarmUpAnimationName].speed = warmUp;
		}
		
		// WarmingUp compares against this frame to tell whether the trigger is still held.
		lastWarmUpFrame = Time.frameCount;
	}
	
	/// <summary>
	/// Mirror of WarmUp that lowers warm-up by deltaTime / coolDownTime. The warm-up audio stops
	/// once warm-up reaches exactly 0; until then its pitch and volume follow the falling value.
	/// </summary>
	public void CoolDown()
	{
		if (coolDownTime > 0.0f)
		{
			warmUp -= Time.deltaTime / coolDownTime;
		}
		else
		{
			warmUp = 0.0f;
		}
		warmUp = Mathf.Clamp(warmUp, 0.0f, 1.0f);

		if (warmUpAudio != null && warmUpAudio.clip != null)
		{
			if (warmUpAudio.isPlaying && warmUp == 0.0f)
			{
				warmUpAudio.Stop();
			}
			else
			{
				warmUpAudio.pitch = Mathf.Lerp(warmUpMinPitch, warmUpMaxPitch, warmUp);
				warmUpAudio.volume = Mathf.Lerp(0.0f, 1.0f, Mathf.Min(1.0f, warmUp * 4.0f));
			}
		}
		
		if (animation != null && warmUpAnimation != null && animation[cachedWarmUpAnimationName] != null)
		{
			animation[cachedWarmUpAnimationName].speed = warmUp;
		}
	}
	
	/// <summary>
	/// Sets the clip to full and the reserve to whole clips, e.g. 30 rounds × 3 clips = 90.
	/// </summary>
	public void ResetGunAmmo()
	{
		clipAmmoLeft.Count = roundsPerClip;
		reserveAmmoLeft.Count = (int)(roundsPerClip * clipsLeft);
		reserveAmmoLeft.Infinity = infinateAmmo;
		
	}

	public void SetScreenEffects()
	{
		if (screenHitMaterial != null && screenHitTexture != null)
		{
			screenHitMaterial.SetTexture("_MainTex", screenHitTexture);
		}
		
		if (charlieHitMaterial != null && charlieHitTexture != null)
		{
			charlieHitMaterial.SetTexture("_MainTex", charlieHitTexture);
		}
	}

	/// <summary>
	/// Shows the flash at its final frame, then recomputes fireInterval, because rateOfFire may
	/// have changed since Awake.
	/// </summary>
	public void Start()
	{
		if (currentMuzzleFlash != null)
		{
			currentMuzzleFlash.animation.Play(currentMuzzleFlash.animation.clip.name);
			currentMuzzleFlash.animation[currentMuzzleFlash.animation.clip.name].normalizedTime = 1.0f;
			currentMuzzleFlash.animation.Sample();
		}
		if (rateOfFire == 0.0f)
		{
			// This is a bit of a hack, but there are some levels where, for some reason,
			// rateOfFire seems to be zero, possibly due to some race condition between
			// Awake() and other objects setting variables on the gun.
			// Either way, the gun should NEVER have a firing rate of zero, so define
			// a special infinity case if for some reason gun isn't initialised properly.
			fireInterval = float.PositiveInfinity;
		}
		else
		{
			fireInterval = 1.0f / rateOfFire;
		}
	}
	
	public void SetFlashMaterial(Material newFlashMaterial)
	{
		flashMaterial = newFlashMaterial;
	}
	
	/// <summary>
	/// The reload sound is skipped after the level has ended, but ammo still moves.
	/// </summary>
	public void Reload()
	{
		if (!ChopperReached.levelEnded)
		{
			if (reloadSource != null)
			{
				reloadSource.Play();
			}
			if (reloadSound != null)
			{
				audio.PlayOneShot(reloadSound);
			}
		}
		
		if (reserveAmmoLeft.Count > 0)
		{
			// Fills the clip from what is left in total. Example: 30 per clip, 12 in the clip and
			// 10 in reserve gives a total of 22, so the clip becomes 22 and the reserve loses 10,
			// leaving 0.
			int ammoToReload = Mathf.Min(roundsPerClip, TotalAmmoLeft);
			int clipChange = ammoToReload - clipAmmoLeft.Count;
			
			clipAmmoLeft.Count = ammoToReload;
			reserveAmmoLeft.Count = reserveAmmoLeft.Count - clipChange;
		}
	}
	
	/// <summary>
	/// Returns int.MaxValue when the reserve is infinite, so Reload's Mathf.Min always yields a
	/// full clip.
	/// </summary>
	public int TotalAmmoLeft
	{
		get
		{
			if (reserveAmmoLeft.Infinity)
			{
				return int.MaxValue;
			}
			return clipAmmoLeft.Count + reserveAmmoLeft.Count;
		}
	}
	
	public int ClipAmmoLeft
	{
		get
		{
			return clipAmmoLeft.Count;
		}
	}
	
	public bool NeedsReload
	{
		get
		{
			return clipAmmoLeft.Count <= 0;
		}
	}

	public bool CanReload
	{
		get
		{
			// True while the clip is below capacity, even if the reserve is empty.
			return clipAmmoLeft.Count < roundsPerClip;
		}
	}

	/// <summary>
	/// True for an unconsumed touch that has begun, moved or is held still, that is, any touch
	/// still down.
	/// </summary>
	public bool ShouldFire(InputData input)
	{
		return !input.processed && (input.phase == TouchPhase.Stationary || input.phase == TouchPhase.Moved || input.phase == TouchPhase.Began);
	}

	/// <summary>
	/// A cold gun fires at twice the base interval. Example: base 0.25 with warmUp 0.5 gives 0.375,
	/// and hero time multiplies that by 0.75 to give 0.28125.
	/// </summary>
	private float GetWarmUpFireInterval(bool heroTimeActive)
	{
		var interval = Mathf.Lerp(fireInterval * 2.0f, fireInterval, warmUp);
		if (heroTimeActive)
		{
			interval *= 0.75f;
		}
		return interval;
	}

	/// <summary>
	/// Held input fires once the warm-up interval has passed. A non-automatic gun may also fire on
	/// a fresh tap at any time, but only once per frame.
	/// </summary>
	public bool CanFire(InputData input, bool heroTimeActive)
	{
		bool canFire = Time.time - lastFired >= GetWarmUpFireInterval(heroTimeActive) && ShouldFire(input);
		if (!automatic)
		{
			canFire |= !input.processed && input.phase == TouchPhase.Began && Time.frameCount != lastFiredFrame;
		}
		return canFire;
	}
	
	/// <summary>
	/// Keeps the same timing books as Fire, so the empty click repeats at the gun's fire rate.
	/// </summary>
	public void FireEmpty(bool heroTimeActive)
	{
		if (Time.time - lastFired >= GetWarmUpFireInterval(heroTimeActive))
		{
			if (!shooting)
			{
				lastFired = Time.time;
				shooting = true;
			}
			else
			{
				lastFired += GetWarmUpFireInterval(heroTimeActive);
			}
			lastFiredFrame = Time.frameCount;
			if (emptyFireSound)
			{
				audio.PlayOneShot(emptyFireSound);
			}
		}
	}
	
	/// <summary>
	/// Rotates the direction by random pitch and yaw, each within ±spread degrees.
	/// </summary>
	private Vector3 Scatter(Vector3 originalDirection, float spread)
	{
		return Quaternion.Euler(Random.Range(-spread, spread), Random.Range(-spread, spread), 0.0f) * originalDirection;
	}
	
	/// <summary>
	/// The first ray scatters by the current recoil spread and the remaining burstNumber − 1 rays
	/// by burst spread. The result is a new array, so the reused list can be cleared on the next
	/// call.
	/// </summary>
	public virtual Ray[] GetShotRays(Ray aimRay, Camera cam, float spreadFactor, float burstSpreadFactor)
	{
		shotRays.Clear();
		shotRays.Add(new Ray(aimRay.origin, Scatter(aimRay.direction, bulletRecoil * spreadFactor)));
		for (int i = 1; i < burstNumber; ++i)
		{
			shotRays.Add(new Ray(aimRay.origin, Scatter(aimRay.direction, burstSpread * burstSpreadFactor)));
		}
		return shotRays.ToArray();
	}
	
	private List<Ray> shotRays;
	
	public void Fire(bool bonusBullets, bool heroTimeActive)
	{
		clipAmmoLeft.Decrement();
		
		shotCount += 1;
		
		AudioClip sound = fireSound;
		if (bonusBullets)
		{
			sound = bonusBulletSound;
		}

		if (reloadSource != null && reloadSource.isPlaying)
		{
			reloadSource.Stop();
		}
		
		// A second Fire in the same frame plays no sound. Stopping the source first cuts off its
		// previous shot before it is reused.
		if (sound != null && lastFiredFrame != Time.frameCount)
		{
			fireSources[shotCount % fireSources.Length].Stop();
			fireSources[shotCount % fireSources.Length].PlayOneShot(sound);
		}
		
		if (currentMuzzleFlash != null)
		{
			currentMuzzleFlash.animation.Stop();
			currentMuzzleFlash.animation.Play();
		}

		if (bulletCasingEffect != null)
		{
			bulletCasingEffect.Emit();
		}
		
		// If the flash animation is already playing, the original texture is already saved, so it
		// is only restarted. Otherwise the flash texture is swapped in and the original is kept
		// for LateUpdate or OnDisable to restore.
		if (MuzzleFlashAnimationPlaying())
		{
			animation.Stop(cachedMuzzleFlashAnimationName);
		}
		
		else if (flashMaterial != null && flashMaterial.HasProperty(flashTextureVariableName))
		{
			originalTexture = (Texture)flashMaterial.GetTexture(flashTextureVariableName);
			flashMaterial.SetTexture(flashTextureVariableName, muzzleFlashTextureRuntime);
		}
		if (animation != null && animation[cachedMuzzleFlashAnimationName] != null)
		{
			animation.Play(cachedMuzzleFlashAnimationName);
		}
		
		InGameAchievementManager.ReportAchievement ("multi_weaponry", (int)weaponType);
		
		// Each shot adds a fraction of the spread range, capped at spread. Example: spread 4,
		// minSpread 1 and 0.3 add 0.9 per shot, so the cap is reached by the fourth shot.
		bulletRecoil += recoilPercentagePerBullet*(spread - minSpread);
		bulletRecoil = Mathf.Min(bulletRecoil, spread);
		
		// The first shot of a run anchors to now, and later shots add one interval to the last
		// slot. Example: slot 1.0, interval 0.25, fired at 1.30 moves the slot to 1.25, so the
		// next shot is allowed at 1.50. The clamp below stops an early tap from pushing the slot
		// into the future.
		if (!shooting)
		{
			lastFired = Time.time;
			shooting = true;
		}
		else
		{
			lastFired += GetWarmUpFireInterval(heroTimeActive);
		}
		if (lastFired > Time.time)
		{
			lastFired = Time.time;
		}
		lastFiredFrame = Time.frameCount;
	}

	/// <summary>
	/// Restores the flash texture once its animation ends and sets the flash colour while it plays.
	/// </summary>
	void LateUpdate()
	{
		// do muzzle flash in late update so animations override it
		if (!MuzzleFlashAnimationPlaying() && originalTexture != null)
		{
			flashMaterial.SetTexture(flashTextureVariableName, originalTexture);
			originalTexture = null;
		}
		
		if (MuzzleFlashAnimationPlaying() && flashMaterial != null)
		{
			flashMaterial.SetColor(muzzleFlashColourVariableName, muzzleFlashLightColour);
		}
		
		// When WarmUp was not called this frame or the previous one, recoil falls by spread ×
		// recoilRecoverySpeed per second down to minSpread, and warm-up cools.
		if (!WarmingUp())
		{
			bulletRecoil -= spread * recoilRecoverySpeed * Time.deltaTime;
			if (bulletRecoil < minSpread)
			{
				bulletRecoil = minSpread;
			}
			CoolDown();
		}
	}
	
	/// <summary>
	/// Allows a gap of one frame, so the order of the caller's update against this LateUpdate does
	/// not count as a release.
	/// </summary>
	private bool WarmingUp()
	{
		return Time.frameCount - lastWarmUpFrame <= 1;
	}
	
	private bool MuzzleFlashAnimationPlaying()
	{
		return animation != null && animation[cachedMuzzleFlashAnimationName] != null && animation[cachedMuzzleFlashAnimationName].enabled;
	}
	
	/// <summary>
	/// Puts the original texture back if the gun is disabled while its flash texture is swapped in.
	/// </summary>
	void OnDisable()
	{
		if (originalTexture != null)
		{
			flashMaterial.SetTexture(flashTextureVariableName, originalTexture);
			originalTexture = null;
		}
	}

	private Transform muzzleFlashNode;
	private GameObject currentMuzzleFlash;
	
	/// <summary>
	/// Makes the next Fire or FireEmpty anchor lastFired to the current time instead of advancing
	/// the old slot.
	/// </summary>
	public void StoppedShooting()
	{
		shooting = false;
	}
	
    /// <summary>
    /// Only some of these types have a stats case in SetWeaponDetail.
    /// </summary>
    public enum WeaponType 
    {
		Pistol,
		Rifle,
		Shotgun,
		AutomaticShotgun,
		Bazooka,
		MiniGun,
		Quadzooka,
		Barrel,
		Grenade,
		Uzi,
		Magnum,
		GrenadeLauncher,
		LightMachineGun,
		P90,
		PlasmaRifle,
		AutomaticGrenadeLauncher,
		Sniper,
		AutomaticSniper,
		PistolSilenced,
		RifleSilenced,
		P90Silenced,
		AirStrikeBomb,
		ChickenLauncher,
		None,
    };

	private Texture originalTexture;
	private Material flashMaterial;
	private bool shooting;
	private SharedParticleEmitter bulletCasingEffect;
}
