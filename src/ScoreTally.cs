/*
 * Runs the end-of-level score screen: TallyScore reads the level's score from the ScoreCounter,
 * applies any outfit bonus, stores the medal count and high score, unlocks the level, submits to
 * the leaderboard and then starts the AnimateScoreValues coroutine. The coroutine counts the
 * displayed score up from zero, moves the medal bar and flashes new high score or aggregate
 * results. It then reports achievements, may spawn a coin bonus, triggers a save and finally
 * enables the listed UI elements. Update sets hurryTally on any input to speed the count. Menu
 * transition callbacks stop the coroutine and restart it, and leaderboard callbacks refresh the
 * aggregate rank only after the coroutine has made its own comparison.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class ScoreTally : MonoBehaviour 
{
	private UIMenuManager menuManager;
	private ScoreCounter scoreCounterController;
	public MedalDisplay medalDisplay;
	public GameObject continueButton;
    public GameObject lastContinueButton;

	private PersistantLevelDataManager levelData;

	public TextMesh CoinsAdd,ScoreAdd,tipDesc;
	private int totalScore;
	public FastDigits totalScoreGUI;

	private int highscore;
	public TextMesh highscoreGUI;
	public BlinkerParameters highscoreBlinkerParameters;

	private int aggregateScore;
	public TextMesh aggregateNameGUI;
	public TextMesh aggregateScoreGUI;
	public BlinkerParameters aggregateScoreBlinkerParameters;
	public TextMesh aggregateRankingGUI;
	public BlinkerParameters aggregateRankingBlinkerParameters;

	public float startTallyDelay = 0.5f;
	public float itemTallyTime = 0.3f;
	public float betweenItemTallyDelay = 0.2f;
	public float tallySpeed = 0.25f;
	public AudioClip newHighScoreSound;

	public UIElement[] enableElements;
	
	private NotificationManager notificationManager;

	public GameObject mayhemCoinsBonus;
	public Transform mayhenCoinBonusSpawn;
	public Transform mayhenCoinsSpawn;
	public AudioClip coinsManySound;

	private bool hurryTally;
	private bool tallyGoing;
	private bool coinsSpawned;

	/// <summary>
	/// True from the start of a tally until AnimateScoreValues has compared aggregate rank and
	/// score itself; while it is true, OnPlayerRankUpdated ignores leaderboard callbacks.
	/// </summary>
	private bool tallyGoingAndNotRankUpdated;
	/// <summary>
	/// A negative value means no rank was known when the tally began, so
	/// UpdateAggregateRankAndScore treats any positive rank that arrives later as an improvement.
	/// </summary>
	private int aggregateRank = -1;

	/// <summary>
	/// Score currently shown by the count-up; it is kept between frames so a sound plays only when
	/// the shown number changes.
	/// </summary>
	private int animatiedScore;

    public GameObject retryBtn;

    private bool tallySuspended;

    public int[] CurrentChapterNeedMedal = new int[16];



    /// <summary>
    /// Shared medal count for the level. TallyScore raises it to the count stored in PlayerPrefs
    /// and writes it back, so the stored count never goes down here.
    /// </summary>
    public static int minMedals = 3;

    /// <summary>
    /// Gates the score read and outfit bonus in TallyScore so they run once; this file sets it back
    /// to true only when an activity is running.
    /// </summary>
    public static bool isshowscoretally = true;

    private void OnEnable()
    {
        // Ends a weapon trial: the tried weapon is equipped if it is not already, and the trial
        // state is cleared before the score screen shows.
        if (HudHandling.bIsTrying)//是否试用
        {
            if (HudHandling.curWeapon)//武器
            {
                if (!HudHandling.curWeapon.IsEquipped())
                {
                    HudHandling.curWeapon.Equip(true);
                    
                }

                HudHandling.curWeapon = null;
            }

            HudHandling.bIsTrying = false;

        }

        // Retry is hidden during the Daily and Wensday activities and shown for every other
        // activity type.
        if (ActivityManager.GetActivityType() == ActivityType.Daily
            ||
            ActivityManager.GetActivityType() == ActivityType.Wensday
            )
        {
            retryBtn.SetActive(false);
        }
        else retryBtn.SetActive(true);
    }

	private void Awake()
	{
		// Setup that needs other objects waits for OnPostLoad; the leaderboard handler is removed
		// in OnDestroy so a destroyed screen gets no callbacks.
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
		LeaderboardManager.onScoreForPlayerUpdated += OnPlayerRankUpdated;
		menuManager = UIMenuManager.GetInstance();
	}

	private void OnDestroy()
	{
		LeaderboardManager.onScoreForPlayerUpdated -= OnPlayerRankUpdated;
	}

	private void OnPostLoad()
	{
		notificationManager = NotificationManager.GetInstance();
		// TallyScore uses scoreCounterController without a null check, so it relies on this
		// post-load step having run first.
		GameObject scorecounterObject = CachedUniqueTagObjectMap.GetObject("ScoreCounter");
		
		scoreCounterController = scorecounterObject.GetComponent<ScoreCounter>();
		// Unregisters itself so the lookup runs only once.
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}

	public void TallyScore()
	{
        // When a review prompt is due, the tally is skipped entirely and no score or medal is
        // saved.
        if (ReviewApp.CheckShouldPromptStatic())
        {
            return;
        }
        ReviewApp.LevelCompletedStatic();

		hurryTally = false;
		GameModes gameMode = GameModeManager.GetGameMode();
		levelData = PersistantLevelDataManager.GetInstance ();
        //设置当前章节奖章需求
        if (levelData.GetChapterIndex(Application.loadedLevel) == 1)
        {
            // Chapters 1 to 3 each select their medal requirement array; any other chapter keeps
            // the array it already had.
            CurrentChapterNeedMedal = NewDate.Chapter1NeedMedal;
        }
        else if (levelData.GetChapterIndex(Application.loadedLevel) == 2)
        {
            CurrentChapterNeedMedal = NewDate.Chapter2NeedMedal;
        }
        else if (levelData.GetChapterIndex(Application.loadedLevel) == 3)
        {
            CurrentChapterNeedMedal = NewDate.Chapter3NeedMedal;
        }


		// Defaults to the normal continue button; the last-level check below may swap them.
		if(continueButton != null)
        {
            continueButton.SetActive(true);
        }
		if(lastContinueButton != null)
        {
            lastContinueButton.SetActive(false);
        }

		if(medalDisplay != null)
		{
			medalDisplay.ResetActuallyDisplayed();
			medalDisplay.SetMaxVisibleMedals(levelData.GetMaxLevelMedalCount(Application.loadedLevel, gameMode));
            // Takes the larger of the shared count and the stored count. Example: minMedals 2 with
            // 3 stored gives 3, which is written back unchanged.
            minMedals = minMedals > PlayerPrefs.GetInt("Level" + Application.loadedLevel.ToString() + "Medals", 0) ? minMedals : PlayerPrefs.GetInt("Level" + Application.loadedLevel.ToString() + "Medals", 0);
          
            PlayerPrefs.SetInt("Level" + Application.loadedLevel.ToString() + "Medals", minMedals);
            
            medalDisplay.DisplayMedals(minMedals, 0.0f);

            if (minMedals < 3)
            {
                // The offer menu opens at most once while isshowpackge2 stays 0, only past scene
                // 5, only if it has never been timed, and only on about half of tallies, since
                // Random.Range(0,10) > 4 holds for 5 of the 10 values.
                if (DemoScreen.isshowpackge2 == 0
                    && PlayerPrefs.GetInt("package2time", 0) == 0
                    && Application.loadedLevel > 5
                    && Random.Range(0,10) > 4
                    && Umeng.Analytics.GetConfigParamForKey("package2") != "no"
                )
                {
                   menuManager.TransitionToMenu("package2", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
                   DemoScreen.isshowpackge2 = 1;
                }

               
            }
            else
            {
              
            }


            // Builds a level number from chapter and index. Example: chapter 1, index 4 gives
            // 1*15+4 = 19, so two medals send the event "Level19-2".
            int levelNo = levelData.GetChapterIndex(Application.loadedLevel) * 15 + levelData.GetCurrentIndex(Application.loadedLevel);
            if (minMedals == 1)
            {
                Umeng.Analytics.Event("Level" + levelNo + "-1");
            }
            else if (minMedals == 2)
            {
                Umeng.Analytics.Event("Level" + levelNo + "-2");
            }
            else if (minMedals == 3)
            {
                Umeng.Analytics.Event("Level" + levelNo + "-3");
            }

            // On the last level of chapter 0 or 1, when the next chapter is still locked, the
            // normal continue button is replaced by the last-level one.
            if ( continueButton != null  && lastContinueButton != null && levelData.IsLastLevelOfChapter(Application.loadedLevel) )
            {
                int chapterIndex = levelData.GetChapterIndex(Application.loadedLevel);
                if (chapterIndex < 2 && !levelData.ChapterUnlocked(chapterIndex + 1))
                {
                    continueButton.SetActive(false);
                    lastContinueButton.SetActive(true);
                }
            }
		}

        if (tipDesc != null)
        {
            if (gameMode == GameModes.Arcade)
            {
                // Chooses the tip from the mission-failed flag, then clears the flag so the next
                // tally does not reuse it; the flag is cleared only when tipDesc is set.
                tipDesc.text = UIMenuManager.missionFailed ? "好技术要和好武器搭配,选一把称手的武器!" : "换一把称手的武器再试一试!";

            }
            else if (gameMode == GameModes.Timebomb)
            {
                tipDesc.text = UIMenuManager.missionFailed ? "试一试别的武器,挑战高分!" : "换一把称手的武器再试一试!";
            }
            else if (gameMode == GameModes.Survival)
            {
                tipDesc.text = UIMenuManager.missionFailed ? "孤单英雄,你需要更强的武器!" : "换一把称手的武器再试一试!";
            }

            UIMenuManager.missionFailed = false;
        }

		highscore = levelData.GetHighscore(Application.loadedLevel, gameMode);
		
		// Accuracy modes tally the accuracy counter and other modes tally the score counter; both
		// branches apply the same one-time bonus and outfit rules.
		if(GameModeManager.GetScoringType () == GameModeSettings.ScoringType.Accuracy)
		{
            if (isshowscoretally)
            {
                isshowscoretally = false;
                totalScore = scoreCounterController.accuracyCounter.Count;
			
			
			
				// The first tally ever grants 100 coins once, remembered by the "firstInPause"
				// key, and sets the guide step to 5.
				if (PlayerPrefs.GetInt("firstInPause",0)==0) {
					PlayerPrefs.SetInt("firstInPause",1);
					Wallet.AddCoins(100);
					Wallet.SaveWallet ();
					GuideFirstController.GuideFirst=5;
				}
			
			
			
				// The outfit number sets both bonus labels, but only outfits 2, 4 and 5 change the
				// score here. The cast truncates: 1001 * 1.5 = 1501.5 becomes 1501. A number
				// outside 0 to 5 leaves labels and score unchanged.
				switch (Store.TaoZhuangNumber) {
				
				case 0:
					//无加成
                    CoinsAdd.text = "无加成";
                    ScoreAdd.text = "无加成";
						break;
				case 1:
					//中尉
                    CoinsAdd.text = "中尉连尼+50%";
                    ScoreAdd.text = "无加成";
						break;
				case 2:
					//沙漠
                    ScoreAdd.text = "沙漠迷彩+50%";
                    CoinsAdd.text = "无加成";
						totalScore=(int)(totalScore * 1.50f);
						break;
				case 3:
					//无羽
                    CoinsAdd.text = "无尾礼服+100%";
                    ScoreAdd.text = "无加成";
						break;
				case 4:
					//神龟
					ScoreAdd.text = "神龟装+100%";
                    CoinsAdd.text = "无加成";
                        totalScore = (int)(totalScore * 2.00f);
						break;
				case 5:
					//兰博
                    CoinsAdd.text = "兰博在世+100%";
                    ScoreAdd.text = "兰博在世+100%";				
   
                        totalScore = (int)(totalScore * 2.00f);
						break;
				}

            }
		}
        else
        {
            if (isshowscoretally)
            {
                isshowscoretally = false;
                totalScore = scoreCounterController.scoreCounter.Count;
			

				if (PlayerPrefs.GetInt("firstInPause",0)==0) {
					PlayerPrefs.SetInt("firstInPause",1);
					Wallet.AddCoins(100);
					Wallet.SaveWallet ();
					GuideFirstController.GuideFirst=5;
				}
			


				switch (Store.TaoZhuangNumber) {
				
				case 0:
					//无加成
                    CoinsAdd.text = "无加成";
                    ScoreAdd.text = "无加成";
						break;
				case 1:
					//中尉
                    CoinsAdd.text = "中尉连尼+50%";
                    ScoreAdd.text = "无加成";				
						break;
				case 2:
					//沙漠
                    ScoreAdd.text = "沙漠迷彩+50%";
                    CoinsAdd.text = "无加成";
						totalScore=(int)(totalScore * 1.50f);
						break;
				case 3:
					//无羽
                    CoinsAdd.text = "无尾礼服+100%";
                    ScoreAdd.text = "无加成";						
						break;
				case 4:
					//神龟
					ScoreAdd.text = "神龟装+100%";
                    CoinsAdd.text = "无加成";
                        totalScore = (int)(totalScore * 2.00f);
						break;
				case 5:
					//兰博
                    CoinsAdd.text = "兰博在世+100%";
                    ScoreAdd.text = "兰博在世+100%";	 
                        totalScore = (int)(totalScore * 2.00f);
						break;
				}

            }
        }

        // Any running activity forces three medals and re-arms isshowscoretally so the next tally
        // reads the score again.
        if (ActivityManager.GetActivityType() != ActivityType.None)
        {
            minMedals = 3;
            SetMadelsShow.GetInstance().SetMadelsCounts(minMedals);
            isshowscoretally = true;
        }
		// The counter is cleared only after its value has been copied into totalScore.
		scoreCounterController.ResetScore();
		if(highscoreGUI != null)
		{
			highscoreGUI.text = highscore.ToString();
		}
		// The display starts at zero because AnimateScoreValues counts it up.
		totalScoreGUI.SetDigits(0);
		
		// Aggregate score and rank are read before the new score is submitted, so
		// UpdateAggregateRankAndScore can later detect a change against these values.
		aggregateScore = levelData.GetAggregateScore(Application.loadedLevel, gameMode);
		string aggregateRankName = string.Empty;
		aggregateRank = levelData.GetAggregateRank( Application.loadedLevel, gameMode, out aggregateRankName);
		if(aggregateNameGUI != null)
		{
			aggregateNameGUI.text = levelData.GetAggregateName(Application.loadedLevel);
		}
		aggregateScoreGUI.text = aggregateScore.ToString();
		if(aggregateRankingGUI != null)
		{
			aggregateRankingGUI.text = aggregateRankName;
		}
	
		//totalscore is the score achieved on this play through
		if(totalScore > highscore)	{
            UpdateData.GetInstance().UpdateScoreAndKills(GetRankfromFW.killnums, totalScore);
			levelData.SetHighscore(Application.loadedLevel, totalScore, gameMode);;
		}
		if(GameModeManager.GetLevelsType () == GameModeSettings.LevelsType.Standard)	{
            levelData.UnlockLevel(Application.loadedLevel);
		}
		
		// Submits first and then asks for the player's standing; the reply arrives through
		// onScoreForPlayerUpdated.
		LeaderboardManager.SubmitOnlineScore(Application.loadedLevel, gameMode);	
		LeaderboardManager.GetInstance().RetrieveOnlineScoresForPlayer( Application.loadedLevel, gameMode );
		
		// Stops an earlier animation so a repeated TallyScore never runs two count-ups at once;
		// the flags below start a fresh tally.
		StopAllCoroutines();
		tallyGoing = true;
		tallyGoingAndNotRankUpdated = true;
		coinsSpawned = false;
		tallySuspended = false;
		animatiedScore = 0;
		StartCoroutine(AnimateScoreValues());
	}
	
	public void OnMenuDeactivate()
	{
		OnTransitionOff();
	}
	
	/// <summary>
	/// Only a running tally is stopped and marked suspended, so OnTransitionOn knows to restart it.
	/// </summary>
	public void OnTransitionOff()
	{
		if(tallyGoing)
		{
			StopAllCoroutines();
			tallySuspended = true;
		}
	}
	
	public void OnLevelWasLoaded(int levelIndex)
	{
		// A new level clears any tally state left from the previous one.
		tallySuspended = false;
		tallyGoing = false;
		tallyGoingAndNotRankUpdated = true;
	}
	
	public void OnTransitionOn()
	{
		// Restarts AnimateScoreValues from the beginning, delays included; hurryTally and
		// coinsSpawned keep their values, so a resumed tally does not spawn the coin bonus again.
		if(tallySuspended && tallyGoing)
		{
			tallySuspended = false;
			if(tallyGoing)
			{
				StartCoroutine(AnimateScoreValues());
			}
		}
	}

	IEnumerator AnimateScoreValues()
	{
		float tallyTime = itemTallyTime;
		
		GameModes gameMode = GameModeManager.GetGameMode ();
		yield return new WaitForSeconds(startTallyDelay);
		if(!hurryTally)
		{
			yield return new WaitForSeconds(0.3f);
		}

		float timer = 0;
		// Timer advances by deltaTime * tallySpeed, plus deltaTime * 2 when hurried. With the
		// defaults 0.3 and 0.25 the count takes 1.2 s, or about 0.13 s when hurried. SmoothStep
		// clamps lerp past 1, so an overshoot shows totalScore.
		float inverseTallyTime = 1/tallyTime;
		while(timer < tallyTime)
		{
			timer += (Time.deltaTime * tallySpeed);
			if(hurryTally)
			{
				timer += (Time.deltaTime * 2);
			}
			float lerp = timer*inverseTallyTime;
			
			int lastAnimatedScore = animatiedScore;
			
			animatiedScore = (int)Mathf.SmoothStep(0, totalScore, lerp);
			
			if(lastAnimatedScore != animatiedScore && audio != null)
			{
				// Replays the tick when it is idle or has run past 0.05 s, so ticks on nearby
				// frames do not keep cutting the sound off.
				if( !audio.isPlaying || audio.time > 0.05f )	
				{
					audio.Play();
				}
			}
			
			totalScoreGUI.SetDigits(animatiedScore);
			
			if(medalDisplay != null)
			{
                // Uses the same larger-of rule as TallyScore, so the medal bar fills toward the
                // kept medal count.
                int currentMedal = minMedals > PlayerPrefs.GetInt("Level" + Application.loadedLevel.ToString() + "Medals", 0) ? minMedals : PlayerPrefs.GetInt("Level" + Application.loadedLevel.ToString() + "Medals", 0);
				medalDisplay.SetDisplayMedalsTarget(currentMedal, levelData.GetCurrentMedalPercentage(Application.loadedLevel, animatiedScore, currentMedal, gameMode));
			}
			yield return null;
		}
		
		// Sets the exact total because the last loop frame may show a smaller value.
		totalScoreGUI.SetDigits(totalScore);
		
		if(totalScore != animatiedScore && audio != null)
		{
			if(!audio.isPlaying || audio.time > 0.05f) 
			{
				audio.Play();
			}
		}
		
		
		if(medalDisplay != null)
		{
			int totalMedalsEarnedOnLevel = PlayerPrefs.GetInt("Level" + Application.loadedLevel.ToString() + "Medals", 0);
			int currentMedal = Mathf.Max(minMedals, totalMedalsEarnedOnLevel);
			float finalMedalPercentage = levelData.GetCurrentMedalPercentage(Application.loadedLevel, totalScore, currentMedal, gameMode);
			medalDisplay.SetDisplayMedalsTarget(currentMedal, finalMedalPercentage);
		}
		
		if(!hurryTally)
		{
			yield return new WaitForSeconds(betweenItemTallyDelay);
		}
		
		bool newHighScore = false;
		
		// Compares against the highscore value read before the save in TallyScore.
		if(totalScore > highscore)
		{
			if(highscoreGUI != null)
			{
				newHighScore = true;
				highscoreGUI.text = totalScore.ToString();
			}
			if(highscoreBlinkerParameters != null)
			{
				highscoreBlinkerParameters.StartBlink();
			}
		}
		
		// The out argument overwrites the value set above, so the sound and achievement below
		// follow only the aggregate rank or score check.
		UpdateAggregateRankAndScore(out newHighScore);
		// From here on, leaderboard callbacks can update the aggregate display.
		tallyGoingAndNotRankUpdated = false;
			
		if(newHighScore && newHighScoreSound != null && audio != null)
		{
			audio.PlayOneShot(newHighScoreSound);
			// report new high score achievement
			string highScoreAchievementID = "new_high_score";
			InGameAchievementManager.ReportAchievement( highScoreAchievementID, 1 );
		}

        
        
		// Story mode reports the chapter's medal count under an ID chosen by chapter: 1 and 2 have
		// their own IDs and any other chapter uses "banana_boat".
		if(gameMode == GameModes.Story)
		{
			string achievementID = "banana_boat";
			int chapterIndex = levelData.GetChapterIndex(Application.loadedLevel);
			if(chapterIndex == 1)
			{
				achievementID = "city_slicker";
			}
			else if(chapterIndex == 2)
			{
				achievementID = "golden_shower";
			}
			//report Medal earnings achievements
			InGameAchievementManager.ReportAchievement(achievementID, levelData.GetChapterMedalEarnedCountNew(levelData.GetChapterIndex(Application.loadedLevel), gameMode));
		}
		else if(gameMode == GameModes.Arcade)
		{
			//report addict achievement
			InGameAchievementManager.ReportAchievement("addict", 1);
		}
		else if(gameMode == GameModes.Timebomb)
		{
			//report timebomber achievement
			InGameAchievementManager.ReportAchievement("timebomber", 1);
		}
		// Grants 10 coins per full 10000 points. Example: 25000 gives 25000/10000 = 2, so 20
		// coins. The flag stops a resumed tally from spawning it twice.
		if(totalScore >= 10000 && !coinsSpawned)
		{
			yield return new WaitForSeconds(0.3f);
			
			coinsSpawned = true;
			GameObject coinsRewardInstance = ObjectPoolManager.InstantiatePooled(mayhemCoinsBonus, mayhenCoinBonusSpawn.position, mayhenCoinBonusSpawn.rotation);
			
			BonusCoinsRewardCallout bonusCoins = coinsRewardInstance.GetComponent<BonusCoinsRewardCallout>();
			bonusCoins.Initialise(10 * (totalScore/10000), false);
			yield return new WaitForSeconds(0.5f);
			bonusCoins.Spawn(mayhenCoinsSpawn);
			coinsRewardInstance.audio.PlayOneShot(coinsManySound);
		
			yield return new WaitForSeconds(0.7f);
		}
		
		notificationManager.ClearAffordableItems();
		
		yield return new WaitForSeconds(0.5f);
		// The save happens only after all rewards of this tally have been granted.
		SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);

		if(notificationManager != null)
		{
			 // Waits out any notifications still on screen before closing the tally.
			 float displayNotifications = notificationManager.GetDisplayTimeLeft();
			yield return new WaitForSeconds(displayNotifications);
		}
		
		tallyGoing = false;
		tallySuspended = false;
		
		GameModeManager.ResetMode();
		GameObject playerObject = CachedUniqueTagObjectMap.GetObject("Player");
			
		Health playerHealth = null;
		if(playerObject != null)
		{
			playerHealth = playerObject.GetComponent<Health>();
		}
		// A mission counts as accomplished only if the player object exists and is alive.
		if(playerHealth != null && playerHealth.Alive())
		{
			AnalyticsHelper.ReportMissionEvent( Application.loadedLevel, AnalyticsHelper.Condition.Accomplished );
		}
		
		// Elements are enabled only after the tally ends, so they cannot be used mid-tally; null
		// entries are skipped.
		for(int i = 0; i < enableElements.Length; ++i)
		{
			UIElement element = enableElements[i];
			if(element != null)
			{
				element.Enable();
			}
		}
	}

	private void Update()
	{
        // Any input while a tally runs speeds it up; the flag stays set until the next TallyScore.
        if (InputManager.inputData.Count >= 1 && tallyGoing)
        {
			hurryTally = true;
		}
	}
	
	/// <summary>
	/// Reports through newHighScore whether the aggregate rank improved or the aggregate score
	/// rose. A lower positive rank is better: 5 to 3 counts, -1 to 7 counts, and 0 or a negative
	/// new rank never counts.
	/// </summary>
	private void UpdateAggregateRankAndScore(out bool newHighScore)
	{
		if(levelData == null)
		{
			levelData = PersistantLevelDataManager.GetInstance ();
		}
		
		if(levelData == null)
		{
			newHighScore = false;
			return;
		}
		
		newHighScore = false;
		int newAggregateScore = levelData.GetAggregateScore(Application.loadedLevel, GameModeManager.GetGameMode());
		string newAggregateRankName = string.Empty;
		int newAggregateRank = levelData.GetAggregateRank( Application.loadedLevel, GameModeManager.GetGameMode(), out newAggregateRankName);
		// The display is updated only on improvement; the stored aggregateRank and aggregateScore
		// fields are not changed here.
		if((newAggregateRank < aggregateRank && newAggregateRank > 0) ||
			(aggregateRank < 0 && newAggregateRank > 0))
		{
			newHighScore = true;
			if(aggregateRankingGUI != null)
			{
				aggregateRankingGUI.text = newAggregateRankName;
			}
			if(aggregateRankingBlinkerParameters != null)
			{
				aggregateRankingBlinkerParameters.StartBlink();
			}
		}
		if(newAggregateScore > aggregateScore)
		{
			newHighScore = true;
			if(aggregateScoreGUI != null)
			{
				aggregateScoreGUI.text = newAggregateScore.ToString();
			}
			if(aggregateScoreBlinkerParameters != null)
			{
				aggregateScoreBlinkerParameters.StartBlink();
			}
		}
	}
	
	private void OnPlayerRankUpdated( LeaderboardScore leaderboardScore )
	{
		// Callbacks during the count-up are dropped because the coroutine runs the same check when
		// it ends.
		if(tallyGoingAndNotRankUpdated)
		{
			return;
		}
		
		bool newHighScore;
		UpdateAggregateRankAndScore(out newHighScore);
	}
}
