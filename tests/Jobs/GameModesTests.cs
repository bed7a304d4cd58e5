/*
 * Menu tests for game modes and timed events, with the server's clock set through
 * ActivityManager.serverTime. The constructor builds 54 levels, flags 51 to 53 as timebomb levels
 * and registers the build's scenes, so a launch loads a real index that Application.loadedLevel
 * reports. Each test loads the StartScreen scene, presses buttons with Tap, and reads the result
 * through CurrentMenu, Text, the current game mode and the loaded level.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 7: a mode button sets the game mode through GameModeSelector (GameModeManager's settings per mode,
/// Umeng's level start) and play launches a level of that mode; the timed events, given the server time:
/// ActivityLimitedControl opens the day's limited event, Activity and its buttons start the run.</summary>
public class GameModesTests : MenusWorld
{
    const UIMenuManager.TransitionType Forward = UIMenuManager.TransitionType.Forward;

    /// <summary>
    /// Builds three menus under ui. modes holds the mode and play buttons. events holds the
    /// countdown label when and eventGo, which passes the activity menu object. activity holds the
    /// daily and limited buttons, plus three text and three reward slots made as bare objects by
    /// the final Join.
    /// </summary>
    static string StartScreen()
    {
        return SceneJson(
            Managers("modes", "events", "activity"),
            Menu("modes", "ui", Comp("GameModeSelector")),
            Button("timebomb", "modes", Call("modes", "GameModeSelector", "SetMode", Enum(GameModes.Timebomb))),
            Button("play", "modes", Call("ui", "EndScreenSceneTransition", "StartTransitionToNextLevel")),
            Menu("events", "ui", Comp("ActivityLimitedControl", "\"timeshow\": { \"activityTypeDes\": " + Ref("when") + " }")),
            Obj("when", "events", Comp("TextMesh")),
            Button("eventGo", "events", Call("events", "ActivityLimitedControl", "OpenActivityPanel",
                ObjectParam("activity.menu"), Enum(Forward), Enum(UIMenuManager.StackOptions.Push))),
            Menu("activity", "ui", Comp("Activity", "\"activityTypeTxt\": " + Ref("kind") + ", \"btns\": " + Refs("daily", "limited")
                + ", \"textDetails\": " + Refs("t0", "t1", "t2") + ", \"rewardDetails\": " + Refs("r0", "r1", "r2") + ", \"dailyStartText\": " + Ref("dailyText"))),
            Obj("kind", "activity", Comp("TextMesh")),
            Button("daily", "activity", Call("ui", "EndScreenSceneTransition", "ActivityStartTransitionToNextLevel", Enum(Forward), Bool(true))),
            Obj("dailyText", "daily", Comp("TextMesh")),
            Button("limited", "activity", Call("limited", "LevelLauncher", "LaunchLevelActivity"), Comp("LevelLauncher", "\"updateLockedState\": false")),
            string.Join(",\n", new[] { "t0", "t1", "t2", "r0", "r1", "r2" }.Select(id => Obj(id, "activity"))));
    }

    public GameModesTests()
    {
        // Indexes 51 to 53 become timebomb levels, the same three BootTests reads back, and
        // timebomb mode is set to pick arena levels.
        PersistantLevelDataManager levels = MissingClassesTests.MakeLevelData(54, 16);
        GameModeManager modes = levels.GetComponent<GameModeManager>();
        modes.modeSettings[(int)GameModes.Timebomb].levels = GameModeSettings.LevelsType.Arena;
        for (int i = 51; i < 54; i++) levels.GetLevelData(i).isInTimebombMode = true;
        // Registers each build scene after the first three, so a level launch can load a real
        // index.
        foreach (string scene in ProjectSettings.Scenes.Skip(3)) Scene(scene);
    }

    /// <summary>
    /// Throws a NullReferenceException when the object is missing or inactive, since
    /// GameObject.Find then returns null.
    /// </summary>
    static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

    [Fact]
    public void AModeButtonSetsTheModeAndPlayLaunchesALevelOfThatMode()
    {
        Load("StartScreen", StartScreen());
        Tap("timebomb");
        Assert.Equal(GameModes.Timebomb, GameModeManager.GetGameMode());
        Assert.Equal(GameModeSettings.LevelsType.Arena, GameModeManager.GetLevelsType());
        Assert.Contains("start level Level-Time", Umeng.Analytics.Events);

        Tap("play");
        // Arena levels for timebomb mode are the three flagged in the constructor, hence 51 to 53.
        Assert.InRange(Application.loadedLevel, 51, 53);          // a timebomb arena
        Assert.Equal("loading", CurrentMenu());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWednesdayOpensTheLimitedEventOnceAsASurvivalRunOfTheLaterChapters()
    {
        ActivityManager.serverTime = new DateTime(2024, 1, 3, 12, 0, 30);    // a Wednesday, as the time server answers
        Load("StartScreen", StartScreen());
        UIMenuManager.GetInstance().TransitionToMenu("events", Forward, UIMenuManager.StackOptions.Push);
        Engine.Frame();
        Assert.Equal("周三活动开启,点击进入", Text("when"));
        Tap("eventGo");
        Assert.Equal("activity", CurrentMenu());
        Assert.Equal(GameModes.Survival, GameModeManager.GetGameMode());
        Assert.Equal("周三活动", Text("kind"));
        // On the Wednesday event the daily button is hidden, leaving only the limited run.
        Assert.Null(GameObject.Find("daily"));

        Tap("limited");
        Assert.InRange(Application.loadedLevel, 20, 50);
        Assert.NotEqual(35, Application.loadedLevel);                // not a briefing
        // The flag marks the Wednesday event as used, which changes what the events menu shows
        // next.
        Assert.True(ActivityManager.WensdayOver);

        GameObject events = UIMenuManager.GetInstance().GetMenu("events").gameObject;
        events.SetActive(true);                                      // back at the start screen, the same day
        Engine.Frame();
        // From 12:00:30 on Wednesday to Saturday 0:00 is 2.5 days less 30 s, that is 59 h 59 min
        // 30 s, shown as 59 hours 59 minutes.
        Assert.StartsWith("59小时59分钟", Text("when"));              // to Saturday 0:00 by the server's clock
        Assert.EndsWith("周六活动开启", Text("when"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheDailyEventStartsATimebombRunOncePerServerDay()
    {
        ActivityManager.serverTime = new DateTime(2024, 1, 1, 10, 0, 0);    // a Monday: no limited event
        Load("StartScreen", StartScreen());
        UIMenuManager.GetInstance().TransitionToMenu("activity", Forward, UIMenuManager.StackOptions.Push);
        Engine.Frame();
        Assert.Equal("每日活动", Text("kind"));
        Tap("daily");
        int level = Application.loadedLevel;
        Assert.InRange(level, 51, 53);
        Assert.Equal(GameModes.Timebomb, GameModeManager.GetGameMode());
        Assert.Equal(ActivityType.Daily, ActivityManager.GetActivityType());

        // A second tap on the same server day launches nothing: the level index and the current
        // activity menu both stay.
        UIMenuManager.GetInstance().TransitionToMenu("activity", Forward, UIMenuManager.StackOptions.Push);
        Tap("daily");
        Assert.Equal(level, Application.loadedLevel);
        Assert.Equal("activity", CurrentMenu());
        Assert.Empty(Engine.Errors);
    }
}
