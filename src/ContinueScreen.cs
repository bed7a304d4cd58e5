/*
 * Runs a countdown screen that offers the player a continue. A heartbeat timer, advanced by
 * DeltaRealtime.deltaRealtimeCapped, counts beatsToContinue beats down; when it runs out GiveUp
 * records the failure and moves to the mission-failed or score-tally menu. ContinuePressed either
 * spends a stored continue item or starts a paid continue whose result arrives in
 * continuePayCallback; on success the HUD returns and the player is respawned through SendMessage.
 * OnEnable hides the continue controls for the Daily, Saturday and Sunday activity types.
 * ResetScreen, called from Start, loads continueStoreItem, which ContinuePressed needs.
 */
using UnityEngine;

public class ContinueScreen : MonoBehaviour
{
	public int beatsToContinue = 10;
	public float redTextTimeLeft = 3f;
	public float beatInterval = 1f;
	
	public Material counterNormal;
	public Material counterRunningLow;
	public Animation counterAnimation;
	public TextMesh counterText;
	public TextMesh continueCountText;		// The little text attached to the continue count text e.g. ×1
	public TextMesh continuesDisplayText;	// e.g. Continues: 1
	public TextMesh continueButtonText;
	public string continueDisplayPrefix = "CONTINUES: ";
	public string continueItemID = "continues_1";
	
	public UIMenu continueMenu;
	public UIMenu hud;
	public UIMenu scoreTally;
	public UIMenu missionFailedScreen;
	
	public AudioClip heartBeat;
	public AudioClip continueSound;
	
	public string buttonTextNoContinues = "YES";
	
	float timeLeft;
	/// <summary>
	/// Countdown time at which the previous beat fired; a new beat fires once timeLeft falls a full
	/// beatInterval below it.
	/// </summary>
	float lastBeat;
	int beatsLeft;
	
	bool counting = true;
	
	StoreItem continueStoreItem;
	

    public GameObject saveBtn, playIcon, coutText, continueText, couter;


    void OnEnable()
    {
        if (ActivityManager.GetActivityType() == ActivityType.Daily || ActivityManager.GetActivityType() == ActivityType.Saturday || ActivityManager.GetActivityType() == ActivityType.Sunday)
        {
            saveBtn.SetActive(false);
            this.playIcon.SetActive(false);
            this.coutText.SetActive(false);
            this.continueText.SetActive(false);
            this.couter.SetActive(false);
        }
        else
        {
            saveBtn.SetActive(true);
            this.playIcon.SetActive(true);
            this.coutText.SetActive(true);
            this.continueText.SetActive(true);
            this.couter.SetActive(true);
        }
    }

	public void Start()
	{
		ResetScreen();
	}
	
	public void Update()
	{
		if (!counting)
			return;
		
		timeLeft -= DeltaRealtime.deltaRealtimeCapped;
		
		// With 10 beats of 1s, timeLeft and lastBeat both start at 10; when timeLeft reaches 9 the
		// test passes, lastBeat becomes 9 and the counter shows 9. Only one beat is taken per
		// frame, so a long frame is caught up over the following frames.
		if (lastBeat >= timeLeft + beatInterval)
		{
			lastBeat -= beatInterval;
			beatsLeft--;
			
			counterAnimation.Play();
			audio.PlayOneShot(heartBeat);
			
			// Tests lastBeat rather than timeLeft, so with the defaults the red material starts on
			// the beat that shows 3.
			if (lastBeat <= redTextTimeLeft)
			{
				counterText.renderer.sharedMaterial = counterRunningLow;
			}
			
			counterText.text = beatsLeft.ToString();
		}
		
		// GiveUp clears counting, so this fires only once per countdown.
		if (timeLeft < 0)
		{
			GiveUp();
		}
	}
	
	public void ResetScreen()
	{
		counting = true;
		
		continueStoreItem = Store.GetStoreItem(continueItemID);
		
		beatsLeft = beatsToContinue;
		// Total countdown is beats times interval, e.g. 10 × 1s = 10s.
		timeLeft = beatsToContinue * beatInterval;
		lastBeat = timeLeft;
		
		counterText.renderer.sharedMaterial = counterNormal;
		counterText.text = beatsLeft.ToString();
		
		counterAnimation.Play();
		
		int numContinues = continueStoreItem.GetQuantity();
		
		PersistantLevelDataManager persistentData = PersistantLevelDataManager.GetInstance();
		GameModes gameMode = GameModeManager.GetGameMode();
		
		// Counts are only written outside briefing levels in Story mode; both branches write the
		// same text, so a count of zero displays as ×0.
		if (!persistentData.GetLevelData(Application.loadedLevel).isBriefing &&
			gameMode == GameModes.Story)
		{
			if (numContinues > 0)
			{
				continueCountText.text = "×" + numContinues;
				continueCountText.gameObject.SetActive(true);
				continuesDisplayText.text = continueDisplayPrefix + numContinues.ToString();
				
			}
			else
			{
				continueCountText.text = "×" + numContinues;
				continueCountText.gameObject.SetActive(true);
				continuesDisplayText.text = continueDisplayPrefix + numContinues.ToString();
			}
		}
	}
	
	public void GiveUp()
	{
        // The static failure flag and the stopped countdown are set before the kill count and
        // analytics phase are reported.
        UIMenuManager.missionFailed = true;
		counting = false;

        UpdateData.GetInstance().UpdateScoreAndKills(GetRankfromFW.killnums, 0);
        AnalyticsGamePhase.SetNewPhaseStatic(AnalyticsGamePhase.GamePhase.End_Mission_Screens);

		// Medal tally modes go to missionFailedScreen and others to scoreTally; both clear the
		// menu stack and log the same failure event, with the chapter number logged one higher
		// than ChopperDropOff.curChapter.
		if (GameModeManager.GetTallyScreenType() == GameModeSettings.TallyScreenType.Medal)
		{
            Umeng.GA.FailLevel("Level" + (ChopperDropOff.curChapter + 1).ToString() + "-" + ChopperDropOff.curLevel.ToString());
			continueMenu.TransitionToMenu(missionFailedScreen, UIMenuManager.TransitionType.Forward, 
				UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		}
		else
		{
            Umeng.GA.FailLevel("Level" + (ChopperDropOff.curChapter + 1).ToString() + "-" + ChopperDropOff.curLevel.ToString());
			continueMenu.TransitionToMenu(scoreTally, UIMenuManager.TransitionType.Forward, 
				UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		}
	}
	
	/// <summary>
	/// Resume path for a paid continue: back to the HUD with a cleared stack, OnRespawn then
	/// OnRespawnLate sent to the player, and ContinueUsed, which sets GameModeManager's difficulty
	/// factor to 0.8.
	/// </summary>
	private void continueGame()
	{
		counting = false;
		
		continueMenu.TransitionToMenu(hud, UIMenuManager.TransitionType.Forward, 
			UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		
		GameObject player = CachedUniqueTagObjectMap.GetObject("Player");
		player.gameObject.SendMessage("OnRespawn", true);
		player.gameObject.SendMessage("OnRespawnLate", true);
		GameModeManager.ContinueUsed();
		
		audio.PlayOneShot(continueSound);
		
		InGameAchievementManager.ReportAchievement("continue", 1);
		
		AnalyticsHelper.ReportMissionEvent(Application.loadedLevel, AnalyticsHelper.Condition.Continued);
	}
	
	private void continuePayCallback(int success)
	{
		print("ContinueScreen: continuePayCallback->"+success);
		
		// A positive result credits purchaseQuantity items and resumes; zero or below pushes the
		// FailPay menu on top of this screen.
		if (success > 0)
		{
			continueStoreItem.PurchaseSuccessful(continueStoreItem.purchaseQuantity);
			continueGame();
		}
		else
		{
            UIMenuManager.GetInstance().TransitionToMenu("FailPay", UIMenuManager.TransitionType.Forward,
	            UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
		}
	}
	
	public void ContinuePressed()
	{
		PersistantLevelDataManager persistentData = PersistantLevelDataManager.GetInstance();
		GameModes gameMode = GameModeManager.GetGameMode();
		
		// A stored item is spent only outside briefing levels and in Story mode or the Wensday
		// activity; every other case tries the paid path through UseContinueItem.
		if (persistentData.GetLevelData(Application.loadedLevel).isBriefing == false &&
			(gameMode == GameModes.Story || ActivityManager.GetActivityType() == ActivityType.Wensday))
		{
			// Repeats continueGame's resume steps, but reports a different analytics event and
			// also sets ScoreTally.minMedals to 2.
			if (continueStoreItem.UseItem())
			{
				counting = false;
				
				continueMenu.TransitionToMenu(hud, UIMenuManager.TransitionType.Forward, 
					UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
				
				GameObject player = CachedUniqueTagObjectMap.GetObject("Player");
				player.gameObject.SendMessage("OnRespawn", true);
				player.gameObject.SendMessage("OnRespawnLate", true);
				GameModeManager.ContinueUsed();
				
				audio.PlayOneShot(continueSound);
				
				InGameAchievementManager.ReportAchievement("continue", 1);
				Umeng.GA.Use("btn_con_106", 1, 500);
                ScoreTally.minMedals = 2;
                SetMadelsShow.GetInstance().SetMadelsCounts(ScoreTally.minMedals);
            
            }
			else
			{
                
                    // With no item left, the package3 offer opens only when its remote config
                    // value is not "no" and the loaded scene index is above 5; the game is paused
                    // first.
                    if (Umeng.Analytics.GetConfigParamForKey("package3") != "no" && Application.loadedLevel > 5)
                    {
                        PauseGameControl.PauseStatic();
                        continueMenu.TransitionToMenu("package3", UIMenuManager.TransitionType.Forward,
                              UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
                    }
			}
		}
		else if (continueStoreItem.UseContinueItem(continuePayCallback))
		{
			// Reached when UseContinueItem returns true; the actual resume waits for
			// continuePayCallback.
			Umeng.GA.Buy("btn_con_107", 1, 2);
            ScoreTally.minMedals = 2;
            SetMadelsShow.GetInstance().SetMadelsCounts(ScoreTally.minMedals);
       
        }
        else
        {


            // Same package3 offer as above, used when the paid continue could not start.
            if (Umeng.Analytics.GetConfigParamForKey("package3") != "no" && Application.loadedLevel > 5)
            {
                PauseGameControl.PauseStatic();
                continueMenu.TransitionToMenu("package3", UIMenuManager.TransitionType.Forward,
                      UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
            }
        }
	}
}
