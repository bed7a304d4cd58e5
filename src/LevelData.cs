using UnityEngine;

// This component is attached to the MissionInitialisationGameObject and
// holds all the local data pertinent to this scene including
// the display name, IDs for leaderboards, and the sceneIndex.

public class LevelData : MonoBehaviour {
	
	public string levelID;
	public string displayName;
	
	private int sceneIndex;
	public int[] medalAwardValues;
	public int[] precisionAwardValues;

	private string chapterScoreLeaderboardID = string.Empty;
	private string levelScoreLeaderboardID = string.Empty;
	
	public bool isInArcadeMode = true;
	public bool isInTimebombMode;
	public bool isBriefing;
	public AudioClip themeMusicLoop;
	public AudioClip ambientSound;
	public float musicPlayTime = -1;

	public MissionLocation missionLocation;
	public string tallyScreenHeadingTop = string.Empty;
	public string tallyScreenHeadingBottom = string.Empty;

	public int playCount = 0;
	public bool fadeOnStartIfDefaultTrackPlaying = true;
	
	public int SceneIndex
	{
		get { return sceneIndex; }
		set { sceneIndex = value; }
	}

	public void SetChapterScoreLeaderboardID(string leaderboardID)
	{
		 chapterScoreLeaderboardID = leaderboardID;
	}

	public void SetLevelScoreLeaderboardID(string leaderboardID)
	{
			 levelScoreLeaderboardID = leaderboardID;
	}

	public string GetChapterLeaderboardID(GameModes gameMode)
	{
			return chapterScoreLeaderboardID + GameModeManager.GetModeLeaderboardSuffix(gameMode);
	}

	public string GetLevelScoreLeaderboardID(GameModes gameMode)
	{
			return levelScoreLeaderboardID + GameModeManager.GetModeLeaderboardSuffix(gameMode);
	}

	// Returns the current progress (between 0 - 100) to earning the next medal - Used in
	// setting the sliding bar on the charactersBar.prefab
	public float GetCurrentMedalPercentage(int score, int currentMedal, GameModes gameMode)
	{
		int[] medalValues = null;

		switch (gameMode)
		{
			case GameModes.Story:
				medalValues = medalAwardValues;
				break;
			case GameModes.Arcade:
			case GameModes.Survival:
			case GameModes.Timebomb:
				return 0;
			case GameModes.Precision:// Precision中，medalValues为precisionAwardValues赋值
				medalValues = precisionAwardValues;
				break;
		}

		if (medalValues == null)
		{
			return 0;
		}

		// if all medals obtained stop display
		if (medalValues.Length <= currentMedal)
		{
			return 0;
		}
		
		if (score > medalValues[currentMedal])
		{
			return 100;
		}
		else
		{
			int bottom = 0;

			if (currentMedal >= 1)
			{
				bottom = medalValues[currentMedal - 1];
			}

			return Mathf.InverseLerp((float)bottom, (float)medalValues[currentMedal], (float)score);
		}
	}
	
	// Returns the count of how many medals the users has earned in the level
	public int GetMedalEarnedCount(int score, GameModes gameMode)
	{
		int medalCount = 0;
		int[] medalValues = null;
		
		switch (gameMode)
		{
			case GameModes.Story:
				medalValues = medalAwardValues;
				break;
			case GameModes.Arcade:
				return 0;
			case GameModes.Precision:
				medalValues = precisionAwardValues;
				break;
		}
		
		if (medalValues == null)
			return 0;

		for(int i = 0; i < medalValues.Length; ++i)
		{
			if ( score > medalValues[i])
				medalCount++;
			else
				break;
		}
		
		return medalCount;
	}	
	
	public int GetMaxMedals(GameModes gameMode)
	{
		
		switch (gameMode)
		{
			case GameModes.Story:
				return medalAwardValues.Length;
			case GameModes.Arcade:
				return 0;
			case GameModes.Precision:
				return precisionAwardValues.Length;
			default:
				return 0;
		}
	}
	
	public void Initialise()
	{
		//必要的参数的检查和默认设置
		if(sceneIndex==0)
			sceneIndex=int.MaxValue;
		if(displayName==string.Empty)
			displayName="Placeholder";
		if(medalAwardValues == null)
			medalAwardValues=new int[]{0,499,999};
	}
	
}
