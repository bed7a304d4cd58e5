/*
 * Fronts the platform leaderboard and achievement services through one instance that static
 * methods reach. Awake builds a single PlatformServices object that serves as both the leaderboard
 * and the achievement backend, and the public paths check its Available() before using it. Scores
 * go out from local level data in SubmitOnlineScoreInternal. Scores that come back are filtered to
 * the current player and cached per leaderboard ID in playerRankings, which the score and rank
 * getters read and onScoreForPlayerUpdated announces. An authentication change clears that cache
 * and asks both services to reload.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A plain value record of one player's entry on one leaderboard; because it is a struct, each
/// store into playerRankings and each pass to onScoreForPlayerUpdated copies it.
/// </summary>
public struct LeaderboardScore
{
    public string leaderboardId;
    public string formattedValue;
    public int value;
    public DateTime date;
    public string playerId;
    public int rank;
    public bool isFriend;
    public string alias;
	
	public override string ToString() 
	{
		// Used for the debug logging in OnScoreForPlayerLoaded.
		return "LeaderboardScore: leaderboardId: " + leaderboardId + " formattedValue: " + formattedValue + " value: " + value + " date " + date + " playerId " + playerId + " rank " + rank + " isFriend " + isFriend + " alias " + alias; 
	}
};

public class LeaderboardManager : MonoBehaviour 
{
	/// <summary>
	/// Set by the first Awake only; while it is null the static entry points return -1 or do
	/// nothing.
	/// </summary>
	private static LeaderboardManager instance;
	
	// Use this action to retrieve data and perfrom actions upon leaderboard getscores completion
	public static Action<LeaderboardScore> onScoreForPlayerUpdated;
	
	/// <summary>
	/// Supplies local scores and chapter leaderboard IDs; it is used without a null check, so it
	/// must be assigned before scores are submitted or chapter lookups run.
	/// </summary>
	public PersistantLevelDataManager levelData;
	private Leaderboards leaderboards;
	/// <summary>
	/// Holds the same object as leaderboards, cast in Awake.
	/// </summary>
	private Achievements achievements;
	
	public IDMapStringString gameCenterLeaderboardIDs;
	public IDMapStringString gameCircleLeaderboardIDs;
	public IDMapStringString steamLeaderboardIDs;
	
	public IDMapStringString gameCenterAchievementIDs;
	public IDMapStringString gameCircleAchievementIDs;
	public IDMapStringString steamAchievementIDs;

	private bool debugLeaderboards = false;
	private bool debugAchievements = false;
	
/// <summary>
/// Holds the latest score of the current player for each leaderboard ID; a later result for the
/// same ID overwrites the earlier one, and the dictionary is emptied when authentication changes.
/// </summary>
private Dictionary<string, LeaderboardScore> playerRankings = new Dictionary<string, LeaderboardScore>();
	
	// Default is "OFFLINE";
	public string rankingOfflineText = "OFFLINE";
	/// <summary>
	/// Shown as the formatted rank when no ranking is cached but leaderboards are available;
	/// rankingOfflineText is shown when they are not.
	/// </summary>
	public string rankingNotRankedText = "NOT RANKED";
	
	public static LeaderboardManager GetInstance()
	{
		return instance;
	}
	
	// Submits a high score for a specific game mode ( in the cotext of the level index )
	public static void SubmitOnlineScore(int levelIndex, GameModes gameMode)
	{
		if(instance != null)
		{
			instance.SubmitOnlineScoreInternal(levelIndex, gameMode);
		}
	}
	
	
	// Retrieves a player's high score for a specific game mode ( independent of levels );
	public static int GetOnlineModeScore(GameModes gameMode)
	{
		if(instance != null)
		{
			return instance.GetOnlineModeScoreInternal(gameMode);
		}
		// Returns -1 only when there is no instance; with an instance but no cached score the
		// result is 0.
		return -1;
	}

	// Retrieves the rank for a player in a specific game mode ( independent of levels );
	// A rank formatted to a string is returned via the "out string postFix" parameter
	public static int GetModeRank(GameModes gameMode, out string rankFormatted)
	{
		if(instance != null)
		{
			return instance.GetModeRankInternal(gameMode, out rankFormatted);
		}
		// The out parameter must be set on every path, so the no-instance case pairs an empty
		// string with -1.
		rankFormatted = string.Empty;
		return -1;
	}

	// Retrieves a player's high score for a specific game mode in a particular level ( story/survival ).
	public static int GetOnlineChapterScore(int levelIndex, GameModes gameMode)
	{
		if(instance != null)
		{
			return instance.GetOnlineChapterScoreInternal(levelIndex, gameMode);
		}
		return -1;
	}
	
	// Retrieves the rank for a player in a specific game mode in a particular level ( story/survival );
	// A rank formatted to a string is returned via the "out string postFix" parameter
	public static int GetChapterRankForLevel(int levelIndex, GameModes gameMode, out string rankFormatted)
	{
		if(instance != null)
		{
			return instance.GetChapterRankForLevelInternal(levelIndex, gameMode, out rankFormatted);
		}
		rankFormatted = string.Empty;
		return -1;
	}
	
	/// <summary>
	/// Acts on the registered instance, which may be a different component from this one.
	/// </summary>
	public void ResetAchievements()
	{
		if(LeaderboardManager.instance != null)
		{
			LeaderboardManager.instance.ResetAchievementsInternal();
		}
	}

	/// <summary>
	/// Returns false both when Awake returned early on this component, leaving no services, and
	/// when the platform reports the service unavailable.
	/// </summary>
	bool LeaderboardsAvailable()
	{
		if(leaderboards != null)
			return leaderboards.Available();
		
		return false;
	}
	
	void Awake() 
	{
		// A later copy builds no services, so its lifecycle handlers find nothing available and
		// skip their work.
		if(instance != null)
		{
			return;
		}
		
		// One platform object backs both roles, so enabling, disabling and availability checks all
		// reach the same service.
		leaderboards = new PlatformServices(this);
		achievements = (Achievements)leaderboards;
		
		LeaderboardManager.instance = this;
	}
	
	void OnDestroy()
	{
		// A temp fix for an annoying issue that GC crashes the app when destroying the singleton on level load
	}

	public void Initialise()
	{
		// Must be called explicitly to keep the manager across scene loads; Awake does not do
		// this.
		DontDestroyOnLoad(this.gameObject);
	}
	
	void OnEnable()
	{
		if(LeaderboardsAvailable())
		{
			leaderboards.OnEnable();
		}
		
		if(AchievementsAvailable())
		{
			achievements.OnEnable();
		}
	}
	
	
	void OnDisable()
	{
		if(LeaderboardsAvailable())
		{
			leaderboards.OnDisable();
		}
		
		if(AchievementsAvailable())
		{
			achievements.OnDisable();
		}
	}
	
	void OnApplicationPause(bool pause) 
	{
		if(!LeaderboardsAvailable())
		{
			return;
		}
		
		// Only the registered instance saves score reports, so a duplicate never saves them a
		// second time.
		if(instance != null && instance != this )
		{
			return;
		}
		
		// Only entering pause saves; resuming, with pause false, does nothing.
		if(pause)
			this.leaderboards.SaveScoreReports();
	}
	
	void OnApplicationQuit()
	{
		if(!LeaderboardsAvailable())
		{
			return;
		}
		
		if(instance != null && instance != this )
		{
			return;
		}
		
		if(this.leaderboards == null)
		{
			return;
		}
		
		this.leaderboards.SaveScoreReports();
	}
	
	public void Authenticate()
	{
	}
	
	public bool Authenticated()
	{
		return false;
	}
	
	public void ViewLeaderboards()
	{
		if(debugLeaderboards)
		{
			Debug.Log("LeaderboardManager.ViewLeaderboards");
		}
		
		if(leaderboards == null)
		{
			return;
		}
		
		if(!Authenticated())
		{
			Authenticate();
		}
		
		leaderboards.ViewLeaderboards();
	}	
	
	public void ViewLeaderboardsForCurrentLevel()
	{
		if(!Authenticated())
		{
			Authenticate();
		}
		
		if(!LeaderboardsAvailable())
		{
			return;
		}
		
		GameModes gameMode = GameModeManager.GetGameMode();
		
		string leaderboardID = string.Empty;
		
		// Story and Survival use the chapter board for the loaded scene index, and Timebomb and
		// Arcade use the mode board; for any other mode the ID stays empty when it is passed on.
		if(gameMode == GameModes.Story || gameMode == GameModes.Survival)
		{
			leaderboardID = levelData.GetChapterScoreLeaderboardID(Application.loadedLevel, gameMode);
		}
		else if(gameMode == GameModes.Timebomb || gameMode == GameModes.Arcade)
		{
			leaderboardID = GameModeManager.GetModeLeaderboardID(gameMode);
		}
		
		leaderboards.ViewLeaderboard(leaderboardID);
	}
	
	public void SubmitOnlineScoreInternal(int levelIndex, GameModes gameMode)
	{
		if(this.LeaderboardsAvailable())
		{
			// All three local scores are read up front, although only two of them are reported for
			// any mode.
			int submitChapterScore = levelData.GetLocalChapterScoreLevelIndex(levelIndex, gameMode);
			int submitModeScore = levelData.GetLocalModeScore(gameMode);
			int submitTotalScore = levelData.GetLocalTotalScore();

			if(gameMode == GameModes.Story || gameMode == GameModes.Survival)
			{
				// Example: Survival on level 3 reports the chapter score to that level's chapter
				// board, and the total score then goes to the overall board; Arcade reports the
				// mode score instead.
				leaderboards.ReportScore(submitChapterScore, levelData.GetChapterScoreLeaderboardID(levelIndex, gameMode));
			}
			else
			{
				leaderboards.ReportScore(submitModeScore, GameModeManager.GetModeLeaderboardID(gameMode));
			}
			
			leaderboards.ReportScore(submitTotalScore, levelData.overallLeaderboardID);
		}
	}
	
	string GetCurrentPlayerID()
	{
		return string.Empty;
	}
	
	public void OnScoresForPlayerLoaded(List<LeaderboardScore> leaderboardScores)
	{
		// The player ID is fetched once and reused for every score in the batch; a null or empty
		// list does nothing.
		string currentPlayerID = GetCurrentPlayerID();
		if(leaderboardScores != null && leaderboardScores.Count > 0)
		{
			for(int i = 0; i < leaderboardScores.Count; i++)
			{
				this.OnScoreForPlayerLoaded(currentPlayerID, leaderboardScores[i]);
			}
		}
	}
	
	public void OnScoreForPlayerLoaded(LeaderboardScore leaderboardScore)
	{
		this.OnScoreForPlayerLoaded(this.GetCurrentPlayerID(), leaderboardScore);
	}
	
	public void OnScoreForPlayerLoaded(string currentPlayer, LeaderboardScore leaderboardScore)
	{
		// GameCircle compatiblity!
		// for GameCircle the player can be undefined for users that havnt logged in, not agreed to store their ID, or havnt completed enough levels for leaderboard rankings
		// to be calculated.
		
		if(leaderboardScore.playerId != currentPlayer)
		{
			return;
		}
		
		if(debugLeaderboards)
		{
			Debug.Log(leaderboardScore.ToString());
		}
		
		// The key is the leaderboard ID alone, so a newer result for the same board replaces the
		// old one; the callback then receives a copy of the stored value.
		this.playerRankings[leaderboardScore.leaderboardId] = leaderboardScore;
		
		if(onScoreForPlayerUpdated != null)
		{
			onScoreForPlayerUpdated(this.playerRankings[leaderboardScore.leaderboardId]);
		}
	}
	
	public void RetrieveOnlineScoresForPlayer()
	{
		if(this.LeaderboardsAvailable())
		{
			leaderboards.RetrieveOnlineScoresForPlayer();
		}
		
	}
	
	public void RetrieveOnlineScoresForPlayer(int levelIndex, GameModes gameMode)
	{
		if(this.LeaderboardsAvailable())
		{
			// Standard level sets query the chapter board for the given level; any other levels
			// type queries the board for the whole mode and ignores levelIndex.
			if(GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard)
			{
				leaderboards.RetrieveOnlineScores(levelData.GetChapterScoreLeaderboardID(levelIndex, gameMode));
			}
			else
			{
				leaderboards.RetrieveOnlineScores(GameModeManager.GetModeLeaderboardID(gameMode));
			}
		}
	}
	
	void OnAuthenticationChanged(string currentPlayerIdentifier)
	{
		// Flush rankings
		this.playerRankings.Clear();
		
		// Retrieve
		if(this.LeaderboardsAvailable())
		{
			this.leaderboards.RetrieveOnlineScoresForPlayer();
		}
		
		if(debugAchievements)
		{
			Debug.Log("OnAuthenticationChanged() currentPlayerIdentifier: " + currentPlayerIdentifier);
		}
		
		if(this.AchievementsAvailable())
		{
			achievements.RetrieveOnlineAchievementsForPlayer();
		}
	}
		
	int GetOnlineModeScoreInternal(GameModes gameMode)
	{
		string leaderboardID = GameModeManager.GetModeLeaderboardID(gameMode);
		int modeScore = 0;
		// A missing entry yields 0, not -1, so callers cannot tell by value alone whether a board
		// has no score or a score of zero.
		if(playerRankings.ContainsKey(leaderboardID))
		{
			modeScore = playerRankings[leaderboardID].value;
		}		
		return modeScore;
	}
	
	int GetModeRankInternal(GameModes gameMode, out string rankFormatted)
	{
		string leaderboardID = GameModeManager.GetModeLeaderboardID(gameMode);

		// Example: a cached rank of 12 gives 12 and "12"; with no entry it gives -1, with
		// rankingNotRankedText if leaderboards are available and rankingOfflineText if they are
		// not.
		if(playerRankings.ContainsKey(leaderboardID))
		{
			LeaderboardScore leaderboardScore = playerRankings[leaderboardID];
			rankFormatted = leaderboardScore.rank.ToString();
			return playerRankings[leaderboardID].rank;
		}
		if(this.LeaderboardsAvailable())
		{
			rankFormatted = this.rankingNotRankedText;
		}
		else
		{
			rankFormatted = this.rankingOfflineText;	
		}
		
		return -1;
	}
	
	int GetOnlineChapterScoreInternal(int levelIndex, GameModes gameMode)
	{
		string leaderboardID = levelData.GetChapterScoreLeaderboardID(levelIndex, gameMode);
		int chapterScore = 0;
		if(playerRankings.ContainsKey(leaderboardID))
		{
			chapterScore = playerRankings[leaderboardID].value;
		}		
		return chapterScore;
	}
	
	int GetChapterRankForLevelInternal(int levelIndex, GameModes gameMode, out string rankFormatted)
	{
		// Works like GetModeRankInternal, but the key is the level's chapter leaderboard ID from
		// levelData.
		string leaderboardID = levelData.GetChapterScoreLeaderboardID(levelIndex, gameMode);

		if(playerRankings.ContainsKey(leaderboardID))
		{
			LeaderboardScore leaderboardScore = playerRankings[leaderboardID];
			rankFormatted = leaderboardScore.rank.ToString();
			return playerRankings[leaderboardID].rank;
		}
		
		if(this.LeaderboardsAvailable())
		{
			rankFormatted = this.rankingNotRankedText;
		}
		else
		{
			rankFormatted = this.rankingOfflineText;	
		}
		
		return -1;
	}
	
	public static void RetrieveOnlineAchievementsForPlayer()
	{
		// Does nothing when there is no instance or the service is unavailable.
		if(instance != null && instance.AchievementsAvailable())
		{
			instance.achievements.RetrieveOnlineAchievementsForPlayer();
		}
	}
	
	public static void ReportAchievement(string achievementID, float completion, bool notification)
	{
		if(instance != null)
		{
			instance.ReportAchievementInternal(achievementID, completion, notification);
		}
	}
	
	void ReportAchievementInternal(string achievementID, float completion, bool notification)
	{
		if(this.debugAchievements)
		{
			Debug.Log("ReportAchievementInternal() achievementID: " + achievementID + " completion: " + completion);
		}
		
		// Debug logging does not depend on availability; when the service is unavailable the
		// report is dropped, not queued.
		if(AchievementsAvailable())
		{
			achievements.ReportAchievement(achievementID, completion, notification);
		}
		else if(this.debugAchievements)
		{
			Debug.Log("ReportAchievementInternal(): AchievementsAvailable() == false");
		}
	}

	
	bool AchievementsAvailable()
	{
		if(achievements == null)
		{
			if(debugAchievements)
			{
				Debug.Log("AchievementsAvailable() achievements == null");
			}
			return false;
		}
		
		return achievements.Available();
	}
	
	
	public void ViewAchievements()
	{
		if(achievements == null)
		{
			return;
		}
		
		if(!Authenticated())
		{
			Authenticate();
		}
		
		achievements.ViewAchievements();
	}
	
	void ResetAchievementsInternal()
	{
		if(!Authenticated())
		{
			Authenticate();
		}
		
		// Unlike the other achievement paths, this one checks only for null, not Available(),
		// before calling ResetAll.
		if(achievements != null)
		{
			achievements.ResetAll();
		}
	}		
}
