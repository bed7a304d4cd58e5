/*
 * Picks which award message to show for an enemy's death and spawns it, while tracking kill
 * streaks in static fields shared by every instance. OnDamaged and OnKill run on the hit enemy and
 * propose candidates through SetBestAward, which keeps the one with the higher combo addition and
 * priority. LateUpdate then parks the winner as pending. When several enemies die in the same
 * frame, the first instance whose LateUpdate sees the multi-kill count becomes multiKillOwner and
 * shows one combined message at the average position of the kills. Pending awards spawn only in a
 * frame after the last kill, so kills in the same frame can merge first.
 */
using UnityEngine;

public class CharlieAwards : MonoBehaviour
{
    /// <summary>
    /// A head shot kill adds to the streak, and the streak award shows from the second consecutive
    /// one.
    /// </summary>
    private const int HEADSHOT_STREAK_START = 2;
    UnityEngine.Transform rigidbodyNode;
    Health health;
    /// <summary>
    /// The static counters here are shared by all enemies and describe the kill group in progress.
    /// ResetMultikillVariables clears them.
    /// </summary>
    private static int multiKillShotgunCount = 0;
    private static int multiKillCount = 0;
    private static Vector3 positionTally = Vector3.zero;
    private static int lastKillFrame = 0;
    public Vector3 awardSpawnOffset;
    /// <summary>
    /// Overkill fires when health ends at or below minus this value, which is -8 or lower with the
    /// default.
    /// </summary>
    private int excessiveDamageThreshold = 8;
    /// <summary>
    /// bestAward and this position hold the winning candidate for this frame. The Pending pair
    /// carries it into the frame where it is spawned.
    /// </summary>
    private Vector3 bestAwardPosition = Vector3.zero;
    private Vector3 bestAwardPositionPending = Vector3.zero;
    private static int headShotStreakCount = 0;
    private static bool headShotThisFrame = false;
    private static bool headShotReset = false;
    private static bool shotRegistered = false;
    public GameObject quickDrawAward, overKillAward;
    private CharlieShooting[] shootingScripts;
    private int killedFrame;
    public GameObject[] multiKillMessages;
    public GameObject[] powerKillMessages;
    public GameObject rapidKill;
    public GameObject[] chainKillMessages;
    const int firstChainKillThreshold = 2;
    /// <summary>
    /// Spray id of the most recent kill and how many consecutive kills shared it. A value of -1
    /// means there has been no kill yet.
    /// </summary>
    private static int lastKillSprayId = -1;
    private static int chainedKills = 0;
    private static bool doubleDownReported = false;
    public GameObject headShotStreak;
    /// <summary>
    /// Set once per instance, so one enemy can add at most one head shot to the streak.
    /// </summary>
    private bool headShotCounted = false;
    private UnityEngine.GameObject bestAward;
    private int frameDamagedCount = 0;
    public GameObject barrelKillAward;
    /// <summary>
    /// Instance that displays the combined message for the current group of kills. It is null when
    /// no group is open.
    /// </summary>
    private static CharlieAwards multiKillOwner = null;
    /// <summary>
    /// Holds shotPower of the killing shot when it is above 1. A non-owner with this set forwards
    /// its award to the multi-kill owner.
    /// </summary>
    int powerShotDeath = 0;
    GameObject bestAwardPending;
	// Use this for initialization
	void Awake ()
    {
        // RapidKill and QuickDraw inspect these shooting scripts at death. Awards spawn relative
        // to the first child Rigidbody, so one must exist.
        shootingScripts = GetComponents<CharlieShooting>();
        rigidbodyNode = GetComponentInChildren<Rigidbody>().transform;
        health = GetComponent<Health>();
        

	}

    void OnDamaged(Health.OnDamagedParameters parameters)
    {
        frameDamagedCount++;

        if (parameters.killed)
        {
            // Stamps the death frame. The checks below compare against it, so any damage in that
            // same frame is treated as part of the kill.
            killedFrame = Time.frameCount;
            if (parameters.weaponType == PlayerGun.WeaponType.Shotgun || parameters.weaponType == PlayerGun.WeaponType.AutomaticShotgun)
            {
                multiKillShotgunCount++;
            }

            if (parameters.sprayId != -1)
            {
                ChainKill(parameters.sprayId);
            }

            if (parameters.shotPower > 1)
            {
                
                powerShotDeath = parameters.shotPower;

                // shotPower 2 picks message 0 and 3 picks message 1. Anything past the end of the
                // array uses the last message.
                int powerShots = parameters.shotPower - 2;
                powerShots = Mathf.Clamp(powerShots, 0, powerKillMessages.Length - 1);
                    SetBestAward(powerKillMessages[powerShots]);
            }
        }
        

        // True for the killing hit and for any later hit in the same frame. shotRegistered tells
        // LateUpdate that this frame needs a head shot check.
        if (killedFrame == Time.frameCount)
        {
            shotRegistered = true;
            // Only bullet hits to the head extend the streak, and only once per enemy. Hat hits
            // merely stop the streak from resetting this frame.
            if (parameters.victomType == Shootable.VictomType.Head && parameters.damageType == Health.DamageType.Bullet && !headShotCounted)
            {
                headShotCounted = true;
                headShotThisFrame = true;

                headShotStreakCount++;

                InGameAchievementManager.ReportAchievement("headshot_streak", 1);

                if (headShotStreakCount >= HEADSHOT_STREAK_START)
                {
                    SetBestAward(headShotStreak);
                }
            }
            else if (parameters.victomType == Shootable.VictomType.Hat && parameters.damageType == Health.DamageType.Bullet)
            {
                headShotThisFrame = true;
            }
        }

        BarrelKill(parameters);
        OverKill();
    }
    void BarrelKill(Health.OnDamagedParameters parameters)
    {
        if (parameters.chainReaction == true && parameters.damageType == Health.DamageType.Explosion && killedFrame == Time.frameCount)
        {
            SetBestAward(barrelKillAward);
        }

    }
    
    void SetBestAward(GameObject award)
    {
        SetBestAward(award, rigidbodyNode.position + awardSpawnOffset);
    }

    /// <summary>
    /// Returns false for a null award or for one whose comboMultiplierAddition is lower than the
    /// current best. On a tie or a higher value, the candidate replaces the best only if its
    /// priority is strictly greater, yet the method still returns true. LateUpdate uses that true
    /// to claim multi-kill ownership. Both award objects must carry ScoreOnStart.
    /// </summary>
    bool SetBestAward(UnityEngine.GameObject award, Vector3 spawnPosition)
    {
        if (award == null)
            return false;
        

        if (bestAward == null)
        {
            bestAward = award;
            bestAwardPosition = spawnPosition;
            return true;
        }
        else
        {
            ScoreOnStart currentBest = bestAward.GetComponent<ScoreOnStart>();
            ScoreOnStart newAward = award.GetComponent<ScoreOnStart>();
            if (currentBest.comboMultiplierAddition <= newAward.comboMultiplierAddition)
            {
                if (currentBest.priority < newAward.priority)
                {
                    bestAward = award;
                    bestAwardPosition = spawnPosition;
                }
                return true;
            }
        }
        return false;
    }

    void OverKill()
    {
        // HealthPoints is read after the killing damage, so only the kill frame can award
        // overkill.
        if (killedFrame == Time.frameCount && health.HealthPoints <= -excessiveDamageThreshold)
        {
            SetBestAward(overKillAward);
        }
    }

    void OnKill(bool gameOver)
    {
        QuickDraw();
        RapidKill();
        // The running sum lets LateUpdate place the multi-kill message at the average position.
        // For example, kills at x=2 and x=6 give x=4 plus awardSpawnOffset.
        multiKillCount++;
        lastKillFrame = Time.frameCount;
        positionTally += rigidbodyNode.position;
    }

    void ChainKill(int sprayId)
    {
        // Three kills from spray 7 in a row give counts 1, 2 and 3, which show chain message 0 and
        // then message 1. A kill from another spray restarts the count at 1.
        if (lastKillSprayId == sprayId)
        {
            chainedKills++;
            if (chainedKills >= firstChainKillThreshold)
            {
                {
                    int chainKills = chainedKills - firstChainKillThreshold;
                    chainKills = Mathf.Clamp(chainKills, 0, chainKillMessages.Length - 1);
                    SetBestAward(chainKillMessages[chainKills]);
                }
            }
        }
        else
        {
            chainedKills = 1;
        }
        lastKillSprayId = sprayId;
    }
	// Update is called once per frame
	void Update ()
    {
        // Every Update runs before any LateUpdate. The first LateUpdate each frame therefore sees
        // this flag false and runs the single streak check, and later instances skip it.
        headShotReset = false;
	}

    void SpawnAward(GameObject message, Vector3 worldPosition)
    {
        ObjectPoolManager.InstantiatePooled(message, worldPosition, Quaternion.identity);
    }

    void RapidKill()
    {
        // The rapid kill award goes to enemies that die before any of their shooting scripts has
        // fired.
        bool rapidKilled = false;
        foreach (CharlieShooting shootingScript in shootingScripts)
        {
            if (shootingScript.HasShot)
            {
                rapidKilled = true;
                break;
            }
        }

        if (!rapidKilled)
        {
            InGameAchievementManager.ReportAchievement("rapid_kill_1", 1);
            SetBestAward(rapidKill);
        }
    }

    void QuickDraw()
    {
        // Quick draw is awarded when any shooting script reports its danger effect was active at
        // death.
        bool active = false;
        foreach (CharlieShooting shootingScript in shootingScripts)
        {
            if (shootingScript.HadDangerEffectOnDeath)
            {
                active = true;
                break;
            }
        }
        if (active)
        {
            InGameAchievementManager.ReportAchievement("quick_draw_1", 1);
            SetBestAward(quickDrawAward);
        }
    }

    void LateUpdate()
    {
        // Two shotgun kills in one group report double_down once. The flag stops repeats until the
        // group is reset.
        if (multiKillShotgunCount == 2 && !doubleDownReported)
        {
            doubleDownReported = true;
            InGameAchievementManager.ReportAchievement("double_down", 1);
        }
        // Runs only for a group of two or more kills, and only on the instance that owns the group
        // or when nobody owns it yet.
        if (multiKillCount > 1 && multiKillMessages != null && multiKillMessages.Length > 0 && (multiKillOwner == null || (multiKillOwner != null && multiKillOwner == this)))
        {

            // Two kills show message 0, three kills show message 1, and so on, clamped to the last
            // message.
            int multiKills = multiKillCount - 2;

            if (multiKillOwner == this)
            {
                // On a later frame the owner restores its parked award so that it competes with
                // the message for the larger group.
                bestAward = bestAwardPending;
            }
            multiKills = Mathf.Clamp(multiKills, 0, multiKillMessages.Length - 1);
           
            // If the multi-kill message wins, or there is no owner yet, this instance becomes
            // owner and parks the current best with its position.
            if (SetBestAward(multiKillMessages[multiKills], positionTally / (float)multiKillCount + awardSpawnOffset) || multiKillOwner == null)
            {
                bestAwardPending = bestAward;
                bestAwardPositionPending = bestAwardPosition;
                multiKillOwner = this;
                bestAward = null;
            }
        }

        // Other dead enemies in the group drop their own awards. A power shot kill is instead
        // offered to the owner at the owner's pending position.
        if (multiKillOwner != null && multiKillOwner != this)
        {
            if (powerShotDeath > 0)
            {
                multiKillOwner.SetBestAward(bestAward, multiKillOwner.bestAwardPositionPending);
            }
                
            powerShotDeath = 0;
            bestAward = null;
            bestAwardPending = null;
        }
        
        // With no group open, this enemy's best award waits in pending until the next frame.
        if (bestAward != null && multiKillOwner == null)
        {
            bestAwardPending = bestAward;
            bestAwardPositionPending = bestAwardPosition;
            bestAward = null;
        }
        
        // lastKillFrame is static, so a kill this frame by any enemy postpones spawning. Awards
        // appear in the first frame after kills stop.
        if (Time.frameCount - lastKillFrame >= 1)
        {
            if (bestAwardPending != null)
            {
                SpawnAward(bestAwardPending, bestAwardPositionPending);
                bestAwardPending = null;
            }

            // Only the owner or a lone enemy clears the shared group state.
            if (multiKillOwner == null || multiKillOwner == this)
            {
                ResetMultikillVariables();
            }
        }
        bestAward = null;
        // Resets the streak when a kill frame had no head or hat shot. headShotReset limits this
        // check to the first LateUpdate of the frame.
        if (!headShotReset && !headShotThisFrame && shotRegistered)
        {
            headShotStreakCount = 0;
            InGameAchievementManager.ResetAchievement("headshot_streak");
        }

        headShotReset = true;
        shotRegistered = false;

        headShotThisFrame = false;
        frameDamagedCount = 0;
        
	}

    void ResetMultikillVariables()
    {
        multiKillOwner = null;
        bestAwardPending = null;
        bestAwardPositionPending = Vector3.zero;

        multiKillCount = 0;
        multiKillShotgunCount = 0;
        doubleDownReported = false;
        positionTally = Vector3.zero;
    }

    void OnDisable()
    {
        // A disabled owner releases the group so that the shared counters are not left claimed.
        if (multiKillOwner == this)
        {
            ResetMultikillVariables();
        }
    }

    /// <summary>
    /// Clears the streak and this frame's flags without resetting the achievement.
    /// </summary>
    public static void ResetHeadShotStreak()
    {
        headShotStreakCount = 0;
        headShotReset = true;
        shotRegistered = false;

        headShotThisFrame = false;
    }
}
