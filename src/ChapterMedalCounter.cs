/*
 * In story mode, unlocks chapter 1 once level 18 is unlocked and chapter 2 once level 34 is
 * unlocked. The check runs on awake, on enable and after each level-data load.
 */
using UnityEngine;

public class ChapterMedalCounter : MonoBehaviour 
{
	PersistantLevelDataManager levelData ;

	void Awake()
	{
		// Fetched before the first refresh, and therefore before OnEnable, because
		// CheckUnlockChapter dereferences levelData without a null check.
		levelData = PersistantLevelDataManager.GetInstance();

		RefreshMedalCount();

		PersistantLevelDataManager.onLevelDataLoaded +=OnLevelDataLoaded;
	}

	void OnDestroy()
	{
		PersistantLevelDataManager.onLevelDataLoaded -=OnLevelDataLoaded;
	}

	void OnLevelDataLoaded()
	{
		RefreshMedalCount();
	}

	void OnEnable()
	{
		RefreshMedalCount();
	}

	void RefreshMedalCount()
	{
		CheckUnlockChapter();
	}

	void CheckUnlockChapter()
	{
		GameModes mode = GameModeManager.GetGameMode();
		if (mode == GameModes.Story)
		{
			int medalCount = levelData.GetModeMedalEarnedCount(mode);
		
			if (levelData.LevelUnlocked(18))
				levelData.UnlockChapter(1);
			if (levelData.LevelUnlocked(34))
				levelData.UnlockChapter(2);
		}
	}
}
