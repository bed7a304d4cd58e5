/*
 * Unlocks a level by scene index, but only in Homing mode, then asks the level data object to save
 * whatever it holds.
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
		// only unlock levels in homing mode
		if(GameModeManager.GetLevelsType() == GameModeManager.LevelsType.Homing)
		{
			levelData.UnlockLevel(levelIndex);
		}
		
		// save data
		levelData.SendMessage("SaveLevelData"); 
	}
}
