/*
 * Unlocks a level by scene index, but only in Standard (chapter) mode, then asks the level data object to save
 * its unlocks.
 */
using UnityEngine;

public class UnlockLevel : MonoBehaviour {
	
	private PersistantLevelDataManager levelData;
	
	// Use this for initialization
	void Awake ()
	{
		levelData = PersistantLevelDataManager.GetInstance();
	}
	
	// unlock current level
	public void UnlockCurrentLevel()
	{
		// Uses the index of the scene currently loaded.
		UnlockLevelByIndex(Application.loadedLevel);
	}
	
	// unlock level by level index
	public void UnlockLevelByIndex(int levelIndex)
	{
		// only unlock levels in standard (chapter) mode
		if(GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard)
		{
			levelData.UnlockLevel(levelIndex);
		}
		
		// save data
		levelData.SendMessage("SaveUnlocked"); 
	}
}
