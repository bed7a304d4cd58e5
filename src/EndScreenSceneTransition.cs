/*
 * Drives end-of-mission navigation. Each transition clears the menu stack, moves to the loading
 * menu and passes the returned time to MissionControl, which then loads the next, a random, a
 * named or the retried level, or base camp. The WithMiniGoals variants first show the mini-goals
 * menu and pass the real transition in as its callback. Shared static state is reset through
 * cleanMyGlobals before next-level, retry and base-camp loads, and analytics mission events are
 * reported alongside. Start must run first so the singleton references are set.
 */
using System;
using UnityEngine;
public class EndScreenSceneTransition : MonoBehaviour
{
	private UIMenuManager menuManager;
	private MissionControl missionControl;

	public UIMenu loadingMenu;

	private InGameMiniGoalMenu miniGoalMenuControl;
	private ScoreCounter scoreCounterController;

	public void Start()
	{
		miniGoalMenuControl = InGameMiniGoalMenu.GetInstance();
		menuManager = UIMenuManager.GetInstance();
		missionControl = MissionControl.GetInstance();
		// The score counter is looked up by its unique tag only if it is not already set.
		if (scoreCounterController == null)
		{
			scoreCounterController = CachedUniqueTagObjectMap.GetObject("ScoreCounter").GetComponent<ScoreCounter>();
		}
	}

	public void StartTransitionToScene(string sceneName)
	{
		menuManager.ClearMenuStack(true);
		// The returned time is handed to the level load as its wait, so the load follows the menu
		// transition.
		float timeForTransisionToClearAfterMissionLevelFinish = menuManager.TransitionToMenu(loadingMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		missionControl.LoadLevelByName(sceneName, timeForTransisionToClearAfterMissionLevelFinish);
	}

	public void StartTransitionToScene(int sceneIndex)
	{
		menuManager.ClearMenuStack(true);
		float timeForTransisionToClearAfterMissionLevelFinish = menuManager.TransitionToMenu(loadingMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		missionControl.LoadLevelByIndex(sceneIndex, timeForTransisionToClearAfterMissionLevelFinish);
		AnalyticsHelper.ReportMissionEvent(sceneIndex, AnalyticsHelper.Condition.Start);
	}

	public void StartTransitionToNextLevelWithMiniGoals()
	{

        // The three activity types pass false as the last mini-goal flag, and all other types pass
        // true. Saturday and Sunday are also flagged over here.
        if(ActivityManager.GetActivityType() == ActivityType.Wensday || ActivityManager.GetActivityType() == ActivityType.Saturday || ActivityManager.GetActivityType() == ActivityType.Sunday)
        {
			if (ActivityManager.GetActivityType() == ActivityType.Saturday)
			{
				ActivityManager.SaturdayOver = true;
			}
			else if(ActivityManager.GetActivityType() == ActivityType.Sunday)
			{
				ActivityManager.SundayOver = true;
			}

			// Because && binds tighter than ||, Wensday always starts the roulette. Saturday or
			// Sunday start it only when the combo count beats a random value from 50 to 150 and
			// the player or the hostage is unhurt; for example, combo 120 against a roll of 90
			// with an unhurt player triggers it.
			if (ActivityManager.GetActivityType() == ActivityType.Wensday || (ActivityManager.GetActivityType() == ActivityType.Saturday || ActivityManager.GetActivityType() == ActivityType.Sunday) && ActivityManager.GetActivityComboCount() > UnityEngine.Random.Range(50,151) && ((!ActivityManager.GetPlayerHurt()) || (!ActivityManager.GetHostageHurt())) )
			{
                ActivityManager.SetStartRoulette();
            }

            miniGoalMenuControl.ShowMiniGoalsInGame(StartTransitionToNextLevel, false, true, false);
        }
        else
        {
            miniGoalMenuControl.ShowMiniGoalsInGame(StartTransitionToNextLevel, false, true, true);
        }
    }

	public void StartTransitionToNextLevel()
	{
		StartTransitionToNextLevel(UIMenuManager.TransitionType.Forward, true);
	}

	/// <summary>
	/// Does nothing unless Activity reports it can start; otherwise it switches to the Timebomb
	/// mode and the Daily activity before the usual next-level transition.
	/// </summary>
	public void ActivityStartTransitionToNextLevel(UIMenuManager.TransitionType transition, bool persist)
	{
		if (!Activity.instance.GetStartable()) {
			return;
		}
		GameModeManager.SetGameMode(GameModes.Timebomb);
		ActivityManager.SetActivityType(ActivityType.Daily);
		StartTransitionToNextLevel(transition, persist);
	}
	public void StartTransitionToNextLevel(UIMenuManager.TransitionType transition, bool persist)
	{
			cleanMyGlobals ();
			menuManager.ClearMenuStack (true);
			float timeForTransisionToClearAfterMissionLevelFinish = menuManager.TransitionToMenu (loadingMenu, transition, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);

			int nextLevelIndex = -1;
			// Standard level sets launch the next level in order; any other levels type launches a
			// random one.
			if (GameModeManager.GetLevelsType () == GameModeSettings.LevelsType.Standard) {
				nextLevelIndex = missionControl.LaunchNextLevel (persist, timeForTransisionToClearAfterMissionLevelFinish);
			} else {
				nextLevelIndex = missionControl.LaunchRandomLevel (persist, timeForTransisionToClearAfterMissionLevelFinish);
			}

			// The start event is reported only when the game mode's level count is zero and the
			// launched index is above zero.
			if (GameModeManager.GetLevelCount () == 0 && nextLevelIndex > 0) {
				AnalyticsHelper.ReportMissionEvent (nextLevelIndex, AnalyticsHelper.Condition.Start);
			}
	}

	public void StartTransitionToBaseCampWithMiniGoals()
	{
		miniGoalMenuControl.ShowMiniGoalsInGame(StartTransitionToBaseCamp, false, false, true);
	}

	public void StartTransitionToBaseCamp()
	{
		cleanMyGlobals();
		scoreCounterController.ResetScore();
		menuManager.ClearMenuStack(true);
		float timeForTransisionToClearAfterMissionLevelFinish = menuManager.TransitionToMenu(loadingMenu, UIMenuManager.TransitionType.ForwardAlternative, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		missionControl.ReturnToBaseCamp(timeForTransisionToClearAfterMissionLevelFinish);
	}

	public void StartTransitionToRetryWithMiniGoals()
	{
		miniGoalMenuControl.ShowMiniGoalsInGame(StartTransitionToRetry, false, true, true);
	}

	/// <summary>
	/// A plain retry keeps mission data and reports a Retry event for the currently loaded level
	/// index.
	/// </summary>
	private void StartTransitionToRetry()
	{
		StartTransitionToRetry(true, loadingMenu);
		AnalyticsHelper.ReportMissionEvent(Application.loadedLevel, AnalyticsHelper.Condition.Retry);
	}

	private void StartTransitionToRetry(bool retainData, UIMenu transitionMenu)
	{
		cleanMyGlobals();
		menuManager.ClearMenuStack(true);
		float timeForTransisionToClearAfterMissionLevelFinish = menuManager.TransitionToMenu(transitionMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		missionControl.Retry(retainData, timeForTransisionToClearAfterMissionLevelFinish);
	}

	public void StartTransitionToRetryResetAllWithMiniGoals()
	{
		miniGoalMenuControl.ShowMiniGoalsInGame(StartTransitionToRetryResetAll, false, true, true);
	}

	public void StartTransitionToRetryResetAll()
	{
		// On Saturday or Sunday activities, a full reset returns to base camp instead of
		// reloading, and no Retry event is reported.
		if (ActivityManager.GetActivityType () == ActivityType.Saturday || ActivityManager.GetActivityType () == ActivityType.Sunday) 
		{
			StartTransitionToBaseCamp ();
		} 
		else 
		{
			StartTransitionToRetryResetAll (loadingMenu);
			AnalyticsHelper.ReportMissionEvent (Application.loadedLevel, AnalyticsHelper.Condition.Retry);
		}
	}

	/// <summary>
	/// Resets static state shared with hostage, menu and HUD code. While bIsTrying is set, the
	/// current weapon is equipped if it is not already, then the reference is cleared.
	/// </summary>
	private void cleanMyGlobals()
	{
		HostageFree.killedCount = 0;
		UIMenuManager.failedReason = FailReasons.Normal;
		UIMenuManager.missionFailed = false;
		UIMenuManager.chapterIndex = 0;
		HudHandling.showTip = false;
		HudHandling.showDemo = false;
		HudHandling.iDemo = 0;
		if (HudHandling.bIsTrying)
		{
			if (HudHandling.curWeapon)
			{
				if (!HudHandling.curWeapon.IsEquipped()){
					HudHandling.curWeapon.Equip(true);
				}
                HudHandling.curWeapon = null;
			}	
			HudHandling.bIsTrying = false;
		}
	}

	/// <summary>
	/// Full reset: the score is zeroed and the retry drops retained data.
	/// </summary>
	public void StartTransitionToRetryResetAll(UIMenu transitionMenu)
	{
		scoreCounterController.ResetScore();
		StartTransitionToRetry(false, transitionMenu);
	}

	/// <summary>
	/// Same as a full reset with a loading menu chosen by the caller, but reports Restart instead
	/// of Retry.
	/// </summary>
	public void StartTransitionToRestart(UIMenu loadingMenuOverride)
	{
		StartTransitionToRetryResetAll(loadingMenuOverride);
		AnalyticsHelper.ReportMissionEvent(Application.loadedLevel, AnalyticsHelper.Condition.Restart);
	}
}
