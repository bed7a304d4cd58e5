/*
 * Holds the per-mode settings table and the current run's mode state on one scene instance reached
 * through static accessors, each returning a fixed default when no instance exists. Settings are
 * found by casting a GameModes value to an index into modeSettings, so the array must follow the
 * enum's order. SetGameMode logs a start event for three modes and calls ResetMode, which zeroes
 * the level count and difficulty; LevelAccomplished then raises them, and ContinueUsed scales the
 * reported difficulty down.
 */
using UnityEngine;
using System;


/// <summary>
/// Inspector-editable settings for one game mode; GameModeManager reads an array of these indexed
/// by GameModes value.
/// </summary>
[Serializable]
public class GameModeSettings
{
	public enum LevelsType { Standard, Arcade, Arena }
	public enum ScoringType { Standard, Accuracy }
	public enum TallyScreenEvent { LevelEnd, OnDeath }
	public enum TallyScreenType { Medal, Score }
	
	public GameModes mode;
	
	public string displayName = "Story";
	
	public string displayNameLower = "Story";
	
	public string modeLeaderboardID = string.Empty;

	public string modeLeaderboardSuffix = string.Empty;

	public TallyScreenEvent tallyScreenEvent;
	
	public TallyScreenType tallyScreenType = TallyScreenType.Score;
	
	public LevelsType levels;
	
	public ScoringType scoringType;
		
	public bool increaseDifficulty;
	
	public bool enableContinues = true;
	
	public bool enableArmourDrops = true;
	
	public bool buyContinues;
	
	public bool weaponDrops;
}

public class GameModeManager : MonoBehaviour
{
	
	public const int GameModesFirst = 1;
	public const int GameModesCount = 6;
	
	/// <summary>
	/// Single live instance; Awake keeps the first one and removes later duplicates.
	/// </summary>
	private static GameModeManager gameModeManagerInstance;
	private static GameModes defaultGameMode = GameModes.Story;
	public GameModes gameMode;
	
	public int initialLevel;
	public GameModeSettings[] modeSettings;
	
	private int levelCount;
	private int difficulty;
	
	/// <summary>
	/// Multiplier applied in GetDifficultyCount; ContinueUsed and ResetMode set it to 0.8 and
	/// LevelAccomplished raises it 0.1 per level, up to 1.
	/// </summary>
	private float continueDifficultyFactor = 1f;
		
	public enum RewardsName
	{
		FreeCoins2 = 0,
		FreeCoins3 = 1,
		AirStrike = 2,
		RoboMayhem = 3,
		HeroTime = 4,
		SuperAmmo = 5,
		Continues = 6,
		Shotgun = 7,
		Uzi = 8,
		P90 = 9,
		Rifle = 10,
		Light_machine_gun = 11,
		Auto_launcher = 12,
		Lenny =13,
		camo_desert = 14,
		Turtle = 15,	
		Chicken = 16 
	}
	
	public enum AnyEvents
	{
		DailyEvents = 0,
		WednesdayEvents = 1,
		Saturday = 2
	}
	
	public static AnyEvents anyevents;
	
	public void Awake()
	{
		if (gameModeManagerInstance == null)
		{
			gameModeManagerInstance = this;
		}
		else if (gameModeManagerInstance != this)
		{
			// Destroy(this) removes only this component, leaving its GameObject in place.
			Destroy (this);
		}
	}
	
	private void OnEnable()
	{
	}
	
	public static string GetModeName()
	{
		return GetModeName(GetGameMode());
	}
	
	/// <summary>
	/// This lookup alone range-checks the index, returning different placeholder strings for a
	/// missing instance and for a missing or too-short table.
	/// </summary>
	public static string GetModeName(GameModes mode)
	{
		if (gameModeManagerInstance == null)
			return "UNDEFINED1";
		
		int n = (int)mode;
		
		if (gameModeManagerInstance.modeSettings == null ||
			gameModeManagerInstance.modeSettings.Length <= n)
			return "UNDEFINED2";
		
		return gameModeManagerInstance.modeSettings[n].displayName;
	}
	
	public static string GetModeLeaderboardID()
	{
		if (gameModeManagerInstance == null)
			return string.Empty;
		
		return GetModeLeaderboardID(gameModeManagerInstance.gameMode);
	}
	
	/// <summary>
	/// Guarded only against a missing instance; a mode past the end of modeSettings throws
	/// IndexOutOfRangeException in GetModeSettings.
	/// </summary>
	public static string GetModeLeaderboardID(GameModes mode)
	{
		if (gameModeManagerInstance == null)
			return string.Empty;
		
		return GetModeSettings(mode).modeLeaderboardID;
	}



	public static string GetModeLeaderboardSuffix()
	{
		if (gameModeManagerInstance == null)
			return string.Empty;
		
		return GetModeLeaderboardSuffix(gameModeManagerInstance.gameMode);
	}
	
	public static string GetModeLeaderboardSuffix(GameModes mode)
	{
		if (gameModeManagerInstance == null)
			return string.Empty;
		
		return GetModeSettings(mode).modeLeaderboardSuffix;
	}

	public static int GetLevelCount()
	{
		if (gameModeManagerInstance == null)
			return 0;
		
		return gameModeManagerInstance.levelCount;
	}
	
	public static GameModeSettings.ScoringType GetScoringType() 
	{
		if (gameModeManagerInstance == null)
			return GameModeSettings.ScoringType.Standard;
		
		return GetCurrentModeSettings().scoringType;
	}
	
	/// <summary>
	/// Defaults without an instance differ per flag: buyContinues and weaponDrops report false,
	/// enableContinues and enableArmourDrops report true.
	/// </summary>
	public static bool GetBuyContinues()
	{
		if (gameModeManagerInstance == null)
			return false;
		
		return GetCurrentModeSettings().buyContinues;
	}
	
	public static bool GetEnableContinues()
	{
		if (gameModeManagerInstance == null)
			return true;
		
		return GetCurrentModeSettings().enableContinues;
	}
	
	public static bool GetEnableArmourDrops()
	{
		if (gameModeManagerInstance == null)
			return true;
		
		return GetCurrentModeSettings().enableArmourDrops;
	}
	
	public static GameModeSettings.LevelsType GetLevelsType(GameModes gameMode)
	{
		if (gameModeManagerInstance == null)
			return GameModeSettings.LevelsType.Standard;
		
		return GetModeSettings(gameMode).levels;
	}

	
	public static GameModeSettings.LevelsType GetLevelsType()
	{
		if (gameModeManagerInstance == null)
			return GameModeSettings.LevelsType.Standard;
		
		return GetCurrentModeSettings().levels;
	}
	
	public static GameModeSettings.TallyScreenEvent GetTallyScreenEvent()
	{
		if (gameModeManagerInstance == null)
			return GameModeSettings.TallyScreenEvent.LevelEnd;
		
		return GetCurrentModeSettings().tallyScreenEvent;
	}
	
	public static GameModeSettings.TallyScreenType GetTallyScreenType()
	{
		if (gameModeManagerInstance == null)
			return GameModeSettings.TallyScreenType.Score;
		
		return GetCurrentModeSettings().tallyScreenType;
	}
	
	public static int GetDifficultyCount()
	{
		if (gameModeManagerInstance == null)
			return 0;
		
		// The cast truncates: difficulty 5 at factor 0.8 gives 4, difficulty 3 gives 2.4 and so 2.
		return (int)((float)gameModeManagerInstance.difficulty * gameModeManagerInstance.continueDifficultyFactor);
	}
	
	public static void ContinueUsed()
	{
		if (gameModeManagerInstance == null)
			return;
		
		gameModeManagerInstance.continueDifficultyFactor = 0.8f;
	}
	
	public static bool GetWeaponDrops()
	{
		if (gameModeManagerInstance == null)
			return false;
		
		return GetCurrentModeSettings().weaponDrops;
	}
	
	public static GameModes GetGameMode()
	{
		if (gameModeManagerInstance == null)
			return defaultGameMode;
		
		return gameModeManagerInstance.gameMode ;
	}
	
	/// <summary>
	/// Without an instance nothing happens, including the analytics event.
	/// </summary>
	public static void SetGameMode(GameModes newGameMode)
	{
		if (gameModeManagerInstance == null)
			return ;
		if (newGameMode == GameModes.Arcade)
		{
			Umeng.GA.StartLevel("Level-Arcade");
		}
		else if (newGameMode == GameModes.Survival)
		{
			Umeng.GA.StartLevel("Level-Survival");
		}
		else if (newGameMode == GameModes.Timebomb)
		{
			Umeng.GA.StartLevel("Level-Time");
		}
		
		// Run state is reset on every call, even when the mode is unchanged.
		gameModeManagerInstance.gameMode = newGameMode;
		ResetMode();
	}
	
	public static int GetInitialLevel()
	{
		if (gameModeManagerInstance == null)
			return 0;
		
		return gameModeManagerInstance.initialLevel;
	}
	
	public static void SetInitialLevel(int level)
	{
		if (gameModeManagerInstance == null)
			return;
		
		gameModeManagerInstance.initialLevel = level;
	}
			
	private static GameModeSettings GetModeSettings(GameModes mode)
	{
		if (gameModeManagerInstance == null)
			return null;
		
		// No bounds check; callers rely on modeSettings covering every GameModes value.
		return gameModeManagerInstance.modeSettings[(int)mode];
	}
	
	private static GameModeSettings GetCurrentModeSettings()
	{
		if (gameModeManagerInstance == null)
			return null;
		
		return gameModeManagerInstance.modeSettings[(int)gameModeManagerInstance.gameMode];
	}
	
	public static void LevelAccomplished()
	{
		if (gameModeManagerInstance == null)
			return;
		
		gameModeManagerInstance.levelCount++;
		
		// Trace from 0.8: the factor goes to 0.9, then to 1 (clamped if float rounding
		// overshoots), then stays.
		if (GetCurrentModeSettings().increaseDifficulty)
		{
			if (gameModeManagerInstance.continueDifficultyFactor < 1f)
			{
				gameModeManagerInstance.continueDifficultyFactor += 0.1f;
				
				if (gameModeManagerInstance.continueDifficultyFactor > 1f)
				{
					gameModeManagerInstance.continueDifficultyFactor = 1f;
				}
			}
			
			// levelCount is incremented first, so the first finished level reads the x component
			// of Difficulties entry 1.
			gameModeManagerInstance.difficulty = (int)NewDate.Difficulties[gameModeManagerInstance.levelCount].x;
		}
	}
	
	/// <summary>
	/// Besides resetting two named in-game achievements, this restores starting counters, with the
	/// factor restarting at 0.8 rather than 1.
	/// </summary>
	public static void ResetMode()
	{
		if (gameModeManagerInstance == null)
			return ;
		
		
		InGameAchievementManager.ResetAchievement("around_the_world");
		InGameAchievementManager.ResetAchievement("multi_weaponry");
		
		gameModeManagerInstance.levelCount = 0;
		gameModeManagerInstance.difficulty = 0;
		gameModeManagerInstance.continueDifficultyFactor = 0.8f;
	}

}
