/*
 * Chooses and spawns floating award messages when chickens die. Damage and kill messages put
 * overkill and chain-kill candidates into bestAward, ranked by their ScoreOnStart values. Static
 * counters shared by all chickens gather kills into a multikill, whose message spawns at the
 * average position of those kills. In LateUpdate, a multikill claimed by one chicken suppresses
 * the other chickens' awards, and pending awards spawn once a frame has passed since the last
 * kill. Another static counter tracks chickens killed per level for the no-chicken-kills
 * achievement.
 */
using UnityEngine;

public class ChickenAwards : MonoBehaviour
{
	public Vector3 awardSpawnOffset;
	public GameObject overKillAward;
	public GameObject explosionKillAward;
	public GameObject[] multiKillMessages;
	public GameObject[] chainKillMessages;
	public float chainKillTimeOut = 1f;
	
	private Transform rigidbodyNode;
	private Health health;
	private Health.DamageType damageTypeOnKill;
	
	/// <summary>
	/// An overkill needs health at or below -4, meaning damage that went at least 4 points past
	/// zero.
	/// </summary>
	private int excessiveDamageThreshold = 4;
	
	private int killedFrame;
	
	static private int chickensDead = 0;
	/// <summary>
	/// Set on every chicken's Awake, so it matches the loaded level only if that level has
	/// chickens.
	/// </summary>
	static private int lastChickenMission = -1;
	
	static private int multiKillCount;
	static private int chainedKills;
	static private Vector3 positionTally = Vector3.zero;
	static bool multikillAwarded;
	
	private GameObject bestAward;
	private GameObject bestAwardPending;
    private Vector3 bestAwardPosition = Vector3.zero;
    private Vector3 bestAwardPositionPending = Vector3.zero;
	
	private bool multikillAwardedByThisChicken;
	
	private static float lastKillTime = 0;
	private static int lastKillFrame = 0;
	
	static public void OnLevelFinished()
	{
		// The achievement needs both no chicken deaths and at least one chicken in this level.
		if (chickensDead == 0)
		{
			if (lastChickenMission == Application.loadedLevel)
			{
				//no_chicken_kills
				InGameAchievementManager.ReportAchievement("no_chicken_kills", 1);
			}
		}
	}
	
	static public void OnLevelStarted()
	{
		chickensDead = 0;
	}
	
	private void Awake()
	{
		// cache the rigidbody node
		rigidbodyNode = GetComponentInChildren<Rigidbody>().transform;
		health = GetComponent<Health>();
		
		lastChickenMission = Application.loadedLevel;
	}
	
	private void OnDamaged(Health.OnDamagedParameters parameters)
	{
		if(parameters.killed == true)
		{
			// Recording the kill frame lets OverKill act only on damage in that same frame.
			killedFrame = Time.frameCount;
			damageTypeOnKill = parameters.damageType;
			if(parameters.weaponType == PlayerGun.WeaponType.ChickenLauncher)
			{
				//chicken_chicken
				InGameAchievementManager.ReportAchievement("chicken_chicken", 1);
			}
		}
		OverKill();
	}
	
	private void OverKill()
	{
		if(killedFrame == Time.frameCount)
		{
			if(health.HealthPoints <= -excessiveDamageThreshold)
			{
				if(damageTypeOnKill == Health.DamageType.Bullet)
				{
					SetBestAward(overKillAward);
				}
				else
				{
					SetBestAward(explosionKillAward);
				}
			}
		}
	}
	
	private void OnKill(bool gameOver)
	{
		// ChainKill runs before lastKillTime is updated, so it compares against the previous kill.
		ChainKill();
		
		// increment for level-wide death count
		chickensDead++;
		
		// increment for an individual instance of a killed chicken
		multiKillCount++;
		// The summed positions are divided by multiKillCount in LateUpdate to get the spawn point.
		positionTally += rigidbodyNode.position;
		lastKillTime = Time.time;
		lastKillFrame = Time.frameCount;
	}
	
	private void ChainKill()
	{
		// With a 1 s timeout, a kill at 10.0 followed by one at 10.6 is chained. The first chained
		// kill uses message index 0, and counts past the array length reuse the last message. A
		// longer gap resets the count with no message.
		if(lastKillTime + chainKillTimeOut > Time.time)
		{
			chainedKills ++;
			int killMessageIndex = chainedKills - 1;
			killMessageIndex = Mathf.Clamp(killMessageIndex, 0, chainKillMessages.Length - 1);
			SetBestAward(chainKillMessages[killMessageIndex]);
		}
		else
		{
			chainedKills = 0;
		}
	}
	
	private void SpawnAward(GameObject message, Vector3 worldPosition)
	{
		ObjectPoolManager.InstantiatePooled(message, worldPosition, Quaternion.identity);
	}

	private void LateUpdate()
	{
		// Perform multikill as necessary
		if (multiKillCount > 1 && multiKillMessages != null && multiKillMessages.Length > 0)
		{
			// Spawn a multi-kill message on this object
			if (!multikillAwarded || (multikillAwarded && multikillAwardedByThisChicken))
			{
				// Two kills pick index 0 and three pick index 1. Kills at x 0 and x 4 spawn the
				// message at x 2 plus the offset.
				int killMessageIndex = multiKillCount - 2;
				killMessageIndex = Mathf.Clamp(killMessageIndex, 0, multiKillMessages.Length - 1);
				if(SetBestAward(multiKillMessages[killMessageIndex], (positionTally / (float)multiKillCount) + awardSpawnOffset))
				{
					// Moving the award to pending and clearing bestAward keeps the multikill from
					// being replaced by this chicken's own kill awards.
					bestAwardPending = bestAward;
					bestAwardPositionPending = bestAwardPosition;
					multikillAwardedByThisChicken = true;
					bestAward = null;
				}
				// Setting this even when SetBestAward refused marks the multikill as handled, so
				// other chickens skip it.
				multikillAwarded = true;
			}
		}
		
		// if we did not award this multikill
		if(multikillAwarded && !multikillAwardedByThisChicken)
		{
			// A chicken that does not own the multikill drops its own awards.
			bestAward = null;
			bestAwardPending = null;
		}
		
		// Spawn other award message
		if(bestAward != null && !multikillAwarded)
		{
			// Multikill has priority
			// Spawn award message and reset ContactCount
			bestAwardPending = bestAward;
			bestAwardPositionPending = bestAwardPosition;
			bestAward = null;
		}
		
		// Waits until at least one frame after the latest kill, so kills from the same frame all
		// join the tally first.
		if (Time.frameCount - lastKillFrame >= 1)
		{
			if(bestAwardPending != null)
			{
				SpawnAward(bestAwardPending, bestAwardPositionPending);
			}
			
			// Only the owner, or any chicken when there is no multikill, resets the shared
			// counters. Other chickens leave them for the owner.
			if (!multikillAwarded || multikillAwardedByThisChicken)
			{
				multikillAwardedByThisChicken = false;
				bestAwardPending = null;
				bestAwardPositionPending = Vector3.zero;
				multiKillCount = 0;
				positionTally = Vector3.zero;
				multikillAwarded = false;
			}
		}

		// Cleared every frame so candidates never carry over into the next frame.
		bestAward = null;
	}
	
	private void SetBestAward(GameObject award)
	{
		SetBestAward(award, rigidbodyNode.position + awardSpawnOffset);
	}
	
	/// <summary>
	/// Returns false for null, or when the current award has a higher comboMultiplierAddition.
	/// Otherwise it returns true even if the current award keeps its place on priority. With equal
	/// additions, a new award replaces the current one only when its priority is higher.
	/// </summary>
	private bool SetBestAward(GameObject award, Vector3 spawnPosition)
	{
		if(award == null)
		{
			return false;
		}
		
		if(bestAward == null)
		{
			bestAward = award;
			bestAwardPosition = spawnPosition;
			return true;
		}

		ScoreOnStart bestScoreOnStart = bestAward.GetComponent<ScoreOnStart>();
		ScoreOnStart newAward = award.GetComponent<ScoreOnStart>();
		
		if (bestScoreOnStart.comboMultiplierAddition > newAward.comboMultiplierAddition)
		{
			return false;
		}
		
		if (bestScoreOnStart.priority < newAward.priority)
		{
			bestAward = award;
			bestAwardPosition = spawnPosition;
		}
		return true;
	}
}
