/*
 * Shootable hat that falls off when its health runs out. The first fatal hit adds a Rigidbody,
 * throws the hat, reports achievements and spawns the award message. Every hit also plays the
 * hat's animation and passes on to the base Shootable.
 */
using UnityEngine;

public class CharlieHatShot : Shootable
{
    public Vector3 randomVelocityMin = new Vector3(0, 0, 0);
    public Vector3 randomVelocityMax = new Vector3(0, 0, 0);
    public Transform charlieRoot;
    public float health = 1;
    public int mass = 5;
    public string achievementID = string.Empty;
    private StatCounter hatCounter;
    public GameObject hatShotAwardMessage;
    public int initialVelocityScaleMin = 0;
    public bool dropOnDeath = false;
    public bool awardGraveRobberOnShot = false;
    bool hatShotAwardMessageOn = true;

    /// <summary>
    /// A hat counts as dropped once it has a Rigidbody, which only Drop adds.
    /// </summary>
    public bool Dropped { get { return (rigidbody != null); } }

    void Start()
    {
        if (hatCounter == null)
        {
            hatCounter = CachedUniqueTagObjectMap.GetObject("HatCounter").GetComponent<StatCounter>();
        }
        Initialise();
    }

    public override void Shot(Shootable.OnShotParameters parameters)
    {
        health -= parameters.damage;

        // Health can go negative. Only the first hit that brings it to zero or below while the hat
        // is attached drops it.
        if (health <= 0 && this.rigidbody == null)
        {
            if (achievementID != string.Empty)
            {
                InGameAchievementManager.ReportAchievement(achievementID, 1);
            }
            Drop();
            // Applies an impulse of 100 along the shot direction at the hit point.
            rigidbody.AddForceAtPosition(parameters.direction * 100, parameters.point, ForceMode.Impulse);

            if (hatShotAwardMessage != null && hatShotAwardMessageOn)
            {
                InGameAchievementManager.ReportAchievement("mad_hatter", 1);
                if (awardGraveRobberOnShot)
                {
                    InGameAchievementManager.ReportAchievement("grave_robber", 1);
                }
                if (hatCounter)
                {
                    hatCounter.Increment();
                }
                ObjectPoolManager.InstantiatePooled(hatShotAwardMessage, transform.position, Quaternion.identity);
            }

            SendMessage("OnBlinkEvent", SendMessageOptions.DontRequireReceiver);
            // Each axis of the velocity is chosen at random between the min and max vectors.
            rigidbody.velocity = new Vector3(UnityEngine.Random.Range(randomVelocityMin.x, randomVelocityMax.x), UnityEngine.Random.Range(randomVelocityMin.y, randomVelocityMax.y), UnityEngine.Random.Range(randomVelocityMin.z, randomVelocityMax.z));

            // Slow throws are raised to initialVelocityScaleMin, and a zero vector is first
            // pointed along +x. For example, with a minimum of 3, (1,0,0) becomes (3,0,0).
            if (initialVelocityScaleMin > rigidbody.velocity.magnitude)
            {
                if (rigidbody.velocity.sqrMagnitude == 0)
                    rigidbody.velocity = new Vector3(1, 0, 0);
                rigidbody.velocity = rigidbody.velocity.normalized * initialVelocityScaleMin;
            }
        }
        
        if(animation != null)
        {
            animation.Play();
        }
        base.Shot(parameters);
    }

    public void Drop()
    {
        // Adding the body makes Dropped true, so repeated calls do nothing. The hat is then
        // reparented to charlieRoot.
        if (rigidbody == null)
        {
            Rigidbody rigidBody = gameObject.AddComponent<Rigidbody>();
            rigidBody.mass = mass;
            rigidBody.isKinematic = false;
            transform.parent = charlieRoot;
        }
    }
}
