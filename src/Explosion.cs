/*
 * Deals area damage and an impulse from this object's position. Colliders inside
 * definateExplosionRadius are always hit. Those out to explosionRadius are hit only if a ray
 * reaches them before an ExplosionBlocker or a collider without a rigidbody. Each Health takes
 * damage once, through its highest-multiplier Shootable. Hat shots follow the other shootables,
 * then each rigidbody gets one impulse, and accuracy is tallied by accuracyTallyType.
 */
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
	/// <summary>
	/// None never counts, Once adds at most one hit per blast, and All lets each shot target count
	/// on its own.
	/// </summary>
	public enum ExplosionAccuracyTallyType
	{
		None,
		Once,
		All
	}

	public float explosionRadius;

	public float definateExplosionRadius;

	public float explosionForce;

	public float upwardsModifier;

	public int damage;

	public LayerMask hitLayers;

	public ComboCounter comboCounter;

	public bool autoPickupCoins;

	public bool jumping;

	public bool bonusBulletsActive;

	public PlayerGun.WeaponType weaponType = PlayerGun.WeaponType.None;

	public bool defaultCountTowardsAccuracy;

	private bool countTowardAccuracy;

	public ExplosionAccuracyTallyType accuracyTallyType = ExplosionAccuracyTallyType.Once;

	private AccuracyCounter accuracyCounter;

	private bool chainReaction;

	public int sprayId = -1;

	private PlayerGun.WeaponType defaultWeaponType = PlayerGun.WeaponType.None;

	/// <summary>
	/// These buffers are reused across blasts and cleared at the start of each Explode.
	/// </summary>
	private Dictionary<Health, Shootable> shotObjects = new Dictionary<Health, Shootable>(8);

	private List<Shootable> shootables = new List<Shootable>(8);

	private List<CharlieHatShot> hatsShot = new List<CharlieHatShot>(8);

	private List<Rigidbody> expodedRigidbody = new List<Rigidbody>(8);

	private Shootable.OnShotParameters parameters = new Shootable.OnShotParameters();

	private List<Collider> colliders = new List<Collider>(16);

	private Health.DamageType damageType = Health.DamageType.Explosion;

	public bool CountTowardsAccuracy
	{
		set
		{
			countTowardAccuracy = value;
		}
	}

	private void Awake()
	{
		// Saves the inspector weapon type so InitiateExplosion can restore it after a caller
		// changes it.
		defaultWeaponType = weaponType;
		comboCounter = CachedUniqueTagObjectMap.GetObject("ComboCounter").GetComponent<ComboCounter>();
		GameObject accuracyCounterObject = CachedUniqueTagObjectMap.GetObject("AccuracyCounter");
		if (accuracyCounterObject != null)
		{
			accuracyCounter = accuracyCounterObject.GetComponent<AccuracyCounter>();
		}
	}

	private void Start()
	{
		InitiateExplosion(0.01f);
	}

	public void InitiateExplosion(float delay)
	{
		// Cancelling any pending Explode keeps a re-initiated blast from firing twice.
		CancelInvoke();
		weaponType = defaultWeaponType;
		countTowardAccuracy = defaultCountTowardsAccuracy;
		jumping = false;
		chainReaction = false;
		bonusBulletsActive = false;
		// Fields are reset before Explode runs through Invoke, so values set after this call, such
		// as by SpawnedFromDeath, still apply; Start's 0.01 delay takes this path.
		if (delay > 0f)
		{
			Invoke("Explode", delay);
		}
		else
		{
			Explode();
		}
	}

	private void SpawnedFromDeath()
	{
		chainReaction = true;
	}

	public void Explode()
	{
		colliders.Clear();
		colliders.AddRange(Physics.OverlapSphere(base.transform.position, definateExplosionRadius, hitLayers));
		Collider[] outerColliders = Physics.OverlapSphere(base.transform.position, explosionRadius, hitLayers);
		foreach (Collider collider in outerColliders)
		{
			if (colliders.Contains(collider))
			{
				continue;
			}
			bool decided = false;
			Vector3 toCollider = collider.bounds.center - base.transform.position;
			// The ray starts on the inner sphere's surface and points at the collider's bounds
			// center. Hits are sorted nearest-first because RaycastAll returns them in no order.
			RaycastHit[] hits = Physics.RaycastAll(base.transform.position + toCollider.normalized * definateExplosionRadius, toCollider.normalized, toCollider.magnitude, hitLayers);
			System.Array.Sort(hits, (RaycastHit a, RaycastHit b) => a.distance.CompareTo(b.distance));
			foreach (RaycastHit raycastHit in hits)
			{
				if (raycastHit.collider == collider)
				{
					colliders.Add(collider);
					decided = true;
					break;
				}
				// The first ExplosionBlocker or rigidbody-less collider in front ends the search
				// with the target left out. A target with no deciding hit is still included.
				if (raycastHit.collider.GetComponent<ExplosionBlocker>() != null)
				{
					decided = true;
					break;
				}
				if (raycastHit.collider.attachedRigidbody == null)
				{
					decided = true;
					break;
				}
			}
			if (!decided)
			{
				colliders.Add(collider);
			}
		}
		shotObjects.Clear();
		shootables.Clear();
		hatsShot.Clear();
		bool accuracyTargetHit = false;
		bool accuracyCounted = false;
		// Iterates backward so removing colliders beyond the shootable's
		// explosiveDamageMaxDistance skips nothing. Colliders without a Shootable stay for the
		// force pass.
		for (int i = colliders.Count - 1; i >= 0; i--)
		{
			Collider hitCollider = colliders[i];
			Health health = hitCollider.gameObject.GetComponentInParents<Health>();
			Shootable shootable = hitCollider.gameObject.GetComponent<Shootable>();
			CharlieHatShot charlieHatShot = shootable as CharlieHatShot;
			if (shootable == null)
			{
				continue;
			}
			Vector3 offset = shootable.transform.position - base.transform.position;
			if (shootable.explosiveDamageMaxDistance * shootable.explosiveDamageMaxDistance < offset.sqrMagnitude)
			{
				colliders.Remove(colliders[i]);
				continue;
			}
			// accuracyTargetHit is raised only when over-100% accuracy is off, and it only feeds
			// the Once tally.
			if (shootable.countTowardsAccuracy && accuracyCounter != null && !accuracyCounter.enableOver100PercentAccuracy)
			{
				accuracyTargetHit = true;
			}
			if (charlieHatShot != null)
			{
				hatsShot.Add(charlieHatShot);
				continue;
			}
			shootables.Add(shootable);
			// Among shootables sharing one Health, the larger damageMultiplier wins and ties keep
			// the first found. For example, a body at 1.0 and a head at 2.0 means the head takes
			// the damage and the body 0.
			if (health != null && !shotObjects.ContainsKey(health))
			{
				shotObjects.Add(health, shootable);
			}
			else if (health != null && shotObjects.ContainsKey(health) && shotObjects[health].damageMultiplier < shootable.damageMultiplier)
			{
				shotObjects[health] = shootable;
			}
		}
		for (int j = 0; j < shootables.Count; j++)
		{
			Shootable shootable = shootables[j];
			Vector3 offset = shootable.transform.position - base.transform.position;
			parameters.damage = damage;
			// Shootables with no Health never enter shotObjects, so they are also shot with 0
			// damage.
			if (!shotObjects.ContainsValue(shootable))
			{
				parameters.damage = 0f;
			}
			parameters.direction = offset.normalized;
			parameters.disatance = offset.magnitude;
			parameters.point = shootable.transform.position;
			parameters.countAccuracy = countTowardAccuracy && accuracyTallyType == ExplosionAccuracyTallyType.All;
			parameters.damageType = damageType;
			parameters.sprayID = sprayId;
			parameters.chainReaction = chainReaction;
			parameters.weaponType = weaponType;
			parameters.autoPickupCoins = autoPickupCoins;
			parameters.jumping = jumping;
			parameters.bonusBulletsActive = bonusBulletsActive;
			// The shared parameters object carries countedAccuracy back out. Hat shots reuse
			// sprayID and autoPickupCoins as last set here.
			shootable.Shot(parameters);
			if (parameters.countedAccuracy)
			{
				accuracyCounted = true;
			}
		}
		for (int k = 0; k < hatsShot.Count; k++)
		{
			CharlieHatShot hatShot = hatsShot[k];
			Vector3 offset = hatShot.transform.position - base.transform.position;
			parameters.damage = damage;
			parameters.direction = offset.normalized;
			parameters.disatance = offset.magnitude;
			parameters.point = hatShot.transform.position;
			parameters.countAccuracy = countTowardAccuracy && accuracyTallyType == ExplosionAccuracyTallyType.All;
			parameters.damageType = damageType;
			parameters.chainReaction = chainReaction;
			parameters.weaponType = weaponType;
			parameters.jumping = jumping;
			parameters.bonusBulletsActive = bonusBulletsActive;
			hatShot.Shot(parameters);
			if (parameters.countedAccuracy)
			{
				accuracyCounted = true;
			}
		}
		expodedRigidbody.Clear();
		for (int l = 0; l < colliders.Count; l++)
		{
			Collider hitCollider = colliders[l];
			// Each rigidbody is pushed once, even when several of its colliders were hit.
			if (hitCollider.attachedRigidbody != null && !expodedRigidbody.Contains(hitCollider.attachedRigidbody))
			{
				expodedRigidbody.Add(hitCollider.attachedRigidbody);
				hitCollider.attachedRigidbody.AddExplosionForce(explosionForce, base.transform.position, explosionRadius, upwardsModifier, ForceMode.Impulse);
			}
		}
		if (accuracyCounter != null && accuracyTargetHit && countTowardAccuracy && accuracyTallyType == ExplosionAccuracyTallyType.Once)
		{
			accuracyCounter.AddHit();
			accuracyCounted = true;
		}
		// A blast meant to count toward accuracy that counted no hit resets the "ace" achievement.
		if (countTowardAccuracy && !accuracyCounted)
		{
			InGameAchievementManager.ResetAchievement("ace");
		}
	}
}
