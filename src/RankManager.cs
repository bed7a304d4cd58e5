/*
 * Keeps the player's experience total in a StatCounter looked up by tag and maps it onto ranks
 * through an ascending threshold array, serving everything through static methods that read one
 * registered instance. XP added before any instance has woken is held in a static cache and folded
 * into the counter in Awake. Listeners learn of changes through two static actions: onXPChanged
 * fires after each AddXP on a live instance, and onXPLoaded relays the achievement manager's
 * data-loaded event.
 */
using UnityEngine;

public class RankManager : MonoBehaviour {

	/// <summary>
	/// XP at which each rank begins, read in ascending order; reaching or passing the last entry
	/// counts as full progress.
	/// </summary>
	public float[] rankXPThresholds;
	public string[] rankDisplayNames;
	public Texture defaultTexture;

	private StatCounter currentXP;

	/// <summary>
	/// XP reported while no instance exists; Awake adds it to the counter and then zeroes it.
	/// </summary>
	static int cachedXP;

	public static System.Action onXPLoaded;
	public static System.Action onXPChanged;

	static RankManager instance = null;

	// returns a value between 0 and 1
	public static float GetCurrentRankProgress(){
		if(instance == null)
			return 0;

		if(instance.rankXPThresholds == null || instance.rankXPThresholds.Length <= 0)
			return 0;

		float currentXP = instance.currentXP.Count;

		float currentRankLowerBound = 0;
		float currentRankUpperBound = 0;

		// The first threshold above the XP is the upper bound and the one before it the lower
		// bound (0 if it is the first). Example with {0,100,300} and 150 XP: bounds 100 and 300,
		// so (150-100)/200 = 0.25. At or past the last threshold the loop returns 1.
		for(int i = 0; i < instance.rankXPThresholds.Length; ++i){
			if(instance.rankXPThresholds[i] > currentXP){
				currentRankUpperBound = instance.rankXPThresholds[i];
				if(i > 0){ 
					currentRankLowerBound = instance.rankXPThresholds[i-1];
				}
				break;
			}
			else if(i == instance.rankXPThresholds.Length - 1){
				return 1;
			}
		}

		float rankSize = currentRankUpperBound - currentRankLowerBound;
		float progressInRank = currentXP - currentRankLowerBound;

		float rankProgress = progressInRank / rankSize;
		return rankProgress;
	}

	/// <summary>
	/// Counts thresholds from index 1 on that the XP has reached, so index 0 is never compared;
	/// with {0,100,300}, 150 XP gives rank 1 and 300 or more gives rank 2.
	/// </summary>
	public static int GetCurrentRank(){
		if(instance == null)
			return 0;

		int currentXP = instance.currentXP.Count;

		int rank = 0;
		for(int i = 1; i < instance.rankXPThresholds.Length; ++i){
			if(instance.rankXPThresholds[i] > currentXP){
				break;
			}
			rank++;
		}
		return rank;
	}

	public static int MaxRank(){
		if(instance == null)
			return 0;

		return instance.rankXPThresholds.Length;
	}

	public static string GetRankName(int rank){
		if(instance == null)
			return string.Empty;
		// Ranks at or beyond the name count give an empty string.
		if(rank >= instance.rankDisplayNames.Length)
			return string.Empty;

		return instance.rankDisplayNames[rank];
	}

	public static Texture GetRankMedalTexture(int rank){
		// Builds a 1-based two-digit name under a Resources folder, so rank 0 loads RankMedal_01
		// and rank 9 loads RankMedal_10; the cast yields null if no texture is found.
		string resourcesPath = "RankMedals/RankMedal_" + (rank+1).ToString("D2");
		Texture rankTexture = Resources.Load(resourcesPath) as Texture;

		return rankTexture;
	}

	public static string GetCurrentRankName(){
		return GetRankName(GetCurrentRank());
	}

	public static Texture GetCurrentRankMedalTexture(){
		return GetRankMedalTexture(GetCurrentRank());
	}

	public static void AddXP(int newXP){
		// With no instance yet, the XP is only cached and no change event fires.
		if(instance == null){
			cachedXP += newXP;
			return;
		}

		instance.currentXP.AddCount(newXP);

		if(onXPChanged != null)
			onXPChanged();
	}

	public void OnAchievementDataLoaded(){

		if(onXPLoaded != null)
			onXPLoaded();
	}

	void Awake(){
		instance = this;
		currentXP = CachedUniqueTagObjectMap.GetObject("XPCounter").GetComponent<StatCounter>();
		// Adds XP gathered before this instance existed, then clears the cache so it is not
		// counted twice.
		currentXP.AddCount(cachedXP);
		cachedXP = 0;

		// OnDestroy removes this same handler.
		InGameAchievementManager.onAchievementDataLoaded += OnAchievementDataLoaded;
	}

	void OnDestroy(){
		InGameAchievementManager.onAchievementDataLoaded -= OnAchievementDataLoaded;
	}
}
