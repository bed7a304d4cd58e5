/*
 * Keeps each level's configuration (the LevelData components under this object) alongside a
 * matching LevelSaveData record, and answers unlock, medal, score, heading and leaderboard queries
 * from them. Awake sorts the LevelData by GameObject name, gives each one its array position as
 * its scene index, builds level-ID maps, and hooks save and load handlers onto SaveGameManager
 * events. Saves write a tagged binary stream, wrap it with a CRC and hand it to CloudFile. Loads
 * check that CRC and skip a file whose CRC matches the last one loaded. Chapter arithmetic
 * throughout uses (scene − firstLevelSceneIndex) / chapterLevelCount, so with 3 and 16, scenes
 * 3–18 are chapter 0 and scenes 19–34 are chapter 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using CloudSaveFile;
using System.Linq;

public class PersistantLevelDataManager : MonoBehaviour
{
	#region Variables
	const int levelSaveVersionNumber = 1;

	/// <summary>
	/// Each save record is preceded by this tag and its level ID. The loaders stop when they read
	/// ID_LEVEL_DATA_END or an empty string.
	/// </summary>
	const string ID_LEVEL_ID = "ID_LEVEL_ID";
	const string ID_LEVEL_DATA_END = "ID_LEVEL_DATA_END";

	/// <summary>
	/// Looked up by chapter index in GetChapterName. A null array or an out-of-range index yields
	/// an empty string.
	/// </summary>
	public string[] chapterNames;

	/// <summary>
	/// Together with firstLevelSceneIndex, this sets every chapter boundary. A chapter is the
	/// contiguous run of chapterLevelCount scenes starting at firstLevelSceneIndex + chapter ×
	/// chapterLevelCount.
	/// </summary>
	public int chapterLevelCount = 16;
	public int chapterCount = 3;

	/// <summary>
	/// Scenes below this index start unlocked in ResetLevelData and always pass LevelUnlocked.
	/// </summary>
	public int firstLevelSceneIndex = 3;
	public int sceneIndexStart = 1;
		
	/// <summary>
	/// levelData and scores run in parallel. scores[i] belongs to levelData[i], and after
	/// ResetLevelData both carry scene index i, which is why SetSurvivalChapterScore can index
	/// scores by scene index directly.
	/// </summary>
	LevelData[] levelData;
	LevelSaveData[] scores;
	/// <summary>
	/// Both maps are keyed by levelID and filled in Awake. The loaders use them to route each
	/// record in a file to its LevelSaveData, whatever order the records appear in.
	/// </summary>
	Dictionary <string, LevelData> levelIDLevelDataMap = new Dictionary<string, LevelData>(60);
	Dictionary <string, LevelSaveData> levelIDLevelSaveDataMap = new Dictionary<string, LevelSaveData>(60);

	public bool clearSaveAndUnlockData = false;
	public bool deleteSaveDataOnStart = false;
	
	/// <summary>
	/// Raised after every load attempt that finds a readable file, including attempts where the CRC
	/// check leads to nothing being read.
	/// </summary>
	public static Action onLevelDataLoaded;

	public string chapterLeaderboardNamePrefix = "chapter_";
	public string overallLeaderboardID = "overall_hero_rating";

	public string missionHeadingTopDefault = "MISSISON";
	public string missionHeadingBottomDefault = "ACCOMPLISHED";
	public string chapterHeadingBottomDefault = "COMPLETE";
	
	public string[] chapterUnlockStoreItemIDs;
	
	/// <summary>
	/// Gates the diagnostic logging only. Error logging in the save paths runs regardless.
	/// </summary>
	bool debugSave = false;

	/// <summary>
	/// When set, LevelUnlocked reports every level as unlocked before any other check.
	/// </summary>
	bool unlockAll = false;
	
	string unlockedFileName = "unlocked.save";
	string saveFileNamePostFix = "scores.save";
	/// <summary>
	/// Empty until PlayerIDChanged builds it from the player ID. While it is empty, the score save,
	/// load and delete paths do nothing.
	/// </summary>
	string authenticatedFileName = string.Empty;

	/// <summary>
	/// Passed to CloudFile.exists only in the score loader. The unlock loader uses the overload
	/// without it.
	/// </summary>
	static bool ignoreBasePath = false;

	/// <summary>
	/// Holds the CRC of the last file saved or read for each kind of data. The loaders skip a file
	/// whose CRC equals this value.
	/// </summary>
	ulong loadedUnlockedCRC = 0;
	ulong loadedScoresCRC = 0;

	public static bool IgnoreBasePath
	{
		get {return ignoreBasePath;}
		set {ignoreBasePath = value;}
	}

	/// <summary>
	/// Together with Debug.isDebugBuild, this flag decides whether LevelUnlocked bypasses its
	/// normal rules. Leaving it true keeps the real unlock logic active in debug builds.
	/// </summary>
	bool testingUnlockables = true;
	#endregion

	#region Init
	static PersistantLevelDataManager levelDataManagerInstance = null;
	/// <summary>
	/// Lazily finds the manager on the object registered under "SceneTransferData" and caches it.
	/// Returns null if no such object exists, in which case the lookup is tried again on the next
	/// call.
	/// </summary>
	public static PersistantLevelDataManager GetInstance()
	{
		if (levelDataManagerInstance == null)
		{
			GameObject dataManager = CachedUniqueTagObjectMap.GetObject("SceneTransferData");		
			
			if(dataManager != null)
				levelDataManagerInstance = dataManager.GetComponent<PersistantLevelDataManager>();	
		}
		
		return levelDataManagerInstance;
	}

	/// <summary>
	/// Collects the scene indices of levels flagged for timebomb mode, in sorted LevelData order.
	/// Returns an empty array when none are flagged.
	/// </summary>
	public int[] GetTimebombLevels()
	{
		List <int> levels = new List<int>(10);

		for (int i = 0; i < levelData.Length; i++)
			if (levelData[i].isInTimebombMode)
				levels.Add (levelData[i].SceneIndex);
		return levels.ToArray();
	}
	
	public int[] GetArcadeLevels()
	{
		List <int> levels = new List<int>(Application.levelCount);
		
		for (int i = 0; i < levelData.Length; i++)
			if (levelData[i].isInArcadeMode)
				levels.Add (levelData[i].SceneIndex);
		return levels.ToArray();
	}
	
	/// <summary>
	/// Returns 48 consecutive scene indices starting at firstLevelSceneIndex (3..50 by default),
	/// the same for any chapterIndex.
	/// </summary>
	public int[] GetChapterLevelIndices(int chapterIndex)
	{
		int[] levels = new int [48];

		for (int i = 0; i < levels.Length; i++)
			levels[i] = firstLevelSceneIndex + i;
		return levels;
	}
	#endregion
	
	public string GetFullLevelName(int levelIndex)
	{
		LevelData data = Array.Find(levelData, (LevelData item) => {return item.SceneIndex == levelIndex;});
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetFullLevelName() No LevelData found for LevelIndex " + levelIndex + ".");
			return "No Level Found";
		}
		
		return data.displayName;
	}

	/// <summary>
	/// Only chapters 1 and 2 are checked, each by whether a fixed PlayerPrefs medal key exists.
	/// Every other chapter index returns false.
	/// </summary>
	public bool ChapterUnlocked(int chapterIndex)
	{
		if (chapterIndex == 1)
			return isUnlockPer(0x12);
		if (chapterIndex == 2)
			return isUnlockPer(0x22);
		return false;
	}
	
	/// <summary>
	/// True only if every scene in the chapter passes LevelUnlocked. With the defaults, chapter 1
	/// checks scenes 19 through 34.
	/// </summary>
	public bool ChapterCompletelyUnlocked(int chapterIndex)
	{
		int firstLevelIndex = firstLevelSceneIndex + (chapterIndex * chapterLevelCount);

		for (int i = firstLevelIndex; i < (firstLevelIndex + chapterLevelCount); i ++)
		{
			if (!LevelUnlocked(i))
				return false;
		}
		
		return true;
	}

	/// <summary>
	/// Sets the unlocked flag on the records for scenes first−1 through first+count−2. For chapter
	/// 1 with the defaults, that is scenes 18..33.
	/// </summary>
	public void UnlockChapterCompletely(int chapterIndex)
	{
		int firstLevelIndex = firstLevelSceneIndex + (chapterIndex * chapterLevelCount);
		for (int i = firstLevelIndex; i < (firstLevelIndex + chapterLevelCount); i ++)
			UnlockLevel (i - 1);	
	}
	
	/// <summary>
	/// Marks only the chapter's second scene unlocked, e.g. scene 20 for chapter 1. LevelUnlocked
	/// reads that scene's stored flag directly.
	/// </summary>
	public void UnlockChapter(int chapterIndex)
	{
		int firstLevelIndex = firstLevelSceneIndex + (chapterIndex * chapterLevelCount);

		UnlockLevel(firstLevelIndex + 1);
		return;
	}

	public int GetLevelPlaycount(int levelIndex)
	{
		LevelSaveData saveData = Array.Find(scores, (LevelSaveData data) => {return data.sceneIndex == levelIndex;});
		if (saveData == null)
			return 0;

		return saveData.playCount;
	}

	/// <summary>
	/// Returns false without changing anything when no save record has that scene index.
	/// </summary>
	public bool SetLevelPlayCount(int levelIndex, int nCount)
	{
		LevelSaveData saveData = Array.Find(scores, (LevelSaveData data) => {return data.sceneIndex == levelIndex;});
		if (saveData == null)
			return false;
		saveData.playCount = nCount;
		return true;
	}
	//获得当前关卡是否解锁
	public bool LevelUnlocked(int levelIndex)
	{
		// Checks run in priority order, and the first one that passes wins: unlock-all, scene 4,
		// debug bypass, early scenes, chapter purchase, then progress-based rules.
		if (unlockAll)
			return true;

		if (levelIndex == 4)
			return true;
		
		if (Debug.isDebugBuild && !testingUnlockables)
			return true;
		
		// With the default of 3, scenes 0–3 are always unlocked.
		if (levelIndex <= firstLevelSceneIndex)
			return true;
		
		int levelChapter = GetChapterIndex(levelIndex);	
		
		// Owning the chapter's store item unlocks all of its levels. Chapters with no matching
		// entry in the array skip this check.
		if (levelChapter < chapterUnlockStoreItemIDs.Length)
		{
			if (Store.GetItemOwned(chapterUnlockStoreItemIDs[levelChapter]))
			{
				return true;
			}
		}
		
		// From here on, levelIndex refers to the previous scene, while the comparison below looks
		// at the scene two before the original. For original 19 or 20 in chapter 1, the scene two
		// back (17 or 18) is in chapter 0. So the first two scenes of a chapter fall back to their
		// own stored unlocked flag.
		levelIndex --;
		int previousLevelChapter = GetChapterIndex(levelIndex - 1);
		
		if (previousLevelChapter != levelChapter)
		{
			// Rebuilds the original scene index, because levelIndex was already decremented.
			int curLevel = levelIndex + 1;
			LevelSaveData data = Array.Find(scores, (LevelSaveData item) => {return item.sceneIndex == curLevel;});
			if (data != null)
				return data.unlocked;
			return false;
		}
		
		// Looks up the record for the previous scene. Without one, the level stays locked.
		LevelSaveData saveData = Array.Find(scores, (LevelSaveData data) => {return data.sceneIndex == levelIndex;});
		if (saveData == null)
		{
			if (debugSave)
				Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No SaveData found for LevelIndex " + levelIndex + ".");
			return false;
		}
	
		// The threshold index is the original scene's position within its chapter. For original
		// 21: levelIndex 20 − 16×1 − 3 + 1 = 2. The chapter's PlayerPrefs medal total must reach
		// that threshold, and the previous scene must have a medals key. Chapters beyond 2 fall
		// through to false.
		if(levelChapter == 0)
		{
			if(GetChapterMedalEarnedCountNew(levelChapter, GameModes.Story) >= NewDate.Chapter1NeedMedal[levelIndex-chapterLevelCount*levelChapter-firstLevelSceneIndex + 1])
			return isUnlockPer(levelIndex);
		}
		else if(levelChapter == 1)
		{
			if(GetChapterMedalEarnedCountNew(levelChapter, GameModes.Story) >= NewDate.Chapter2NeedMedal[levelIndex-chapterLevelCount*levelChapter-firstLevelSceneIndex + 1])
				return isUnlockPer(levelIndex);
		}
		else if(levelChapter == 2)
		{
			if(GetChapterMedalEarnedCountNew(levelChapter, GameModes.Story) >= NewDate.Chapter3NeedMedal[levelIndex-chapterLevelCount*levelChapter-firstLevelSceneIndex + 1])
				return isUnlockPer(levelIndex);
		}
		
		return false;
	}
	
	public int GetMaxLevelMedalCount(int levelIndex, GameModes gameMode)
	{
		LevelData data = Array.Find(levelData, (LevelData item) => {return item.SceneIndex == levelIndex;});
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No LevelData found for LevelIndex " + levelIndex + ".");
			return 0;
		}
		
		return data.GetMaxMedals(gameMode);
	}
	
	/// <summary>
	/// Returns 0 for a null level. Otherwise the percentage comes from the LevelData itself.
	/// </summary>
	public float GetCurrentMedalPercentage(LevelData level, int score, int currentMedal, GameModes gameMode)
	{
		if (level == null)
			return 0;
		
		return level.GetCurrentMedalPercentage(score, currentMedal, gameMode);
	}
	
	public float GetCurrentMedalPercentage(int levelIndex, int score, int currentMedal, GameModes gameMode)
	{
		LevelData data = Array.Find(levelData, (LevelData item) => {return item.SceneIndex == levelIndex;});
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No LevelData found for LevelIndex " + levelIndex + ".");
			return 0;
		}
		
		return GetCurrentMedalPercentage(data, score, currentMedal, gameMode);
	}
	
	public int GetMedalEarnedCount(LevelData level, int score, GameModes gameMode)
	{
		if (level == null)
			return 0;
		
		return level.GetMedalEarnedCount(score, gameMode);
	}
	
	/// <summary>
	/// Resolves the scene index to its LevelData. Returns 0 when none matches.
	/// </summary>
	public int GetMedalEarnedCount(int levelIndex, int score, GameModes gameMode)
	{
		LevelData data = Array.Find(levelData, (LevelData item) => {return item.SceneIndex == levelIndex;});
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No LevelData found for LevelIndex " + levelIndex + ".");
			return 0;
		}
		
		return GetMedalEarnedCount(data, score, gameMode);
	}
	
	/// <summary>
	/// Precedence: a non-empty per-level heading, then the chapter or mode name on a chapter's last
	/// level, then the default text.
	/// </summary>
	public string GetHeadingTopText(int levelIndex)
	{
		LevelData data = Array.Find(levelData, (LevelData item) => {return item.SceneIndex == levelIndex;});
		if (data != null && data.tallyScreenHeadingTop != string.Empty)
			return data.tallyScreenHeadingTop;
		
		if (IsLastLevelOfChapter(levelIndex))
			return GetChapterNameByLevelIndex(levelIndex);
		
		return missionHeadingTopDefault;
	}
	
	public string GetHeadingBottomText(int levelIndex)
	{
		LevelData data = Array.Find(levelData, (LevelData item) => {return item.SceneIndex == levelIndex;});
		if (data != null && data.tallyScreenHeadingBottom != string.Empty)
			return data.tallyScreenHeadingBottom;
		
		if (IsLastLevelOfChapter(levelIndex))
			return chapterHeadingBottomDefault;
		
		return missionHeadingBottomDefault;
	}
	
	/// <summary>
	/// Uses the stored highscore for the mode as the score when counting medals. Returns 0 when
	/// either the save record or the LevelData is missing.
	/// </summary>
	public int GetMedalEarnedCount(int levelIndex, GameModes gameMode)
	{
		LevelSaveData saveData = Array.Find(scores, (LevelSaveData item) => {return item.sceneIndex == levelIndex;});
		if (saveData == null)
		{
			if (debugSave)
				Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No SaveData found for LevelIndex " + levelIndex + ".");
			return 0;
		}
		
		LevelData data = Array.Find(levelData, (LevelData item) => {return item.SceneIndex == levelIndex;});
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No LevelData found for LevelIndex " + levelIndex + ".");
			return 0;
		}
		
		return GetMedalEarnedCount(data, saveData.GetHighscore(gameMode), gameMode);
	}
	
	/// <summary>
	/// In Lite content, every level shares the game mode's leaderboard instead of a chapter board.
	/// </summary>
	public string GetChapterScoreLeaderboardID(int levelIndex, GameModes gameMode)
	{
		if (Contents.content == Content.Lite)
			return GameModeManager.GetModeLeaderboardID(gameMode);
		
		LevelData data = Array.Find(levelData, (LevelData item) => {return item.SceneIndex == levelIndex;});
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetScoreLeaderboardID() No LevelData found for LevelIndex " + levelIndex + ".");
			return string.Empty;
		}
		
		return data.GetChapterLeaderboardID(gameMode);
	}
	
	public string GetLevelScoreLeaderboardID(int levelIndex, GameModes gameMode)
	{
		LevelData data = Array.Find(levelData, (LevelData item) => {return item.SceneIndex == levelIndex;});
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetScoreLeaderboardID() No LevelData found for LevelIndex " + levelIndex + ".");
			return string.Empty;
		}
		
		return data.GetLevelScoreLeaderboardID(gameMode);
	}
	
	public int GetHighscore(int levelIndex, GameModes gameMode)
	{
		LevelSaveData saveData = Array.Find(scores, (LevelSaveData data) => {return data.sceneIndex == levelIndex;});
		if (saveData == null)
		{
			if (debugSave)
				Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetHighscore() No SaveData found for LevelIndex " + levelIndex + ".");
			return 0;
		}
		
		return saveData.GetHighscore(gameMode);
	}
	
	/// <summary>
	/// Sets the stored flag only. Returns silently when no record has that scene index.
	/// </summary>
	public void UnlockLevel(int levelIndex)
	{
		LevelSaveData data = Array.Find(scores, (LevelSaveData item) => {return item.sceneIndex == levelIndex;});
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetScoreLeaderboardID() No LevelData found for LevelIndex " + levelIndex + ".");
			return;
		}
		
		data.unlocked = true;
	}

	int GetFirstSceneIndexOfChapter(int chapterIndex)
	{
		return firstLevelSceneIndex + (chapterIndex * chapterLevelCount);
	}

	/// <summary>
	/// Writes the same survival score to every record in the chapter unconditionally, so any one of
	/// them can be read back as the chapter's survival score.
	/// </summary>
	void SetSurvivalChapterScore(int levelIndex, int newScore)
	{
		int firstLevelIndex = GetFirstSceneIndexOfChapter(GetChapterIndex(levelIndex));

		for (int i = firstLevelIndex; i < (firstLevelIndex + chapterLevelCount); i ++)
			scores[i].SetHighscore(newScore, GameModes.Survival);
	}

	/// <summary>
	/// Survival scores are per chapter and bypass the higher-only comparison used below.
	/// </summary>
	public void SetHighscore(int levelIndex, int newScore, GameModes gameMode)
	{
		if (gameMode == GameModes.Survival)
			SetSurvivalChapterScore(levelIndex, newScore);
		else
		{
			LevelSaveData saveData = Array.Find(scores, (LevelSaveData data) => {return data.sceneIndex == levelIndex;});
			if (saveData == null)
			{
				if (debugSave)
					Debug.LogWarning(gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No SaveData found for LevelIndex " + levelIndex + ".");
				return;
			}
		
			// Replaces the stored score only when the new one is higher, except for the first
			// score of a mode, which is always stored.
			if (saveData.GetHighscore(gameMode) < newScore || !saveData.GetHighscoreSet(gameMode))
				saveData.SetHighscore(newScore, gameMode);
		}
	}
	
	/// <summary>
	/// Compares chapter indices across the next scene. With the defaults, scene 18 is chapter 0 and
	/// scene 19 is chapter 1, so 18 returns true.
	/// </summary>
	public bool IsLastLevelOfChapter(int levelIndex)
	{
		if (GetChapterIndex(levelIndex) == GetChapterIndex(levelIndex + 1))
			return false;
		
		return true;
	}

	/// <summary>
	/// True only for the last scene of chapter chapterCount − 1, which is scene 50 with the
	/// defaults.
	/// </summary>
	public bool IsLastLevelOfGame(int levelIndex)
	{
		if (IsLastLevelOfChapter(levelIndex) && chapterCount - 1 == GetChapterIndex(levelIndex))
			return true;
		
		return false;
	}

	public StoreItem GetUnlockItemForChapter(int chapterIndex)
	{
		return Store.GetStoreItem(chapterUnlockStoreItemIDs[chapterIndex]);
	}
	
	/// <summary>
	/// Position within the chapter, counted from zero. Scene 20 gives (20 − 3) % 16 = 1.
	/// </summary>
	public int GetCurrentIndex(int levelIndex)
	{
		return (levelIndex - firstLevelSceneIndex) % chapterLevelCount;
	}
	
	/// <summary>
	/// Integer division truncates toward zero, so scenes just below firstLevelSceneIndex (e.g.
	/// scene 2 → −1/16) also land in chapter 0.
	/// </summary>
	public int GetChapterIndex(int levelIndex)
	{
		return (levelIndex - firstLevelSceneIndex) / chapterLevelCount;
	}
	
	public int GetChapterScoreForLevel(int levelIndex, GameModes gameMode)
	{
		return GetChapterScore(levelIndex, gameMode);
	}

	public int GetLocalChapterScoreChapterIndex(int chapterIndex, GameModes gameMode)
	{
		return GetLocalChapterScoreLevelIndex(GetFirstSceneIndexOfChapter(chapterIndex), gameMode);
	}

	/// <summary>
	/// Story sums the highscores of all the chapter's scenes. Survival reads only the first scene,
	/// since SetSurvivalChapterScore copies the value to every scene. Other modes give 0.
	/// </summary>
	public int GetLocalChapterScoreLevelIndex(int levelIndex, GameModes gameMode)
	{
		int chapterScore = 0;

		if (gameMode == GameModes.Story)
		{
			int chapterIndex = GetChapterIndex(levelIndex);
			int firstLevelIndex = GetFirstSceneIndexOfChapter(chapterIndex);
			int lastLevelIndex = firstLevelIndex + chapterLevelCount - 1;

			for (int i = firstLevelIndex; i <= lastLevelIndex; i ++)
				chapterScore += GetHighscore(i, gameMode);
		}
		else if  (gameMode == GameModes.Survival)
		{
			int chapterIndex = GetChapterIndex(levelIndex);
			int firstLevelIndex = GetFirstSceneIndexOfChapter(chapterIndex);
			
			chapterScore = GetHighscore(firstLevelIndex, gameMode);
		}

		return chapterScore;
	}

	/// <summary>
	/// Arcade and Timebomb keep a single mode score on the firstLevelSceneIndex record, which is
	/// also where GetModeScore stores a higher online value.
	/// </summary>
	public int GetLocalModeScore(GameModes gameMode)
	{
		int modeScore = 0;

		if (gameMode == GameModes.Story)
		{
			int lastLevelIndex = firstLevelSceneIndex + (chapterCount * chapterLevelCount) - 1;
			for (int i = firstLevelSceneIndex; i <= lastLevelIndex; i ++)
				modeScore += GetHighscore(i, gameMode);
		}
		else if  (gameMode == GameModes.Arcade || gameMode == GameModes.Timebomb)
		{
			modeScore = GetHighscore(firstLevelSceneIndex, gameMode);
		}
		else if  (gameMode == GameModes.Survival)
		{
			for (int i = 0; i < chapterCount; i ++)
				modeScore += GetLocalChapterScoreChapterIndex(i, gameMode);
		}

		return modeScore;
	}

	/// <summary>
	/// Sums GetLocalModeScore over every value of GameModes. Modes it does not handle add 0.
	/// </summary>
	public int GetLocalTotalScore()
	{
		int totalScore = 0;
		
		foreach (GameModes mode in Enum.GetValues(typeof(GameModes)))
			totalScore += GetLocalModeScore(mode);
		
		return totalScore;
	}

	public int GetChapterScoreChapterIndex(int chapterIndex, GameModes gameMode)
	{
		return GetChapterScore(GetFirstSceneIndexOfChapter(chapterIndex), gameMode);
	}

	/// <summary>
	/// Takes the larger of the online chapter score and the local one. A higher online Survival
	/// score is also copied into the local records.
	/// </summary>
	public int GetChapterScore(int levelIndex, GameModes gameMode)
	{		
		int onlineScore = LeaderboardManager.GetOnlineChapterScore(levelIndex, gameMode);
		int localScore = GetLocalChapterScoreLevelIndex(levelIndex, gameMode);
		
		if (onlineScore > localScore)
		{
			if (gameMode == GameModes.Survival)
				SetSurvivalChapterScore(levelIndex, onlineScore);

			return onlineScore;
		}
		
		return localScore;
	}
	
	/// <summary>
	/// For Timebomb and Arcade, online and local mode scores are compared, and a higher online
	/// score is saved locally. For Story and Survival, the per-chapter results are summed into
	/// onlineScore while localScore stays 0. That sum is returned when it is positive, otherwise 0.
	/// </summary>
	public int GetModeScore(GameModes gameMode)
	{
		int onlineScore = 0;
		int localScore = 0;

		if (gameMode == GameModes.Timebomb || gameMode == GameModes.Arcade)
		{
			onlineScore = LeaderboardManager.GetOnlineModeScore(gameMode);
			localScore = GetLocalModeScore(gameMode);
		}
		else if (gameMode == GameModes.Story || gameMode == GameModes.Survival)
		{
			for (int i = 0; i < chapterCount; i ++)
				onlineScore += GetChapterScoreChapterIndex(i, gameMode);
		}

		if (onlineScore > localScore)
		{
			if (gameMode == GameModes.Timebomb || gameMode == GameModes.Arcade)
				SetHighscore(firstLevelSceneIndex, onlineScore, gameMode);

			return onlineScore;
		}
		
		return localScore;	
	}
	
	/// <summary>
	/// Standard level sets aggregate per chapter. Any other level type aggregates over the whole
	/// mode.
	/// </summary>
	public int GetAggregateScore(int levelIndex, GameModes gameMode)
	{
		int aggScore = 0;
		
		if (GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard)
			aggScore = GetChapterScoreForLevel(levelIndex, gameMode);
		else
			aggScore = GetModeScore(gameMode);
		
		return aggScore;
	}
	
	public int GetAggregateRank(int levelIndex, GameModes gameMode, out string rankingText)
	{
		int aggRank = 0;

		if (GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard)
			aggRank = LeaderboardManager.GetChapterRankForLevel(levelIndex, gameMode, out rankingText);
		else
			aggRank = LeaderboardManager.GetModeRank(gameMode, out rankingText);
		
		return aggRank;
	}

	/// <summary>
	/// Scene indices, save records and the ID maps are all built here. Unity's Awake on the
	/// instance is what makes the rest of the class usable.
	/// </summary>
	void Awake()
	{
		// Another instance is already registered, so this one does not take over.
		if (levelDataManagerInstance != this && levelDataManagerInstance != null)
			return;

		levelData = GetComponentsInChildren<LevelData>();
		// Sorting by GameObject name fixes the order, and ResetLevelData assigns scene indices
		// from it. Child names must therefore sort in scene order.
		Array.Sort(levelData, delegate(LevelData data1, LevelData data2) { return data1.gameObject.name.CompareTo(data2.gameObject.name); });

		scores = new LevelSaveData[levelData.Length];
		for (int i = 0; i < scores.Length; i ++)
			scores[i] = new LevelSaveData();
		
		// GameModeManager's Awake is invoked directly, so it has run before ResetLevelData.
		GameModeManager gameModeManager = GetComponent<GameModeManager>();
		gameModeManager.Awake();
		
		ResetLevelData();
		
		levelIDLevelDataMap.Clear();
		levelIDLevelSaveDataMap.Clear();
		
		// Dictionary.Add throws on a duplicate key, so every LevelData needs a distinct levelID.
		for (int i = 0; i < levelData.Length; i ++)
		{
			levelIDLevelDataMap.Add(levelData[i].levelID, levelData[i]);
			levelIDLevelSaveDataMap.Add(levelData[i].levelID, scores[i]);
		}

		levelDataManagerInstance = this;
		
		// Each handler is registered with SaveGameManager here and removed in OnDestroy. Score
		// cloud-sync handlers are registered per player file in PlayerIDChanged.
		SaveGameManager.RegistrationHelper (ref SaveGameManager.onPlayerIDChangedEvent, PlayerIDChanged);
		SaveGameManager.RegistrationHelper (ref SaveGameManager.onAuthenticationChangedEvent, LoadScores);
		SaveGameManager.RegistrationHelper (ref SaveGameManager.onAwakeEvent, LoadUnlocked);
		if (debugSave)
			Debug.Log("register unlock for onCloudSyncDocumentEvent");
		SaveGameManager.RegistrationHelper (ref SaveGameManager.onCloudSyncDocumentEvent, unlockedFileName, LoadUnlockedMerge);
		SaveGameManager.RegistrationHelper (ref SaveGameManager.onLevelEndedEvent, Save);
		// Deletion only happens in the editor. ResetLevelData runs again afterwards, so in-memory
		// state matches the emptied files.
		if (deleteSaveDataOnStart && Application.isEditor)
		{
			SaveGameManager.Trigger (DeleteSaveData, false);
			ResetLevelData();
		}
	}
	
	void OnDestroy()
	{
		SaveGameManager.onPlayerIDChangedEvent -= PlayerIDChanged;
		SaveGameManager.onAuthenticationChangedEvent -= LoadScores;
		SaveGameManager.onAwakeEvent -= LoadUnlocked;
		SaveGameManager.onLevelEndedEvent -= Save;

		// The score sync handler is only removed if a player file name was ever set and
		// registered.
		if (authenticatedFileName != string.Empty && SaveGameManager.onCloudSyncDocumentEvent.ContainsKey(authenticatedFileName))
			SaveGameManager.onCloudSyncDocumentEvent[authenticatedFileName] -= LoadScoresMerge;
		SaveGameManager.onCloudSyncDocumentEvent[unlockedFileName] -= LoadUnlockedMerge;
	}
	
	void OnEnable()
	{
	} 
		
	/// <summary>
	/// Passes each record its own index, level ID and unlocked flag, so those three values are
	/// handed back across the reset that precedes a non-merge or merge score read.
	/// </summary>
	void ResetScoresData()
	{
		for (int i = 0; i < scores.Length; i ++)
			scores[i].Initialise(i, scores[i].levelID, scores[i].unlocked);
	}
	
	/// <summary>
	/// Reinitialises both arrays and assigns scene indices from the sorted order.
	/// </summary>
	void ResetLevelData()
	{
		for (int i = 0; i < levelData.Length; i ++)
		{
			levelData[i].Initialise();

			levelData[i].SceneIndex = i;
			// With the defaults, scene 20 is chapter 1, so the board ID is the prefix plus "001".
			levelData[i].SetChapterScoreLeaderboardID(chapterLeaderboardNamePrefix + GetChapterIndex(i).ToString("D3"));
			levelData[i].SetLevelScoreLeaderboardID(levelData[i].name);
			// Only scenes below firstLevelSceneIndex start unlocked.
			scores[i].Initialise(i, levelData[i].levelID, i < firstLevelSceneIndex);
		}
	}

	/// <summary>
	/// The score file name is the player ID with the postfix appended. The sync handler is moved
	/// from the old file name to the new one, so only the current player's file triggers merges.
	/// </summary>
	public void PlayerIDChanged(string newPlayerID, string oldPlayerID)
	{		
		string oldFileName = authenticatedFileName;
		authenticatedFileName = newPlayerID + saveFileNamePostFix;

		if (oldFileName != string.Empty && SaveGameManager.onCloudSyncDocumentEvent.ContainsKey(oldFileName))
			SaveGameManager.onCloudSyncDocumentEvent[oldFileName] -= LoadScoresMerge;

		SaveGameManager.RegistrationHelper (ref SaveGameManager.onCloudSyncDocumentEvent, authenticatedFileName, LoadScoresMerge);
	}
	
	/// <summary>
	/// The score file is only deleted for an authenticated player with a known file name. The
	/// unlock file is always deleted.
	/// </summary>
	public void DeleteSaveData(string playerID, string deviceID, bool playerIDAuthenticated)
	{
		if (playerIDAuthenticated && authenticatedFileName != string.Empty)
			CloudFile.delete(authenticatedFileName);
		
		CloudFile.delete(unlockedFileName);
	}
	
	/// <summary>
	/// Hooked to the level-ended event. Unlocks are saved for every player, and scores only for an
	/// authenticated one.
	/// </summary>
	public void Save(string playerID, string deviceID, bool playerIDAuthenticated)
	{
		if (playerIDAuthenticated && authenticatedFileName != string.Empty)
			SaveScores(authenticatedFileName);

		SaveUnlocked();
	}
	
	/// <summary>
	/// Stream layout: for each record, the level tag, then the level ID, then the record's unlock
	/// fields; an end tag closes the stream. The CRC field is passed by ref and is the same field
	/// the unlock loader compares against.
	/// </summary>
	public void SaveUnlocked()
	{
		MemoryStream memStream = new MemoryStream();
		BinaryWriter binWriter = new BinaryWriter(memStream);
		
		for (int i = 0; i < scores.Length; i++)
		{
			binWriter.Write(ID_LEVEL_ID);
			binWriter.Write(scores[i].levelID);
			
			scores[i].WriteUnlocked(ref binWriter);
		}
		
		binWriter.Write(ID_LEVEL_DATA_END);
		
		byte[] data = memStream.ToArray();
		byte[] crcData = CRCCheckManager.CRCData(data, ref loadedUnlockedCRC);
		
		if (debugSave)
			Debug.Log("Store.Save(): saving unlocked data to " + unlockedFileName);
		try
		{
			CloudFile.writeAllBytes(unlockedFileName, crcData);
		}
		catch (Exception exception)
		{
			Debug.LogError(this.GetType().ToString() + ".SaveScores(): Error saving unlocks. " + exception.Message);
		}
	}

	/// <summary>
	/// Same layout as SaveUnlocked, but with each record's score fields and the score CRC field.
	/// Write failures are logged, not thrown.
	/// </summary>
	public void SaveScores(string saveFileName)
	{
		MemoryStream memStream = new MemoryStream();
		BinaryWriter binWriter = new BinaryWriter(memStream);

		for (int i = 0; i < scores.Length; i++)
		{
			binWriter.Write(ID_LEVEL_ID);
			binWriter.Write(scores[i].levelID);

			scores[i].WriteScores(ref binWriter);
		}
		
		binWriter.Write(ID_LEVEL_DATA_END);
		
		byte[] data = memStream.ToArray();
		byte[] crcData = CRCCheckManager.CRCData(data, ref loadedScoresCRC);

		if (debugSave)
			Debug.Log(this.GetType().ToString() + ".LoadFile(): saving scores data to " + saveFileName);
		try
		{
			CloudFile.writeAllBytes(saveFileName, crcData);
		}
		catch (Exception exception)
		{
			Debug.LogError(this.GetType().ToString() + ".SaveScores(): Error saving scores. " + exception.Message);
		}
	}

	/// <summary>
	/// Returns false when the file is not ready, is missing, or reads as null. Otherwise returns
	/// true, whether or not records were actually read. mergeLoad is handed through to
	/// LevelSaveData.Read for each record.
	/// </summary>
	public bool LoadUnlocked(string saveFileName, ref ulong loadedCRC, bool mergeLoad)
	{
		if (debugSave)
			Debug.Log(this.GetType().ToString() + ".LoadUnlocked(): Attempting unlocked data load. " + saveFileName + " mergeLoad = " + (mergeLoad ? "true" : "false"));
		bool fileLoadReadyToRead = SaveGameManager.FileReadyToRead(saveFileName, debugSave);

		if (fileLoadReadyToRead && CloudFile.exists(saveFileName))
		{
			try
			{
				if (debugSave)
					Debug.Log(this.GetType().ToString() + ".LoadUnlocked(): Loading data... " + saveFileName);

				byte[] data = CloudFile.readAllBytes(saveFileName);
				if (data == null)
				{
					if (debugSave)
						Debug.Log(this.GetType().ToString() + ".LoadUnlocked(): No unlocked data to load. " + saveFileName);
					return false;
				}
				
				MemoryStream memoryStream = new MemoryStream(data);
				BinaryReader binaryReader = new BinaryReader(memoryStream);
				
				ulong fileCRC = 0;
				bool crcValid = CRCCheckManager.CheckCRCValid(ref binaryReader, data, ref fileCRC);
				// A file is read only when its CRC is valid and differs from the last loaded CRC,
				// so an unchanged file is not applied twice.
				bool shouldReadFile = (crcValid && loadedCRC != fileCRC);
				
				if (shouldReadFile)
				{
					loadedCRC = fileCRC;

					bool read = true;
					while(read)
					{
						// Tags other than the three handled cases are skipped, and the loop reads
						// the next string. Running past the end of the stream raises
						// EndOfStreamException, an IOException, which the catch below handles.
						string ID = binaryReader.ReadString();
						
						switch (ID)
						{
						case ID_LEVEL_ID:
						{
							string currentLevelID = binaryReader.ReadString();
							// Records for level IDs this scene does not know are not passed to
							// LevelSaveData.Read.
							if (levelIDLevelSaveDataMap.ContainsKey(currentLevelID))
								LevelSaveData.Read(levelIDLevelSaveDataMap[currentLevelID], ref binaryReader, mergeLoad);
						}
							break;
						case ID_LEVEL_DATA_END:
						case "":
							read = false;
							break;
						}
					}

					if (debugSave)
						Debug.Log(this.GetType().ToString() + ".LoadUnlocked(): Data Read Successfully! " + saveFileName);
				}
				else if (loadedCRC == fileCRC && !shouldReadFile && debugSave)
					Debug.Log(this.GetType().ToString() + ".LoadUnlocked(): Hack crc check match. Data already loaded. " + saveFileName);
				else if (debugSave)
					Debug.Log(this.GetType().ToString() + ".LoadUnlocked(): CRC invalid for unlocked data." + saveFileName);
			}
			catch (IOException exception)
			{
				Debug.Log(this.GetType().ToString() + ".LoadUnlocked(): Something went wrong reading unlocked data! " + saveFileName + ". " + exception.Message);
			}
			
			// Fired even when the CRC check skipped the read or the read failed partway.
			FireOnLevelDataLoadedEvent();
		}
		else
		{
			if (debugSave)
				Debug.Log(this.GetType().ToString() + ".LoadUnlocked(): No unlocked file to load. " + saveFileName);
			return false;
		}
		return fileLoadReadyToRead;
	}

	/// <summary>
	/// Mirrors LoadUnlocked, except that records are reset first and the existence check honours
	/// ignoreBasePath.
	/// </summary>
	public bool LoadScores(string saveFileName, ref ulong loadedCRC, bool mergeLoad)
	{
		if (debugSave)
			Debug.Log(this.GetType().ToString() + ".LoadScores(): Attempting scores data load. " + saveFileName);
		bool fileLoadReadyToRead = SaveGameManager.FileReadyToRead(saveFileName, debugSave);

		if (fileLoadReadyToRead && CloudFile.exists(saveFileName, ignoreBasePath))
		{
			try
			{
				if (debugSave)
					Debug.Log(this.GetType().ToString() + ".LoadScores(): Loading data... " + saveFileName);

				byte[] data = CloudFile.readAllBytes(saveFileName);
				if (data == null)
				{
					if (debugSave)
						Debug.Log(this.GetType().ToString() + ".LoadScores(): No score data to load. " + saveFileName);
					return false;
				}
				
				MemoryStream memoryStream = new MemoryStream(data);
				BinaryReader binaryReader = new BinaryReader(memoryStream);
				
				ulong fileCRC = 0;
				bool crcValid = CRCCheckManager.CheckCRCValid(ref binaryReader, data, ref fileCRC);
				bool shouldReadFile = (crcValid && loadedCRC != fileCRC);
				
				if (shouldReadFile)
				{
					loadedCRC = fileCRC;
					
					// Clears scores before applying the file, while each record keeps its ID and
					// unlocked flag.
					ResetScoresData();
					
					bool read = true;
					while(read)
					{
						string ID = binaryReader.ReadString();
					
						switch (ID)
						{
						case ID_LEVEL_ID:
						{
							string currentLevelID = binaryReader.ReadString();
							if (levelIDLevelSaveDataMap.ContainsKey(currentLevelID))
								LevelSaveData.Read(levelIDLevelSaveDataMap[currentLevelID], ref binaryReader, mergeLoad);
						}
							break;
						case ID_LEVEL_DATA_END:
						case "":
							read = false;
							break;
						}
					}
					
					if (debugSave)
						Debug.Log(this.GetType().ToString() + ".LoadScores(): Data Read Successfully! " + saveFileName);
				}
				else if (loadedCRC == fileCRC  && !shouldReadFile && debugSave)
					Debug.Log(this.GetType().ToString() + ".LoadScores(): Hack crc check match. Data already loaded. " + saveFileName);
				else if (debugSave)
					Debug.Log(this.GetType().ToString() + ".LoadScores(): CRC invalid for level data." + saveFileName);
			}
			catch (IOException exception)
			{
				Debug.Log(this.GetType().ToString() + ".LoadScores(): Something went wrong reading level data! " + saveFileName + ". " + exception.Message);
			}

			FireOnLevelDataLoadedEvent();
		}
		else
		{
			if (debugSave)
				Debug.Log(this.GetType().ToString() + ".LoadScores(): No level data to load. " + saveFileName);
			return false;
		}
		return fileLoadReadyToRead;
	}

	/// <summary>
	/// Cloud-sync handler for the unlock file. It reads with merge enabled against the shared
	/// unlock CRC.
	/// </summary>
	public void LoadUnlockedMerge(string playerID, string deviceID, bool playerIDAuthenticated)
	{
		LoadUnlocked(unlockedFileName, ref loadedUnlockedCRC, true);
	}

	/// <summary>
	/// Runs on SaveGameManager's awake event. The non-merge unlock load is skipped when
	/// LegacyAwardPrompt.testLegacyLoad is set.
	/// </summary>
	public void LoadUnlocked(string playerID, string deviceID, bool playerIDAuthenticated)
	{
		bool forceLegacyLoad = LegacyAwardPrompt.testLegacyLoad;
		
		if (!forceLegacyLoad)
			forceLegacyLoad = !LoadUnlocked(unlockedFileName, ref loadedUnlockedCRC, false);
	}

	/// <summary>
	/// Both score handlers do nothing until an authenticated player ID has produced a file name.
	/// </summary>
	public void LoadScoresMerge(string playerID, string deviceID, bool playerIDAuthenticated)
	{
		if (!playerIDAuthenticated || authenticatedFileName == string.Empty)
			return;
		
		LoadScores(authenticatedFileName, ref loadedScoresCRC, true);
	}

	public void LoadScores(string playerID, string deviceID, bool playerIDAuthenticated)
	{
		if (!playerIDAuthenticated || authenticatedFileName == string.Empty)
			return;
		
		LoadScores(authenticatedFileName, ref loadedScoresCRC, false);
	}
	
	public void FireOnLevelDataLoadedEvent()
	{
		if (onLevelDataLoaded != null)
			onLevelDataLoaded();
	}

	/// <summary>
	/// Reads the first sorted LevelData's SceneIndex, which ResetLevelData sets to 0. This is not
	/// the firstLevelSceneIndex field.
	/// </summary>
	public int FirstLevelSceneIndex()
	{
		return levelData[0].SceneIndex;
	}
	/// <summary>
	/// Lets the inspector flag trigger a single reset of levels and save records, then clears the
	/// flag.
	/// </summary>
	private void Update()
	{
		if (clearSaveAndUnlockData)
		{
			clearSaveAndUnlockData = false;
			ResetLevelData();
		}
	}

	public int GetModeMaxMedals(GameModes gameMode)
	{
		int modeMedals = 0;
		
		for (int i = 0; i < chapterCount; i ++)
			modeMedals += GetChapterMaxMedals(i, gameMode);
		
		return modeMedals;
	}
	
	/// <summary>
	/// Sums per-level maximum medals across the chapter's scenes. Scenes without LevelData
	/// contribute 0.
	/// </summary>
	public int GetChapterMaxMedals(int chapterNumber, GameModes gameMode)
	{
		int chapterMedals = 0;
		
		for (int i = firstLevelSceneIndex + (chapterNumber * chapterLevelCount); i < firstLevelSceneIndex + (chapterNumber * chapterLevelCount) + chapterLevelCount; i ++)
			chapterMedals += GetMaxLevelMedalCount(i, gameMode);
		
		return chapterMedals;
	}
	
	public string GetChapterNameByLevelIndex(int levelIndex)
	{
		if (GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard)
			return GetChapterName(GetChapterIndex(levelIndex));
		else
			return GameModeManager.GetModeName();
	}

	public string GetAggregateName(int levelIndex)
	{
		return GetChapterNameByLevelIndex(levelIndex);
	}
	
	public string GetChapterName(int chapterIndex)
	{
		if (chapterNames == null || chapterIndex >= chapterNames.Length || chapterIndex < 0)
			return string.Empty;
		
		return chapterNames[chapterIndex];
	}
	
	/// <summary>
	/// Uses the PlayerPrefs medal totals, whose result does not depend on gameMode.
	/// </summary>
	public int GetModeMedalEarnedCount(GameModes gameMode)
	{
		int modeMedals = 0;
		
		for (int i = 0; i < chapterCount; i ++)
			modeMedals += GetChapterMedalEarnedCountNew(i, gameMode);
		
		return modeMedals;
	}
	
	public int GetCompletedLevelMedalEarnedCount(int levelIndex, int chapterNumber, GameModes gameMode)
	{
		int chapterMedals = 0;

		// The upper bound comes from the loaded scene's position in its chapter, not from
		// levelIndex. With scene 21 loaded, chapter 1 counts scenes 19 and 20.
		for (int i = firstLevelSceneIndex + (chapterNumber * chapterLevelCount); i < firstLevelSceneIndex + (chapterNumber * chapterLevelCount) + GetCurrentIndex(Application.loadedLevel); i ++)
			chapterMedals += GetMedalEarnedCount(i, gameMode);
		
		return chapterMedals;	
	}
	
	/// <summary>
	/// Counts medals from stored highscores, unlike GetChapterMedalEarnedCountNew, which reads
	/// PlayerPrefs.
	/// </summary>
	public int GetChapterMedalEarnedCount(int chapterNumber, GameModes gameMode)
	{
		int chapterMedals = 0;

		for (int i = firstLevelSceneIndex + (chapterNumber * chapterLevelCount); i < firstLevelSceneIndex + (chapterNumber * chapterLevelCount) + chapterLevelCount; i ++)
			chapterMedals += GetMedalEarnedCount(i, gameMode);
		
		return chapterMedals;
	}
	/// <summary>
	/// Only the presence of the key matters, not its value. For scene 20, the key is
	/// "Level20Medals".
	/// </summary>
	public bool isUnlockPer(int levelIndex)
	{
		if(!PlayerPrefs.HasKey("Level"+ levelIndex.ToString() + "Medals")){
			return false;
		}
		return true;
	}	
	public int GetChapterMedalEarnedCountNew(int chapterNumber, GameModes gameMode)
	{
		int chapterMedals = 0;
		for (int i = firstLevelSceneIndex + (chapterNumber * chapterLevelCount); i < firstLevelSceneIndex + (chapterNumber * chapterLevelCount) + chapterLevelCount; i ++)
		{
			
			// Missing keys count as 0. These PlayerPrefs totals feed the medal thresholds in
			// LevelUnlocked.
			chapterMedals += PlayerPrefs.GetInt("Level"+ i.ToString() + "Medals", 0);
		}
		
		return chapterMedals;
	}
	/// <summary>
	/// Returns null when levels are not loaded yet or no LevelData has that scene index.
	/// </summary>
	public LevelData GetLevelData(int sceneIndex)
	{
		if (levelData == null || levelData.Length <= 0)
			return null;
		
		return Array.Find(levelData, (LevelData data) => {return data.SceneIndex == sceneIndex;});
	}
}
