/*
 * Loads the game's scenes once a minimum delay has passed (counted in real time, so a paused game
 * still loads): the next level of the current mode, a random level of the mode, a level by name or
 * index, base camp, or the current level again. Before each load it tells PersistantDataSingleton
 * whether the hero's retained data goes on into the next scene. It also shows a level's name through
 * InfoMessage and quits the game.
 */
using UnityEngine;
using System.Collections;

public class MissionControl : MonoBehaviour
{
	public int baseCampLevelIndex = 2;

	private static MissionControl missionControlInstance;

	public static MissionControl GetInstance()
	{
		return missionControlInstance;
	}

	void Awake()
	{
		missionControlInstance = this;
	}

	// Standard levels run in scene order from the mode's initial level; after the last level of the game comes base camp.
	public int LaunchNextLevel(bool retainData, float minLoadDelay, bool showMessage = false)
	{
		PersistantLevelDataManager levelData = PersistantLevelDataManager.GetInstance();
		int levelIndex = Application.loadedLevel + 1;
		if (Application.loadedLevel < levelData.firstLevelSceneIndex)
			levelIndex = GameModeManager.GetInitialLevel();
		else if (levelData.IsLastLevelOfGame(Application.loadedLevel))
		{
			ReturnToBaseCamp(minLoadDelay);
			return baseCampLevelIndex;
		}
		if (showMessage)
			ShowInfoMessage(levelIndex);
		RetainData(retainData);
		StartCoroutine(LoadLevel(levelIndex, null, minLoadDelay));
		return levelIndex;
	}

	// Arena modes pick among the timebomb levels, the others among the arcade levels, not repeating the current one.
	public int LaunchRandomLevel(bool retainData, float minLoadDelay)
	{
		PersistantLevelDataManager levelData = PersistantLevelDataManager.GetInstance();
		int[] levels = GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Arena ? levelData.GetTimebombLevels() : levelData.GetArcadeLevels();
		int levelIndex;
		do
			levelIndex = levels[Random.Range(0, levels.Length)];
		while (levelIndex == Application.loadedLevel && levels.Length > 1);
		RetainData(retainData);
		StartCoroutine(LoadLevel(levelIndex, null, minLoadDelay));
		return levelIndex;
	}

	public void LoadLevelByName(string levelName, float minLoadDelay)
	{
		RetainData(false);
		StartCoroutine(LoadLevel(-1, levelName, minLoadDelay));
	}

	public void LoadLevelByIndex(int levelIndex, float minLoadDelay)
	{
		RetainData(false);
		StartCoroutine(LoadLevel(levelIndex, null, minLoadDelay));
	}

	public void ReturnToBaseCamp(float minLoadDelay)
	{
		LoadLevelByIndex(baseCampLevelIndex, minLoadDelay);
	}

	// A retry that keeps data keeps the power-ups and starts with full armour.
	public void Retry(bool retainData, float minLoadDelay)
	{
		if (retainData)
			PersistantDataSingleton.GetInstance().RetainPowerupsOnlyData();
		else
			RetainData(false);
		StartCoroutine(LoadLevel(Application.loadedLevel, null, minLoadDelay));
	}

	public void QuitGame()
	{
		Application.Quit();
	}

	public void ShowInfoMessage(int levelIndex)
	{
		InfoMessage.GetInstance().Display(PersistantLevelDataManager.GetInstance().GetFullLevelName(levelIndex), true, true);
	}

	// Data the caller retained (ChopperReached at the chopper) goes on; otherwise it is dropped.
	void RetainData(bool retainData)
	{
		if (!retainData)
			PersistantDataSingleton.GetInstance().DoNotRetainData();
	}

	IEnumerator LoadLevel(int levelIndex, string levelName, float minLoadDelay)
	{
		float loadTime = Time.realtimeSinceStartup + minLoadDelay;
		while (Time.realtimeSinceStartup < loadTime)
			yield return null;
		if (levelName != null)
			Application.LoadLevel(levelName);
		else
			Application.LoadLevel(levelIndex);
	}
}
