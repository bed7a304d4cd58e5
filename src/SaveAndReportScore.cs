/*
 * Saves a level's result at level end. Start caches the score and accuracy counters from the
 * object tagged ScoreCounter. The save method reads the accuracy count or the score count,
 * depending on the scoring type. It stores that count as the local highscore when it beats the
 * saved one. It then submits the online score and fetches the player's online scores for the
 * loaded level and game mode.
 */
using UnityEngine;

public class SaveAndReportScore : MonoBehaviour
{
	StatCounter scoreCounter;
	StatCounter accuracyCounter;
	
	public void Start()
	{
		ScoreCounter scoreCounterSource = CachedUniqueTagObjectMap.GetObject( "ScoreCounter" ).GetComponent<ScoreCounter>();
		scoreCounter = scoreCounterSource.scoreCounter;
		accuracyCounter = scoreCounterSource.accuracyCounter;
	}
	
	public void SaveAndReportScoreForNonMedalModes()
	{
		GameModes gameMode = GameModeManager.GetGameMode();
		PersistantLevelDataManager persistantLevelDataManager = PersistantLevelDataManager.GetInstance();
		
		if( persistantLevelDataManager != null )
		{
			int newHighscore = 0;
			
			if(GameModeManager.GetScoringType() == GameModeSettings.ScoringType.Accuracy)
			{
				if( accuracyCounter == null )
				{
					// Returning here also skips the online submission below, not only the local
					// save.
					return;
				}
				
				newHighscore = accuracyCounter.Count;
			}
			else 
			{
				if( scoreCounter == null )
				{
					return;
				}
				
				newHighscore = scoreCounter.Count;
			}

			// Highscores are keyed by both level index and game mode, so each mode keeps its own
			// best on the same level.
			int currentHighscore = persistantLevelDataManager.GetHighscore( Application.loadedLevel, gameMode );
			
			if( newHighscore > currentHighscore )
			{					
				persistantLevelDataManager.SetHighscore( Application.loadedLevel, newHighscore, gameMode );
			}
		}
		
		
		LeaderboardManager.SubmitOnlineScore( Application.loadedLevel, gameMode );
		
		LeaderboardManager.GetInstance().RetrieveOnlineScoresForPlayer( Application.loadedLevel, gameMode );		
	}	
}
