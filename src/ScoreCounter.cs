/*
 * Keeps score and accuracy counters. Each frame it moves a HUD counter toward whichever of the two
 * is active for the current game mode, playing a tick sound and sliding the panel on. Points can
 * be queued with a delay; Update counts each delay down and adds the points through AddScore.
 * AddScore also reports mode-specific achievements.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ScoreCounter : MonoBehaviour 
{
    public StatCounter scoreCounter;
	public StatCounter accuracyCounter;
	/// <summary>
	/// The counter the HUD follows. Awake sets it to the score counter, and OnLevelWasLoaded
	/// switches it to the accuracy counter in Precision mode.
	/// </summary>
	private StatCounter activeCounter;
    public StatCounter hudDisplayScoreCounter;
    public SlideOnOff slideOnOff;

    public float tallySpeed = 3;

    private class DelayedScore
    {
        public int score;
        public float delay;

        public DelayedScore(int score, float delay)
        {
            this.score = score;
            this.delay = delay;
        }
    }

    List<DelayedScore> delayedScores = new List<DelayedScore>(3);
    List<DelayedScore> scratchDelayedScores = new List<DelayedScore>(3);

	void Awake()
	{
		activeCounter = scoreCounter;					
	}
		
	/// <summary>
	/// A game mode that is not listed here leaves activeCounter unchanged.
	/// </summary>
	void OnLevelWasLoaded( int levelIndex )
	{
		switch( GameModeManager.GetGameMode() )
		{
			case GameModes.Precision:
				activeCounter = accuracyCounter;					
			break;
			case GameModes.Story:
			case GameModes.Arcade:
			case GameModes.Timebomb:
			case GameModes.Survival:
			case GameModes.None:
     			activeCounter = scoreCounter;					
			break;			
		}
	}
	
    /// <summary>
    /// Does not reset accuracyCounter.
    /// </summary>
    public void ResetScore()
    {
        scoreCounter.Count = 0;
		hudDisplayScoreCounter.Count = 0;
		delayedScores.Clear();
    }

    void Update()
    {
		// Don't bother updating values if Time.deltaTime is 0 (pause etc)
		if (Time.deltaTime <= 0)
		{
			return;	
		}

		// Step HUD score along at tallySpeed
		if(activeCounter.Count > hudDisplayScoreCounter.Count)
		{
			// The step is the gap times tallySpeed times the capped real-time delta, with a
			// minimum of 1. Example: a gap of 300 with speed 3 and a delta of 0.02 gives 18. A gap
			// of 10 gives 0.6, which truncates to 0 and is raised to 1.
			hudDisplayScoreCounter.Count += Mathf.Max(1, (int)((activeCounter.Count - hudDisplayScoreCounter.Count) * tallySpeed * DeltaRealtime.deltaRealtimeCapped));
			
			if(audio != null)
			{
				// check the time of playing and if not playing then play
				if(!audio.isPlaying || audio.time > 0.05f)
				{
					// The restart check means the tick replays at most about once every 0.05 s
					// during a tally.
					audio.Play();
					slideOnOff.SlideOn();
				}
			}
		}
		else if(activeCounter.Count < hudDisplayScoreCounter.Count)
		{
			// Counting down uses Time.deltaTime instead of the capped real-time delta, and every
			// step is at least -1.
			hudDisplayScoreCounter.Count += Mathf.Min(-1, (int)((activeCounter.Count - hudDisplayScoreCounter.Count) * tallySpeed * Time.deltaTime));
			
			if(audio != null)
			{
				// check the time of playing and if not playing then play
				if(!audio.isPlaying || audio.time > 0.05f)
				{
					audio.Play();
					slideOnOff.SlideOn();
				}
			}
		}

		if( delayedScores.Count == 0 )
		{
			return;
		}

        // Iterates over a copy, so removing entries from delayedScores inside the loop doesn't
        // disturb the index.
        scratchDelayedScores.Clear();
        scratchDelayedScores.AddRange(delayedScores);
        
	    for( int i = 0; i < scratchDelayedScores.Count; i++ )
	    {
	    	DelayedScore delayedScore = scratchDelayedScores[ i ];
				
			// The copy holds the same objects, so this decrement persists for entries that stay
			// queued.
			delayedScore.delay -= Time.deltaTime;
			
			if( delayedScore.delay <= 0 )
			{
				delayedScores.Remove( delayedScore );
			
				// Queued points always go to scoreCounter, even when the HUD is following
				// accuracy.
				AddScore( delayedScore.score );
			}
	    }
    }

    /// <summary>
    /// The current score plus every queued amount, whether or not its delay has run out.
    /// </summary>
    public int GetTotalScore()
    {

        int totalScore = scoreCounter.Count;

        for (int i = 0; i < delayedScores.Count; i++)
        {
            totalScore += delayedScores[i].score;
        }

        return totalScore;
    }

    /// <summary>
    /// Adds every queued amount at once, ignoring the remaining delays, and then empties the queue.
    /// </summary>
    public void ForceScoreQueued()
    {
        for (int i = 0; i < delayedScores.Count; i++)
        {
            DelayedScore delayedScore = delayedScores[i];
            AddScore(delayedScore.score);
        }

        delayedScores.Clear();
    }

    public void QueueDelayedScore(ScoreValues scoreAddition, float delay)
    {
        delayedScores.Add(new DelayedScore((int)scoreAddition ,delay ));
    }
    public void QueueDelayedScore(int scoreAddition, float delay)
    {
        delayedScores.Add(new DelayedScore(scoreAddition ,delay ));
    }

    public void AddScore(ScoreValues scoreAddition)
    {     

		scoreCounter.AddCount( (int)scoreAddition );
		CheckAchievements();
    }

    public void AddScore(int scoreAddition)
    {
        scoreCounter.AddCount( scoreAddition );		
		CheckAchievements();		
    }
	
    /// <summary>
    /// Also adds to the HUD counter directly, so the HUD jumps instead of tallying, except in
    /// Precision mode.
    /// </summary>
    public void AddScoreImmediate(int scoreAddition)
    {
        scoreCounter.AddCount(scoreAddition);		
		CheckAchievements();
		
		// in precision mode the HUD score is not incremented here
		if(GameModeManager.GetGameMode() != GameModes.Precision)
		{
			hudDisplayScoreCounter.AddCount(scoreAddition);
		}
		slideOnOff.SlideOn();
    }
	
	/// <summary>
	/// Only Arcade and Timebomb report an achievement, and each report passes the running score.
	/// </summary>
	void CheckAchievements()
	{
		GameModes gameMode = GameModeManager.GetGameMode();
		
		switch( gameMode )
		{
			case GameModes.Arcade:			
				InGameAchievementManager.ReportAchievement( "private", scoreCounter.Count );
			break;
			case GameModes.Timebomb:
				InGameAchievementManager.ReportAchievement( "molotov", scoreCounter.Count );
			break;
			default:
			break;
		}
	}
}
