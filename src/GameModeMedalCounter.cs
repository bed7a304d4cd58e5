/*
 * Shows a game mode's name and an earned/maximum medal count, read from the persistent level data.
 * The count refreshes on Awake, on enable, and on each level-data-loaded event.
 */
using UnityEngine;

public class GameModeMedalCounter : MonoBehaviour 
{
	public TextMesh medalCounter;
	public GameModes modeType;
	public TextMesh modeName;
	private PersistantLevelDataManager levelData;
	
	void Awake () 
	{	
		levelData = PersistantLevelDataManager.GetInstance();
		modeName.text = GameModeManager.GetModeName(modeType);
		RefreshMedalCount();
		// Static event subscription, removed in OnDestroy.
		PersistantLevelDataManager.onLevelDataLoaded += OnLevelDataLoaded;
	}
	
	void OnDestroy()
	{
		PersistantLevelDataManager.onLevelDataLoaded -= OnLevelDataLoaded;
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
		DisplayMedalCount(levelData.GetModeMedalEarnedCount(modeType), levelData.GetModeMaxMedals(modeType));
	}
	
	void DisplayMedalCount(int count, int max)
	{
		// For example, 3 earned of 10 shows "3/10".
		medalCounter.text = count.ToString() + "/" + max.ToString();
	}
}
