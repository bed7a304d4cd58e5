/*
 * Shows a game mode's name and its stored high score on text meshes. The score refreshes on Awake,
 * on every enable, and whenever the level data manager raises its loaded event.
 */
using UnityEngine;

public class GameModeHighscoreDisplay : MonoBehaviour 
{
	public TextMesh scoreDisplay;
	public GameModes modeType;
	public TextMesh modeName;
	private PersistantLevelDataManager levelData;
	
	void Awake () 
	{	
		levelData = PersistantLevelDataManager.GetInstance();
		modeName.text = GameModeManager.GetModeName(modeType);
		RefreshHighscore();
		// Static event subscription, removed in OnDestroy.
		PersistantLevelDataManager.onLevelDataLoaded += OnLevelDataLoaded;
	}
	
	void OnDestroy()
	{
		PersistantLevelDataManager.onLevelDataLoaded -= OnLevelDataLoaded;
	}
	
	void OnLevelDataLoaded()
	{
		RefreshHighscore();	
	}
	
	void OnEnable()
	{
		RefreshHighscore();
	}
	
	void RefreshHighscore()
	{
		// Skips the display when no data manager instance was returned.
		if(levelData == null)
		{
			return;
		}
		
		DisplayHighscore(levelData.GetModeScore(modeType));
	}
	
	void DisplayHighscore(int score)
	{
		scoreDisplay.text = "最高分: " + score.ToString();
	}
}
