/*
 * Enemy projectile that, when fired from the pool with ShootAt, picks a speed, leads a target
 * moving along x and flies straight on its rigidbody. Update counts down the flight and life
 * timers, reduces the smoothing of an attached danger effect, and plays warning beeps that get
 * faster near arrival. It returns the bullet to the pool when its life runs out. Hitting a
 * Shootable sends bullet damage and ends the bullet. Being shot either destroys it or, if it is
 * deflectable, knocks it aside onto another layer.
 */
using UnityEngine;

public class CharlieBullet : Bullet
{
    public float speed = 1f;
    public float lifeTime = 10f;
    public float timeToPlayer = 1f;
    public GameObject collisionEffect;
    public Transform effectSpawn;
    public Collider bulletCollider;
    GameObject dangerEffect;
    Animation dangerAnimation;
    FollowXYZ dangerFollow;
    float lifeTimer;
    /// <summary>
    /// Reciprocal of the flight time, used in Update to express the time left as a fraction. It
    /// keeps its previous value when the flight time is not positive.
    /// </summary>
    float predictedFlightTime; float inversePredictedFlightTime = 1f;
    float predictedFlightTimeLeft;
    public LayerMask bulletDeflectionLayer;
    /// <summary>
    /// First layer in bulletDeflectionLayer. A deflected bullet's collider moves to this layer
    /// until the bullet is pooled.
    /// </summary>
    int deflectionLayer;
    public bool deflectable = false;
    public bool explodeOnShot = false;
    public float deflectionTimer = 0.05f;
    public GameObject deflectionCallout, interceptionCallout;
    int defaultLayer;
    public float warningBeepTimeDecay = 0.9f;
    public float warningBeepTime = 0.5f;
    float minBeepTime = 0.1f;
    float deflectTime;
    public AnimationClip flightPathAnimation;
    public bool dieAtEndOfFlightTime;
    public Rigidbody rigidbodyNode;
    public Animation animationNode;
    public bool warningBeeps = false;
    /// <summary>
    /// Static, so one beep clock is shared by every bullet and beeps from several bullets are
    /// rate-limited together.
    /// </summary>
    static float lastTimeWarningBeep = 0;
    private float beepDelay;
    float adjustedSpeed;
    public float AdjustedSpeed { get { return adjustedSpeed; } }
    /// <summary>
    /// Stops DestroyBullet from pooling the bullet twice, for example when a collision and a
    /// timeout happen in the same frame. ShootAt clears it on reuse.
    /// </summary>
    bool destroyed = false;
    PlayerMovement playerMovement;

    void Awake()
    {
        int[] bulletDeflectionLayerIndexs = LayerMaskUtility.MaskToIndcies(bulletDeflectionLayer);
        if(bulletDeflectionLayerIndexs != null && bulletDeflectionLayerIndexs.Length>0)
            deflectionLayer = bulletDeflectionLayerIndexs[0];
        if (rigidbodyNode == null)
            rigidbodyNode = rigidbody;
        if (bulletCollider == null)
            bulletCollider = GetComponentInChildren<Collider>();
        // The collider's starting layer, which DestroyBullet restores so a deflected bullet is
        // back on it when reused.
        defaultLayer = bulletCollider.gameObject.layer;
        if (animationNode == null)
            animationNode = animation; 
        if (effectSpawn == null)
            effectSpawn = transform;
    }

    public override float GetSpeed()
    {
        return speed;
    }

    Vector3 PredictedTargetPosition(float time, Vector3 targetPosition, Vector3 targetVelocity)
    {
        // Only x is extrapolated, while y and z stay at the current target position. For example,
        // x=5 moving 2 per second over 1.5 s gives x=8.
        return new Vector3(targetPosition.x + (targetVelocity.x * time), targetPosition.y, targetPosition.z);
    }

    public override void ShootAt(Vector3 targetPosition, Vector3 targetVelocity, PlayerMovement _playerMovement)
    {
        playerMovement = _playerMovement;
        destroyed = false;
        beepDelay = warningBeepTime;
        deflectTime = Time.time + deflectionTimer;
        Vector3 directionFromTargetToPlayer = targetPosition - transform.position;
        // The speed lies halfway between speed and the speed needed to arrive within timeToPlayer,
        // and never drops below speed. With speed 10, distance 30 and timeToPlayer 1, the needed
        // speed is 30, the adjusted speed is 20 and the flight time is 1.5 s.
        adjustedSpeed = speed + (Mathf.Max(speed,((directionFromTargetToPlayer) / timeToPlayer).magnitude) - speed) * 0.5f;
        // The flight time uses the distance to the current target position, not the predicted one.
        predictedFlightTime = predictedFlightTimeLeft = directionFromTargetToPlayer.magnitude / adjustedSpeed;
        targetPosition = PredictedTargetPosition(predictedFlightTime, targetPosition, targetVelocity);
        // Re-aims at the predicted position while keeping the speed already computed.
        directionFromTargetToPlayer = targetPosition - transform.position;
        if (predictedFlightTime > 0)
            inversePredictedFlightTime = 1 / predictedFlightTime;
        rigidbodyNode.velocity = directionFromTargetToPlayer.normalized * adjustedSpeed;
        transform.rotation = Quaternion.LookRotation(rigidbodyNode.velocity);
        
        // Clears any spin and drag left over from an earlier use of the pooled object.
        rigidbodyNode.angularVelocity = Vector3.zero;

        lifeTimer = lifeTime;
        rigidbodyNode.drag = 0;

        if (flightPathAnimation != null && animationNode != null)
        {
            animationNode.Stop();
            animationNode.Play(flightPathAnimation.name);
            // Scales the clip so it finishes as the bullet arrives. For example, a 3 s clip over a
            // 1.5 s flight plays at speed 2.
            animationNode[flightPathAnimation.name].speed = flightPathAnimation.length / predictedFlightTime;
            animationNode.Sample();
        }

        if (dieAtEndOfFlightTime)
        {
            // The bullet then ends on arrival, and Update spawns its collision effect at that
            // point.
            lifeTimer = predictedFlightTime;
        }
    }

    /// <summary>
    /// Uses the flight time from ShootAt. The effect must carry FollowXYZ and AnimationSetup. It
    /// follows effectSpawn, and its clip is sped up so the rest of it ends on arrival.
    /// </summary>
    public void SetDangerEffect(GameObject dangerEffect)
    {
        if (dangerEffect == null)
            return;

        this.dangerEffect = dangerEffect;

        dangerFollow = dangerEffect.GetComponent<FollowXYZ>();

        dangerFollow.followObject = effectSpawn;

        dangerFollow.enabled = true;
        if (predictedFlightTime > 0)
        {
            dangerFollow.smoothingWeight = 0.05f;
        }
        else
        {
            dangerFollow.smoothingWeight = 0f;
        }

        dangerAnimation = dangerEffect.GetComponent<AnimationSetup>().animationComponent;
        if (predictedFlightTime > 0)
            dangerAnimation[dangerAnimation.clip.name].speed = (dangerAnimation.clip.length - dangerAnimation[dangerAnimation.clip.name].time) / predictedFlightTime;
    }

	void Update ()
    {
        lifeTimer -= Time.deltaTime;
        predictedFlightTimeLeft -= Time.deltaTime;
        if (predictedFlightTimeLeft > 0 && dangerFollow != null)
        {
            // The weight falls from 0.1 at launch to 0 at arrival, for example 0.05 halfway
            // through.
            dangerFollow.smoothingWeight = Mathf.Clamp(predictedFlightTimeLeft * inversePredictedFlightTime * 0.1f, 0, 1);
        }
        else if (predictedFlightTimeLeft <= 0)
        {
            // Once the predicted flight time is used up, the danger effect goes back to the pool
            // even if the bullet keeps flying.
            DestroyDangerEffect();
        }
        if (lifeTimer <= 0)
        {
            if(dieAtEndOfFlightTime)
                SpawnCollisionEffect();

            DestroyAll();
        }
        // The gap between beeps shrinks with the time left. With warningBeepTime 0.5, halfway
        // through the gap is 0.25 s, and it never falls below 0.1 s.
        if (warningBeeps && Time.time - lastTimeWarningBeep > Mathf.Max(minBeepTime,beepDelay * predictedFlightTimeLeft * inversePredictedFlightTime))
        {
            audio.Play();
            lastTimeWarningBeep = Time.time;
            
        }
	}

    void SpawnCollisionEffect()
    {
        if (collisionEffect != null)
        {
            ObjectPoolManager.InstantiatePooled(collisionEffect, effectSpawn.position, Quaternion.identity);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        Shootable shootable = collision.collider.GetComponent<Shootable>();
        if (shootable == null)
            return;
        Shootable.OnShotParameters parameters = new Shootable.OnShotParameters();
        // Uses the first contact point as the hit point.
        parameters.point = collision.contacts[0].point;
        parameters.direction = rigidbodyNode.velocity.normalized;
        parameters.damageType = Health.DamageType.Bullet;
        parameters.countAccuracy = false;
        shootable.Shot(parameters);

        SpawnCollisionEffect();
        DestroyAll();
    }

    void DestroyDangerEffect()
    {
        if (dangerEffect != null)
        {
            if (dangerAnimation != null)
                dangerAnimation[dangerAnimation.clip.name].speed = 1;

            ObjectPoolManager.DestroyPooled(dangerEffect);
            dangerEffect = null;
        }
    }

    void DestroyAll()
    {
        DestroyDangerEffect();
        DestroyBullet();
    }

    void DestroyBullet()
    {
        if (destroyed == false)
        {
            destroyed = true;
            // Puts a deflected collider back on its starting layer before pooling.
            bulletCollider.gameObject.layer = defaultLayer;
            ObjectPoolManager.DestroyPooled(gameObject);
        }
    }

    /// <summary>
    /// Pools the bullet but leaves any danger effect in place.
    /// </summary>
    public void OnEndOfLevelAutoPool()
    {
        DestroyBullet();
    }

    public void OnShot(Shootable.OnShotParameters shotParameters)
    {
        // Explosions, or any shot at a bullet with explodeOnShot, intercept it by spawning the
        // effect and callout and then removing it.
        if (explodeOnShot || shotParameters.damageType == Health.DamageType.Explosion)
        {
            SpawnCollisionEffect();
            SpawnCallout(interceptionCallout);

            DestroyAll();
        }
        else if (deflectable && deflectTime < Time.time)
        {
            // After the deflectionTimer grace period, a deflectable bullet gets a push of 10 to
            // the left or right. It also gets an upward push of a whole number from 4 to 9, since
            // the integer Random.Range excludes its maximum.
            float x = 10;
            float y = UnityEngine.Random.Range(4, 10);
            if (UnityEngine.Random.value > 0.5f)
                x = -10;
            rigidbodyNode.velocity += new Vector3(x, y, 0);
            transform.rotation = Quaternion.LookRotation(rigidbodyNode.velocity);
            bulletCollider.gameObject.layer = deflectionLayer;
            SpawnCallout(deflectionCallout);
            
            // Reports the running deflect achievement only when the player was moving in the Run
            // state.
            if (playerMovement != null && playerMovement.State == PlayerMovement.MovementState.Run)
            {
                InGameAchievementManager.ReportAchievement("running_deflect_1", 1);
            }
        }
    }

    void SpawnCallout(GameObject callout)
    {
        if (callout != null)
            ObjectPoolManager.InstantiatePooled(callout, effectSpawn.position, Quaternion.identity);
    }
}
