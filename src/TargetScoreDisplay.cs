/*
 * Puts the saved high score for the current level and game mode into a sibling StatCounter, once
 * at Start.
 */
using UnityEngine;

public class TargetScoreDisplay : MonoBehaviour 
{
	private StatCounter targetScore;
	
	private PersistantLevelDataManager leveldata;
	
	void Awake()
	{
		targetScore = GetComponent<StatCounter>();
		leveldata = PersistantLevelDataManager.GetInstance();
	}
	
	void Start()
	{
		targetScore.Count = leveldata.GetHighscore(Application.loadedLevel, GameModeManager.GetGameMode());
	}
}
