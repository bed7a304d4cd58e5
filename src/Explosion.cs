using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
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
		defaultWeaponType = weaponType;
		comboCounter = CachedUniqueTagObjectMap.GetObject("ComboCounter").GetComponent<ComboCounter>();
		GameObject @object = CachedUniqueTagObjectMap.GetObject("AccuracyCounter");
		if (@object != null)
		{
			accuracyCounter = @object.GetComponent<AccuracyCounter>();
		}
	}

	private void Start()
	{
		InitiateExplosion(0.01f);
	}

	public void InitiateExplosion(float delay)
	{
		CancelInvoke();
		weaponType = defaultWeaponType;
		countTowardAccuracy = defaultCountTowardsAccuracy;
		jumping = false;
		chainReaction = false;
		bonusBulletsActive = false;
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
		Collider[] array = Physics.OverlapSphere(base.transform.position, explosionRadius, hitLayers);
		foreach (Collider collider in array)
		{
			if (colliders.Contains(collider))
			{
				continue;
			}
			bool flag = false;
			Vector3 vector = collider.bounds.center - base.transform.position;
			RaycastHit[] array2 = Physics.RaycastAll(base.transform.position + vector.normalized * definateExplosionRadius, vector.normalized, vector.magnitude, hitLayers);
			System.Array.Sort(array2, (RaycastHit a, RaycastHit b) => a.distance.CompareTo(b.distance));
			foreach (RaycastHit raycastHit in array2)
			{
				if (raycastHit.collider == collider)
				{
					colliders.Add(collider);
					flag = true;
					break;
				}
				if (raycastHit.collider.GetComponent<ExplosionBlocker>() != null)
				{
					flag = true;
					break;
				}
				if (raycastHit.collider.attachedRigidbody == null)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				colliders.Add(collider);
			}
		}
		shotObjects.Clear();
		shootables.Clear();
		hatsShot.Clear();
		bool flag2 = false;
		bool flag3 = false;
		for (int num3 = colliders.Count - 1; num3 >= 0; num3--)
		{
			Collider collider2 = colliders[num3];
			Health componentInParents = collider2.gameObject.GetComponentInParents<Health>();
			Shootable component = collider2.gameObject.GetComponent<Shootable>();
			CharlieHatShot charlieHatShot = component as CharlieHatShot;
			if (component == null)
			{
				continue;
			}
			Vector3 vector2 = component.transform.position - base.transform.position;
			if (component.explosiveDamageMaxDistance * component.explosiveDamageMaxDistance < vector2.sqrMagnitude)
			{
				colliders.Remove(colliders[num3]);
				continue;
			}
			if (component.countTowardsAccuracy && accuracyCounter != null && !accuracyCounter.enableOver100PercentAccuracy)
			{
				flag2 = true;
			}
			if (charlieHatShot != null)
			{
				hatsShot.Add(charlieHatShot);
				continue;
			}
			shootables.Add(component);
			if (componentInParents != null && !shotObjects.ContainsKey(componentInParents))
			{
				shotObjects.Add(componentInParents, component);
			}
			else if (componentInParents != null && shotObjects.ContainsKey(componentInParents) && shotObjects[componentInParents].damageMultiplier < component.damageMultiplier)
			{
				shotObjects[componentInParents] = component;
			}
		}
		for (int j = 0; j < shootables.Count; j++)
		{
			Shootable shootable = shootables[j];
			Vector3 vector3 = shootable.transform.position - base.transform.position;
			parameters.damage = damage;
			if (!shotObjects.ContainsValue(shootable))
			{
				parameters.damage = 0f;
			}
			parameters.direction = vector3.normalized;
			parameters.disatance = vector3.magnitude;
			parameters.point = shootable.transform.position;
			parameters.countAccuracy = countTowardAccuracy && accuracyTallyType == ExplosionAccuracyTallyType.All;
			parameters.damageType = damageType;
			parameters.sprayID = sprayId;
			parameters.chainReaction = chainReaction;
			parameters.weaponType = weaponType;
			parameters.autoPickupCoins = autoPickupCoins;
			parameters.jumping = jumping;
			parameters.bonusBulletsActive = bonusBulletsActive;
			shootable.Shot(parameters);
			if (parameters.countedAccuracy)
			{
				flag3 = true;
			}
		}
		for (int k = 0; k < hatsShot.Count; k++)
		{
			CharlieHatShot charlieHatShot2 = hatsShot[k];
			Vector3 vector4 = charlieHatShot2.transform.position - base.transform.position;
			parameters.damage = damage;
			parameters.direction = vector4.normalized;
			parameters.disatance = vector4.magnitude;
			parameters.point = charlieHatShot2.transform.position;
			parameters.countAccuracy = countTowardAccuracy && accuracyTallyType == ExplosionAccuracyTallyType.All;
			parameters.damageType = damageType;
			parameters.chainReaction = chainReaction;
			parameters.weaponType = weaponType;
			parameters.jumping = jumping;
			parameters.bonusBulletsActive = bonusBulletsActive;
			charlieHatShot2.Shot(parameters);
			if (parameters.countedAccuracy)
			{
				flag3 = true;
			}
		}
		expodedRigidbody.Clear();
		for (int l = 0; l < colliders.Count; l++)
		{
			Collider collider3 = colliders[l];
			if (collider3.attachedRigidbody != null && !expodedRigidbody.Contains(collider3.attachedRigidbody))
			{
				expodedRigidbody.Add(collider3.attachedRigidbody);
				collider3.attachedRigidbody.AddExplosionForce(explosionForce, base.transform.position, explosionRadius, upwardsModifier, ForceMode.Impulse);
			}
		}
		if (accuracyCounter != null && flag2 && countTowardAccuracy && accuracyTallyType == ExplosionAccuracyTallyType.Once)
		{
			accuracyCounter.AddHit();
			flag3 = true;
		}
		if (countTowardAccuracy && !flag3)
		{
			InGameAchievementManager.ResetAchievement("ace");
		}
	}
}
