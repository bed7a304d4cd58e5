/*
 * Runs a countdown screen that offers the player a continue. A heartbeat timer ticks down, and
 * when it runs out the mission is failed and the menu moves to a result screen. Pressing continue
 * spends or buys a continue, respawns the player and returns to the HUD. ResetScreen arms the
 * timer and caches the continue store item, and Update drives the countdown only while counting is
 * true. GiveUp, continueGame and the inline continue in OnContinueClick all clear counting, so
 * Update stops and cannot also fail the mission.
 */
using UnityEngine;

// This script handles killing the hostages, it will:
// 1. Kill hostages at a certain duration
// 2. Check if player's continue is enough
// 3. Receive message from user and continue or end the game.

public class KillHostageHandler : MonoBehaviour
{
	// The number of heart beats before the time ends and the hostage dies, including the initial wait
	public int beatsToContinue = 10;

	// The amount of time left for hostage to live when the time turns red
	public float redTextTimeLeft = 3f;

	// Interval in seconds between each heartbeat
	public float beatInterval = 1f;

	public string continueDisplayPrefix = "CONTINUES: ";

	public string continueItemID = "continues_1";

	public string buttonTextWithContinues = "500金币继续";

	public Material counterNormal;
	public Material counterRunningLow;
	public Animation counterAnimation;
	public TextMesh counterText;
	public TextMesh continueCountText;
	public TextMesh continuesDisplayText;
	public TextMesh continueButtonText;
	public TextMesh btnRespawn;
	public UIMenu continueMenu;
	public UIMenu hud;
	public UIMenu scoreTally;
	public UIMenu missionFailedScreen;
	public AudioClip heartBeat;
	public AudioClip continueSound;

	/// <summary>
	/// timeLeft counts down in real seconds, while lastBeat holds the time value at which the last
	/// beat fired and steps down by beatInterval; together they decide when the next beat is due.
	/// </summary>
	private float timeLeft;
	private float lastBeat;
	private int beatsLeft;
	private bool counting = true;
	private StoreItem continueStoreItem;

	void Start()
	{
		ResetScreen();
	}
	
	void Update()
	{
		if (!counting)
			return;
		
		// A capped real-time delta makes the countdown follow wall-clock time, and at most one
		// beat is processed per frame.
		timeLeft -= DeltaRealtime.deltaRealtimeCapped;

		// A beat fires once timeLeft has fallen a full interval below lastBeat. With the defaults
		// (10 beats, 1 s) timing starts at 10; when timeLeft reaches 9 or less, lastBeat becomes 9
		// and the counter shows 9.
		if (lastBeat >= timeLeft + beatInterval)
		{
			lastBeat -= beatInterval;
			beatsLeft--;

			counterAnimation.Play();
			audio.PlayOneShot(heartBeat);

			// With the defaults the counter turns red on the beat that brings lastBeat to 3, when
			// the counter shows 3.
			if (lastBeat <= redTextTimeLeft)
			{
				counterText.renderer.sharedMaterial = counterRunningLow;
			}

			counterText.text = beatsLeft.ToString();
		}

		// Fails once real time runs past zero; GiveUp clears counting, so this fires once.
		if (timeLeft < 0)
		{
			GiveUp();
		}
	}

	/// <summary>
	/// Marks the mission failed, stops the countdown, submits kills and moves analytics to the
	/// end-mission phase. It reports a level failure named from the chapter and level, so chapter
	/// 0, level 3 gives Level1-3. Medal tally modes go to the mission-failed screen and the others
	/// go to the score tally; both clear the menu stack.
	/// </summary>
	public void GiveUp()
	{
		UIMenuManager.missionFailed = true;
		
		counting = false;

		UpdateData.GetInstance().UpdateScoreAndKills(GetRankfromFW.killnums,0);

		AnalyticsGamePhase.SetNewPhaseStatic(AnalyticsGamePhase.GamePhase.End_Mission_Screens);
		
		if(GameModeManager.GetTallyScreenType() ==GameModeSettings.TallyScreenType.Medal)
		{
			Umeng.GA.FailLevel("Level"+(ChopperDropOff.curChapter+1)+"-"+ChopperDropOff.curLevel);
			continueMenu.TransitionToMenu(missionFailedScreen,  UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		}
		else
		{
			Umeng.GA.FailLevel("Level"+(ChopperDropOff.curChapter+1)+"-"+ChopperDropOff.curLevel);
			continueMenu.TransitionToMenu(scoreTally, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);	
		}
	}

	/// <summary>
	/// Re-arms the timer, the beat counter and the normal counter material, and caches the continue
	/// store item that OnContinueClick and continuePayCallback rely on, so this must run before any
	/// continue click. Continue counts are written only for Story levels that are not briefings.
	/// </summary>
	public void ResetScreen()
	{
		counting = true;
		continueStoreItem = Store.GetStoreItem(continueItemID);
		beatsLeft = beatsToContinue;
		timeLeft = beatsToContinue * beatInterval;
		lastBeat = timeLeft;
		counterText.renderer.sharedMaterial = counterNormal;
		counterText.text = beatsLeft.ToString();
		counterAnimation.Play();

		int remainingContinues = continueStoreItem.GetQuantity();

		PersistantLevelDataManager levelData = PersistantLevelDataManager.GetInstance();
		GameModes currentGameMode = GameModeManager.GetGameMode();

		if (!levelData.GetLevelData(Application.loadedLevel).isBriefing && currentGameMode == GameModes.Story)
		{
			if(remainingContinues>0)
			{
				continueCountText.text = "×"+remainingContinues;
				continueCountText.gameObject.SetActive(true);
				continuesDisplayText.text = continueDisplayPrefix + remainingContinues;
			}
			else
			{
				continueCountText.text = "×"+remainingContinues;
				continueCountText.gameObject.SetActive(true);
				continuesDisplayText.text = continueDisplayPrefix + remainingContinues;
			}
		}
	}

	/// <summary>
	/// Shared continue path used after a purchase. It stops the countdown, clears the menu stack
	/// back to the HUD, sends OnRespawn then OnRespawnLate to the Player-tagged object, and records
	/// the continue for game mode, achievements and analytics.
	/// </summary>
	private void continueGame()
	{
		counting = false;
		continueMenu.TransitionToMenu(hud, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		GameObject player = CachedUniqueTagObjectMap.GetObject("Player");

			player.gameObject.SendMessage("OnRespawn",true);
			player.gameObject.SendMessage("OnRespawnLate",true);
		
		GameModeManager.ContinueUsed();
		audio.PlayOneShot(continueSound);
		InGameAchievementManager.ReportAchievement("continue", 1);
		AnalyticsHelper.ReportMissionEvent(Application.loadedLevel, AnalyticsHelper.Condition.Continued);
	}

	/// <summary>
	/// Receives the payment result for UseContinueItem. A positive value credits purchaseQuantity
	/// continues and then continues the game; anything else pushes the FailPay menu on top of the
	/// current one so it can be popped back.
	/// </summary>
	private void continuePayCallback(int success)
	{
		print("ContinueScreen: continuePayCallback->" + success);
		if (success > 0)
		{
			continueStoreItem.PurchaseSuccessful(continueStoreItem.purchaseQuantity);
			continueGame();
		}
		else
		{	
			UIMenuManager.GetInstance().TransitionToMenu( "FailPay", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
		}
	}

	/// <summary>
	/// Story levels that are not briefings spend an owned continue through UseItem, while other
	/// modes go through UseContinueItem with continuePayCallback as the result handler. When
	/// neither succeeds, the package3 offer is shown only if the remote config value for package3
	/// isn't "no" and the loaded scene index is above 5; the game is paused first.
	/// </summary>
	public void OnContinueClick()
	{
		PersistantLevelDataManager levelData = PersistantLevelDataManager.GetInstance();
		GameModes currentGameMode = GameModeManager.GetGameMode();
		
		if (!levelData.GetLevelData(Application.loadedLevel).isBriefing && currentGameMode == GameModes.Story)
		{
			if(continueStoreItem.UseItem())
			{
				// These steps mirror continueGame one for one, so a change to one should be
				// matched in the other.
				counting = false;
				continueMenu.TransitionToMenu(hud, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
				GameObject player = CachedUniqueTagObjectMap.GetObject("Player");
				
					player.gameObject.SendMessage("OnRespawn",true);
					player.gameObject.SendMessage("OnRespawnLate",true);
				
				GameModeManager.ContinueUsed();
				audio.PlayOneShot(continueSound);
				InGameAchievementManager.ReportAchievement("continue", 1);
				AnalyticsHelper.ReportMissionEvent(Application.loadedLevel, AnalyticsHelper.Condition.Continued);
				
				Umeng.GA.Use("btn_con_106",1,500);
				// Sets the medal count shown for a continued run to 2 and passes it to the medal
				// display.
				ScoreTally.minMedals = 2;
						if(ScoreTally.minMedals>= 3)
							ScoreTally.minMedals= 3;
					SetMadelsShow.GetInstance().SetMadelsCounts(ScoreTally.minMedals);
			}
			else
			{
				if(Umeng.Analytics.GetConfigParamForKey ("package3")!="no" && Application.loadedLevel >5)
				{
					PauseGameControl.PauseStatic();
					continueMenu.TransitionToMenu("package3", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
				}
			}
		}
		
		else{
		if (continueStoreItem.UseContinueItem(continuePayCallback))
		{
			continueGame();
			Umeng.GA.Buy("btn_con_107",1,2);
			// The purchased-continue path applies the same medal count of 2 as the owned-continue
			// path.
			ScoreTally.minMedals = 2;
						if(ScoreTally.minMedals>= 3)
							ScoreTally.minMedals= 3;
					SetMadelsShow.GetInstance().SetMadelsCounts(ScoreTally.minMedals);
					
		}
		else
		{	
			if(Umeng.Analytics.GetConfigParamForKey ("package3")!="no" && Application.loadedLevel >5)
			{
					PauseGameControl.PauseStatic();
					continueMenu.TransitionToMenu("package3", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
			}
		}
		}
	}
}
