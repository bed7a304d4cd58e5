/*
 * Flies a projectile toward a target and spawns a pooled explosion on impact. Awake turns the two
 * layer masks into layer indices and caches the inverse speed. Launch then sets the flight time,
 * velocity, a possibly predicted target and the starting layer, and hands off to LaunchSpecific
 * for subclasses. A collision after the launch frame calls Impact, which by default calls Explode.
 * Explode passes the shot's data to the explosion and returns this object to the pool.
 */
using UnityEngine;

public class Ballistic : MonoBehaviour
{
    protected Vector3 launchPosition = Vector3.zero;
    public float speed;
    public float fullCollisionBufferTime = 0.1f;

        public int sprayId = -1;
        public PlayerGun.WeaponType weaponType = PlayerGun.WeaponType.GrenadeLauncher;
    public GameObject explosionEffect;
    protected float launchTime;
    protected float flightTime;
    protected int launchFrame;
    protected bool launched;
    protected bool fullCollisionOn;
    public LayerMask rocketLaunchLayer;
    public LayerMask rocketFullCollisionLayer;
    protected Vector3 velocity;
    protected int launchCollisionLayer;
    protected int fullCollisionLayer;
    protected bool canExplode;
    protected Vector3 target;
    protected Vector3 travelVector;
    protected float inverseSpeedDefault = 1.0f;
    protected float inverseSpeed = 1.0f;
    protected float inverseFlightTime = 1.0f;
    protected Shootable shootableTarget;
    protected bool bonusBulletsActive;
    protected bool autoPickupCoins;
	protected bool jumped;

	// Use this for initialization
	protected void Awake()
	{
		// Only the first index MaskToIndcies returns for each mask is kept. A null or empty result
		// leaves that layer at 0.
		int[] launchLayerIndcies = LayerMaskUtility.MaskToIndcies(rocketLaunchLayer);
		if (launchLayerIndcies != null && launchLayerIndcies.Length > 0)
			launchCollisionLayer = launchLayerIndcies[0];

		int[] fullLayerIndcies = LayerMaskUtility.MaskToIndcies(rocketFullCollisionLayer);
		if (fullLayerIndcies != null && fullLayerIndcies.Length > 0)
			fullCollisionLayer = fullLayerIndcies[0];

		// A speed of 0 makes this infinite, and every flight time derived from it as well.
		inverseSpeedDefault = 1.0f / speed;
	}

    public void Launch(Vector3 target, Shootable shootable, int newSprayId, PlayerGun.WeaponType newWeaponType, PlayerShooting playerShooting, float timeSinceLaunch, bool newAutoPickupCoins, bool isJumping)
    {
        bonusBulletsActive = playerShooting.BonusBulletsActive();
        jumped = isJumping;
        weaponType = newWeaponType;
        sprayId = newSprayId;
        // Pooled instances are reused, so each launch resets the layer, turns full collision off
        // and re-arms canExplode.
        gameObject.layer = launchCollisionLayer;
        fullCollisionOn = false;
        canExplode = true;
        rigidbody.drag = 0;
        shootableTarget = shootable;
        autoPickupCoins = newAutoPickupCoins;

        inverseSpeed = inverseSpeedDefault;
        // Hero time scales the inverse speed by 0.75, which cuts the flight time to three
        // quarters.
        if (playerShooting.HeroTimeActive())
            inverseSpeed *= .75f;

        launchPosition = transform.position;
        launched = true;
        // Subtracting timeSinceLaunch backdates the launch for shots that are spawned late.
        launchTime = Time.time - timeSinceLaunch;
        launchFrame = Time.frameCount;
        this.target = target;
        travelVector = this.target - launchPosition;
        flightTime = travelVector.magnitude * inverseSpeed;
        // Flight times over 4 s are shortened to 2 + t/2. For example, 10 s becomes 10 + min(0, 2
        // - 5) = 7 s. Times of 4 s or less are unchanged.
        flightTime += Mathf.Min(0.0f, 2.0f - flightTime * 0.5f);
        inverseFlightTime = 1.0f / flightTime;
        // The result is the average velocity that covers travelVector in flightTime.
        velocity = travelVector * inverseFlightTime;

        if (shootable != null && shootable.predictPositionOnShoot && shootable.rigidbodyNode != null)
        {
            // Flight time is recomputed from the closing speed along z. For example, a 20-unit z
            // gap, a projectile z-speed of 10 and a target z-speed of 5 give 4 s. The target is
            // then moved by the target's velocity over that time.
            flightTime = travelVector.z / (velocity.z - shootable.rigidbodyNode.velocity.z);
            inverseFlightTime = 1.0f / flightTime;
            var predictedTravelVector = shootable.rigidbodyNode.velocity * flightTime;
            this.target += predictedTravelVector;

            travelVector = this.target - launchPosition;
            velocity = travelVector * inverseFlightTime;
        }
        else
            if (playerShooting.rigidbody.velocity.x > 0 && shootable != null && shootable.rigidbodyNode != null)
        {
            // Without prediction, only the target's x is led, and only while the shooter moves
            // toward +x.
            this.target.x += shootable.rigidbodyNode.velocity.x * flightTime;
            travelVector = this.target - launchPosition;
            velocity = travelVector * inverseFlightTime;
        }

        LaunchSpecific(this.target, newSprayId, newWeaponType);
        transform.LookAt(this.target);
    }

    protected virtual void LaunchSpecific(Vector3 target, int newSprayId, PlayerGun.WeaponType newWeaponType)
    {}

    void OnCollisionEnter(Collision collision)
    {
        // Contacts in the launch frame itself are ignored.
        if (Time.frameCount > launchFrame)
            Impact(collision);
    }

    protected virtual void Impact(Collision collision)
    {
        Explode();
    }

    public Explosion Explode()
    {
        if (!canExplode)
            return null;

        Explosion explosion = null;
        if (explosionEffect != null)
        {
            var explosionInstance = ObjectPoolManager.InstantiatePooled(explosionEffect, transform.position, Quaternion.identity);
            explosion = explosionInstance.GetComponent<Explosion>();
            if (explosion != null)
            {
                explosion.sprayId = sprayId;
                explosion.weaponType = weaponType;
                explosion.autoPickupCoins = autoPickupCoins;
				explosion.jumping = jumped;
                explosion.bonusBulletsActive = bonusBulletsActive;
                explosion.CountTowardsAccuracy = true;
            }
        }

        ObjectPoolManager.DestroyPooled(gameObject);
        // canExplode is cleared, so a repeat call such as a second collision returns null instead
        // of spawning another explosion.
        canExplode = false;

        return explosion;
    }
}
