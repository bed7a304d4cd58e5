/*
 * Turns a shot or explosion hit into damage on a Health found up the hierarchy, along with hit
 * effects and combo and accuracy tallies. Shot initialises lazily and drops power shots against
 * immune objects and explosions beyond explosiveDamageMaxDistance. It then scales damage, fills a
 * reused damage-parameters object, and sends the OnShot message and the damage either at once or,
 * for delayed barrel explosions, after a coroutine wait. Separately, OnEnable can move the object
 * to another layer for shootableDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class Shootable : MonoBehaviour
{
	/// <summary>
	/// Scales non-explosion damage in Shot; explosion damage never uses it.
	/// </summary>
	public float damageMultiplier = 1.0f;
	
	public GameObject hitEffect;
	private float hitEffectFowardOffset = 0.1f;
    public float HitEffectForwardOffset
    {
        get
        {
            return hitEffectFowardOffset;
        }
    }


    public GameObject screenHitEffect;
	public GameObject aliveScreenHitEffect;
	
	public float explosiveDamageMaxDistance = float.MaxValue;
	
	public AudioClip hitSound;
	
	public bool countInCombo = false;
	public bool countTowardsAccuracy = false;
	public float additionComboTime = 0f;
	
	public float explosionDamageDelay = 0f;
	

    /*
	 * Some objects can be flagged to not count towards scoring.
	 * 
	 * When the player fires their gun at an object that has 
	 * shootableDelay greater than 0 then the player will shoot through the object.
	 * 
	 * The shootable object's layer is changed to the value
	 * in delayedLayer, it is changed back after a delay.
	 * 
	 */
    public float shootableDelay = 0f;
    public LayerMask delayedLayer = 0;
    /// <summary>
    /// First index that LayerMaskUtility.MaskToIndcies returns for delayedLayer; stays 0 when the
    /// mask yields none.
    /// </summary>
    int shootableDelayedLayer = 0;
    int defaultLayer = 0;

    public enum VictomType
	{
		Generic = 0,
		Head,
        Hat
	}
    public VictomType victomType = VictomType.Generic;
	
	public Rigidbody rigidbodyNode;
    public bool predictPositionOnShoot = false;
    public bool seekable = false;
    public bool useBulletForce = true;
    public bool immuneToPowerShots = false;

    Health cachedHealth;
    public Health Health
    {
        get
        {
            return cachedHealth;
        }
    }


    private bool solidObject = true;
    public bool IsSolidObject()
    {
        return solidObject;
    }
	
	protected ComboCounter comboCounter;
	protected AccuracyCounter accuracyCounter;

	Health parentHealth;
	
	protected bool initialised = false;
	/// <summary>
	/// The initialised flag lets both Start and Shot call this, so a Shot arriving before Start
	/// still finds its counters and health.
	/// </summary>
	public virtual void Initialise()
	{
		if(initialised)
			return;
		
		initialised = true;
		
		GameObject cmb = CachedUniqueTagObjectMap.GetObject("ComboCounter");
		if(cmb != null)
		{
			comboCounter = cmb.GetComponent<ComboCounter>();
		}
		
		GameObject acc = CachedUniqueTagObjectMap.GetObject("AccuracyCounter");
		if(acc != null)
		{
			accuracyCounter = acc.GetComponent<AccuracyCounter>();
		}
		
		parentHealth = gameObject.GetComponentInParents<Health>();
		
		//determine if the object is a pass throughable object
		if(collider != null && collider.attachedRigidbody != null)
		{
			// A collider attached to a rigidbody marks the object as not solid, which
			// IsSolidObject reports.
			solidObject = false;
		}
		
		cachedHealth = gameObject.GetComponentInParents<Health>();
	}

    bool firstEnable = true;
	void OnEnable()
	{
        // The default layer and delayed layer index are captured only on the first enable. Every
        // enable with shootableDelay above 0.001 switches layer and schedules the switch back.
        if(firstEnable)
        {
            firstEnable = false;

            defaultLayer = this.gameObject.layer;

            int [] delayedLayerIndices = LayerMaskUtility.MaskToIndcies(delayedLayer);
            if(delayedLayerIndices != null && delayedLayerIndices.Length>0)
            {
                shootableDelayedLayer = LayerMaskUtility.MaskToIndcies(delayedLayer)[0];
            }
        }

        if (shootableDelay > 0.001f)
        {
            gameObject.layer = shootableDelayedLayer;
            Invoke("SetDefaultLayer", shootableDelay);
        }
	}

    void SetDefaultLayer()
    {
        gameObject.layer = defaultLayer;
    }

    public GameObject GetScreenHitEffect()
    {
        // aliveScreenHitEffect is used only while it is set and the health is alive; otherwise
        // screenHitEffect is returned, which may be null.
        if (aliveScreenHitEffect && cachedHealth && cachedHealth.Alive())
        {
            return aliveScreenHitEffect;
        }
        else
        {
            return screenHitEffect;
        }
	}
	
	void Start()
	{
		Initialise();
	}
	
	public class OnShotParameters
	{
		/*
		 * The distance at which the shootable was shot.
		 * 
		 * This is recorded as a preeventative measure for explosive damages
		 * which may be cancelled if out of their range.
		 * 
		 * The distance is calculated in the player gun's OnShoot function.
		 */
		public float disatance = 0f;
		
		public Vector3 point = Vector3.zero;
		public Vector3 direction = Vector3.zero;
		public float damage = 1.0f;
		
		public Health.DamageType damageType = Health.DamageType.Bullet;
		
		public bool countAccuracy = true;
		public bool countedAccuracy = false;

		public int sprayID = -1;
		public bool chainReaction = false;
		public bool autoPickupCoins = false;
        public bool jumping = false;
        public bool running = false;
        public bool bonusBulletsActive = false;
		public PlayerGun.WeaponType weaponType = PlayerGun.WeaponType.None;
		public int shotPower =1;
	}
	
	public void TallyCombo(float damage)
	{
        // Zero damage, and hits while the parent health is invincible or disabled, add nothing to
        // the combo.
        if(damage == 0f)
            return;

        if (parentHealth != null)
        {
            if(parentHealth.invincible > 0f ||!parentHealth.enabled)
                return;
        }

		if(comboCounter != null && countInCombo)
		{
			comboCounter.AddCombo(damage);
		}
	}
	
	public bool TallyAccuracy()
	{
		if(countTowardsAccuracy)
		{
			if(accuracyCounter != null)
			{
				accuracyCounter.AddHit();
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Reused across calls to Shot and overwritten field by field each time; the delayed branch
	/// below replaces it.
	/// </summary>
	Health.OnDamagedParameters damageParameters = new Health.OnDamagedParameters();
	public virtual void Shot(OnShotParameters parameters)
	{
		if(!initialised)
		{
			Initialise();
		}

        if (immuneToPowerShots && parameters.shotPower > 1)
        {
            return;
        }

        if(parameters.damageType == Health.DamageType.Explosion)
        {
            // Explosions beyond explosiveDamageMaxDistance return here, before any effect, sound,
            // tally or damage.
            if (parameters.disatance > explosiveDamageMaxDistance)
            {
                return;
            }
        }

			 
		damageParameters.damage = parameters.damage;
		if(parameters.damageType != Health.DamageType.Explosion)
		{
			// Groups as (multiplier not 1 and no parent health), or (Head with a living parent),
			// or any victim type other than Head. Generic and Hat therefore always get the
			// multiplier. A Head on a dead parent with multiplier 2 keeps the raw damage.
			if(damageMultiplier!=1.0f && parentHealth==null || (victomType==VictomType.Head && parentHealth!=null && parentHealth.Alive() || victomType!=VictomType.Head))
			{
				damageParameters.damage *= damageMultiplier;
			}		
		}		
		
		damageParameters.damageType = parameters.damageType;
		damageParameters.invulnerable = true;
		damageParameters.sprayId = parameters.sprayID;
		damageParameters.chainReaction = parameters.chainReaction;
		damageParameters.point = parameters.point;
		damageParameters.weaponType = parameters.weaponType;
		damageParameters.shotPower = parameters.shotPower;
        damageParameters.victomType = victomType;
		damageParameters.autoPickupCoins = parameters.autoPickupCoins;
        damageParameters.playerJumping = parameters.jumping;
        damageParameters.bonusBulletsActive = parameters.bonusBulletsActive;
		if(hitEffect!=null && parameters.damageType!=Health.DamageType.Explosion)
		{
			// The effect is placed hitEffectFowardOffset back along the shot direction from the
			// hit point, on the side the shot came from.
			Vector3 location = parameters.point + parameters.direction * -hitEffectFowardOffset;
			ObjectPoolManager.InstantiatePooled(hitEffect, location, Quaternion.identity);
		}
		
		//give it a sound
		if(audio != null && hitSound != null && parameters.damageType != Health.DamageType.Explosion)
		{
			audio.pitch = Random.Range(1.0f, 1.5f);
			audio.PlayOneShot(hitSound);
		}

        // A living parent tallies the scaled damage; otherwise, including when there is no parent,
        // the unscaled damage is used.
        if (parentHealth != null && parentHealth.Alive())
        {
            TallyCombo(damageParameters.damage);
        }
        else
        {
            TallyCombo(parameters.damage);
        }

		if(parameters.countAccuracy)
			parameters.countedAccuracy = parameters.countedAccuracy || TallyAccuracy();
			
		if(parameters.damageType==Health.DamageType.Explosion && parameters.weaponType==PlayerGun.WeaponType.Barrel && explosionDamageDelay>0f)
		{
			// The coroutine keeps the current object, so the field gets a fresh instance.
			// Otherwise the next shot would overwrite values still waiting to be sent.
			StartCoroutine(DelaySendDamageMessage(damageParameters, parameters));
			damageParameters = new Health.OnDamagedParameters();
		}
		else
		{
			SendDamageMessage(damageParameters, parameters);
		}
	}

	
	IEnumerator DelaySendDamageMessage(Health.OnDamagedParameters parameters, OnShotParameters shotParameters)
	{
		yield return new WaitForSeconds(explosionDamageDelay);
		SendDamageMessage(parameters, shotParameters);
	}
	
	void SendDamageMessage(Health.OnDamagedParameters parameters, OnShotParameters shotParameters)
	{
        // The parent's name selects the activity flag; other names only get the message and the
        // damage.
        if (parentHealth != null && (parentHealth.transform).name == "Hero")
        {
            ActivityManager.SetPlayerHurt();
        }
        else if (parentHealth != null && (parentHealth.transform).name == "Hostage")
        {
            ActivityManager.SetHostageHurt();
        }

        // DontRequireReceiver lets OnShot travel up the hierarchy without error when nothing
        // handles it. Damage is applied only when a parent Health exists.
        base.SendMessageUpwards("OnShot", shotParameters, SendMessageOptions.DontRequireReceiver);
        if(parentHealth!=null)
		    parentHealth.DamageHealth(parameters);
	}
}
