/*
 * Tests the platform services. The leaderboard and achievement launchers are checked through
 * Engine.Log and PlatformServices.Progress. Analytics events from menu transitions, enable
 * triggers, button clicks and mission reports are captured by putting a Recorder into
 * AnalyticsManager's private static back-end field, so each expected event appears as one flat
 * string. Umeng's session calls are checked through its own event list. Every test starts in the
 * main-menu analytics phase set by the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 33 and 35: the platform leaderboards and achievements, and analytics.</summary>
public class ServicesTests : MetaJobWorld
{
    /// <summary>Stands in the analytics back end's place, after AnalyticsManager has made its own, to see what reaches it.</summary>
    class Recorder : AnalyticsImplementation
    {
        /// <summary>
        /// One entry per back-end call, in call order; the tests compare the whole list.
        /// </summary>
        public readonly List<string> events = new List<string>();
        public void OnStartSession(string applicationID) { events.Add("start"); }
        public void OnIdle() { events.Add("idle"); }
        public void OnResume() { events.Add("resume"); }
        public void OnEndSession() { events.Add("end"); }
        public void OnPageView(string eventValue, string eventDetail, string section) { events.Add("page " + eventDetail + " " + section); }
        public void OnEvent(string eventName, string eventValue, string eventDetail, string parameter) { events.Add(eventName + " " + eventDetail + " " + parameter); }
        public void OnEventSection(string eventName, string eventValue, string eventDetail, string section) { events.Add(eventName + " " + eventDetail + " " + section); }
        public void OnEvent(string eventName, string eventValue, string eventDetail, Dictionary<string, string> parameters)
        {
            // Parameters with empty values are dropped, and the rest are joined as key=value pairs
            // separated by commas, so only the fields a trigger filled in show up.
            events.Add(eventName + " " + eventDetail + " " + string.Join(",", parameters.Where(p => p.Value != "").Select(p => p.Key + "=" + p.Value)));
        }
        /// <summary>
        /// Store item events are recorded in the same form as plain parameter events.
        /// </summary>
        public void OnStoreItemEvent(string eventName, string eventValue, string eventDetail, Dictionary<string, string> parameters) { OnEvent(eventName, eventValue, eventDetail, parameters); }
    }

    /// <summary>
    /// The game phase is static and outlives a test, so it is reset here; the enable-trigger test
    /// expects "Main Menu Screens" because of it.
    /// </summary>
    public ServicesTests() { AnalyticsGamePhase.SetNewPhaseStatic(AnalyticsGamePhase.GamePhase.Main_Menu_Screens); }

    // The persistent objects: level data (eight levels of a sixteen-level chapter) and the leaderboard manager.
    LeaderboardManager StartWithLeaderboards()
    {
        // Sets the Story mode suffix below; it ends up in the board name, as in chapter_000_story.
        PersistantLevelDataManager levels = MissingClassesTests.MakeLevelData(8, 16, 1);
        levels.GetComponent<GameModeManager>().modeSettings[(int)GameModes.Story].modeLeaderboardSuffix = "_story";
        GameObject services = new GameObject("Services");
        // The object stays inactive while its components are added, so LeaderboardManager already
        // has its levelData when activation runs its Awake.
        services.SetActive(false);
        services.AddComponent<BuildParameters>();
        services.AddComponent<LeaderboardManager>().levelData = levels;
        services.AddComponent<AudioControllerSingleton>();
        services.SetActive(true);
        return services.GetComponent<LeaderboardManager>();
    }

    [Fact]
    public void TheLeaderboardButtonShowsTheCurrentChaptersBoard()
    {
        StartWithLeaderboards();
        LoadLevel(7, """{ "objects": [ { "name": "PauseMenu", "components": [ { "type": "LeaderboardLauncher" } ] } ] }""");
        Find<LeaderboardLauncher>("PauseMenu").LaunchLeaderboardsForCurrentLevel();
        Assert.Contains("PlatformServices: view leaderboard chapter_000_story", Engine.Log);
    }

    [Fact]
    public void InArcadeTheLeaderboardButtonShowsTheModesBoard()
    {
        StartWithLeaderboards();
        GameModeManager.SetGameMode(GameModes.Arcade);
        // In Arcade the launcher uses the mode's own leaderboard ID rather than a chapter board.
        GameObject.Find("SceneTransferData").GetComponent<GameModeManager>().modeSettings[(int)GameModes.Arcade].modeLeaderboardID = "arcade_board";
        LoadLevel(7, """{ "objects": [ { "name": "PauseMenu", "components": [ { "type": "LeaderboardLauncher" } ] } ] }""");
        Find<LeaderboardLauncher>("PauseMenu").LaunchLeaderboardsForCurrentLevel();
        Assert.Contains("PlatformServices: view leaderboard arcade_board", Engine.Log);
    }

    [Fact]
    public void TheAchievementButtonsShowAndResetThePlatformsAchievements()
    {
        StartWithLeaderboards();
        LeaderboardLauncher launcher = Make<LeaderboardLauncher>();
        Engine.Frame();
        // Reported progress is stored per achievement ID, here 50 for sharpshooter.
        LeaderboardManager.ReportAchievement("sharpshooter", 50f, false);
        launcher.LaunchAchievements();
        Assert.Contains("PlatformServices: view achievements", Engine.Log);
        Assert.Equal(50f, PlatformServices.Progress["sharpshooter"]);

        // Resetting clears every stored achievement's progress.
        launcher.ResetAchievements();
        Assert.Empty(PlatformServices.Progress);
    }

    /// <summary>Starts AnalyticsManager (scene object "Analytics") and puts a recorder where its back end, the game's AnalyticsStub, was.</summary>
    static Recorder RecordAnalytics()
    {
        // The back end is reached by reflection because it is a private static field of
        // AnalyticsManager.
        System.Reflection.FieldInfo backEnd = typeof(AnalyticsManager).GetField("analytics", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        // This assertion only holds after AnalyticsManager has installed its own back end, so the
        // recorder must be put in after that happens, or it would be replaced.
        Assert.IsType<AnalyticsStub>(backEnd.GetValue(null));
        Recorder recorder = new Recorder();
        backEnd.SetValue(null, recorder);
        return recorder;
    }

    [Fact]
    public void AMenusAnalyticsEventReachesTheBackEndWithTheGamePhase()
    {
        Spawn("""
            { "objects": [ { "name": "Analytics", "components": [ { "type": "AnalyticsManager" }, { "type": "MenuHelper" } ] },
                           { "id": "menus", "name": "Menus", "components": [ { "type": "UIMenuManager", "fields": { "menus": [ { "ref": "hud" }, { "ref": "pause" } ], "defaultMenu": { "ref": "hud" } } } ] },
                           { "id": "hud", "name": "Hud", "components": [ { "type": "UIMenu" } ] },
                           { "id": "pause", "name": "Pause", "active": false, "components": [ { "type": "Animation" }, { "type": "UIMenu", "fields": { "transitions": [ { "transitionType": "Forward" } ] } },
                               { "type": "AnalyticsEventTrigger", "fields": { "eventTriggerWhen": "OnMenuTransitionOn", "eventName": "Menu_View", "eventDetail": "Pause", "customParameter1": "pause_1" } } ] } ] }
            """);
        // One frame passes so the menus and the analytics objects are running before the recorder
        // is put in.
        Engine.Frame();
        Recorder recorder = RecordAnalytics();
        // The phase set here is recorded as bgo_custom4, and customParameter1 is recorded as
        // bgo_custom3.
        Find<MenuHelper>("Analytics").SetAnalyticsGamePhase(AnalyticsGamePhase.GamePhase.Pause_Screens);
        // Moving forward to Pause makes the trigger's OnMenuTransitionOn fire, which is the single
        // event expected.
        UIMenuManager.GetInstance().TransitionToMenu("Pause", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
        Assert.Equal(new[] { "Menu_View Pause bgo_custom3=pause_1,bgo_custom4=Pause Screens" }, recorder.events);
    }

    [Fact]
    public void AnEnableTriggerReportsWhenItsObjectIsShown()
    {
        Spawn("""
            { "objects": [ { "name": "Analytics", "components": [ { "type": "AnalyticsManager" } ] },
                           { "id": "popups", "name": "Popups" },
                           { "name": "Offer", "parent": "popups", "active": false, "components": [ { "type": "AnalyticsEventTrigger", "fields": { "eventTriggerWhen": "OnEnable", "eventName": "Popup", "eventDetail": "Offer" } } ] } ] }
            """);
        Recorder recorder = RecordAnalytics();
        // Activating the hidden Offer object fires its OnEnable trigger, which reports the phase
        // the constructor set.
        GameObject.Find("Popups").transform.FindChild("Offer").gameObject.SetActive(true);
        Assert.Equal(new[] { "Popup Offer bgo_custom4=Main Menu Screens" }, recorder.events);
    }

    [Fact]
    public void AButtonClickIsReportedInTheCurrentPhase()
    {
        Spawn("""
            { "objects": [ { "name": "Analytics", "components": [ { "type": "AnalyticsManager" } ] },
                           { "name": "Retry", "components": [ { "type": "AnalyticsButtonEventTrigger", "fields": { "eventDetail": "Retry Button" } } ] } ] }
            """);
        Recorder recorder = RecordAnalytics();
        AnalyticsGamePhase.SetNewPhaseStatic(AnalyticsGamePhase.GamePhase.End_Mission_Screens);
        // A click is reported only after both input down and input up, and it yields one Click
        // event tagged with the current phase.
        GameObject.Find("Retry").SendMessage("OnInputDown", new UIElementInputData());     // as UIElement.InputDown/InputUp send them
        GameObject.Find("Retry").SendMessage("OnInputUp", new UIElementInputData());
        Assert.Equal(new[] { "Click Retry Button End Mission Screens" }, recorder.events);
    }

    [Fact]
    public void MissionEventsNameTheModeChapterLevelAndOutcome()
    {
        // The chapter name given here appears in the start event as Tropics.
        PersistantLevelDataManager levels = MissingClassesTests.MakeLevelData(8, 16, 1);
        levels.chapterNames = new[] { "Tropics" };
        Spawn("""
            { "objects": [ { "name": "Analytics", "components": [ { "type": "AnalyticsManager" } ] },
                           { "id": "store", "name": "Store", "components": [ { "type": "Store" } ] },
                           { "name": "Rifle", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "rifle", "displayTitle": "Rifle", "category": "Weapons" } },
                                                                                { "type": "Equipment", "fields": { "equipementType": "Weapon", "equippedByDefault": true } } ] },
                           { "name": "Vest", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "vest", "displayTitle": "Vest", "category": "Clothes" } },
                                                                               { "type": "Equipment", "fields": { "equipementType": "Kevlar", "equippedByDefault": true } } ] } ] }
            """);
        Engine.Frame();
        Recorder recorder = RecordAnalytics();
        // Each report adds the equipped-by-default items as bgo_custom5 (weapon) and bgo_custom7
        // (vest).
        AnalyticsHelper.ReportMissionEvent(7, AnalyticsHelper.Condition.Start);
        AnalyticsHelper.ReportMissionEvent(2, AnalyticsHelper.Condition.Failed);
        levels.GetComponent<GameModeManager>().modeSettings[(int)GameModes.Arcade].displayName = "Arcade";
        GameModeManager.SetGameMode(GameModes.Arcade);
        // After the switch the report is tagged with the Arcade display name set just above.
        AnalyticsHelper.ReportMissionEvent(7, AnalyticsHelper.Condition.Accomplished);
        Assert.Equal(new[] { "Game_Start Story Tropics Level 7 Start bgo_custom5=Rifle,bgo_custom7=Vest",
                             "Game_Complete Story Main_Menu_Screens Failed bgo_custom5=Rifle,bgo_custom7=Vest",
                             "Game_Complete Arcade Level 1 Accomplished bgo_custom5=Rifle,bgo_custom7=Vest" }, recorder.events);
    }

    [Fact]
    public void UmengHearsTheSessionResumePauseAndQuit()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("key", "channel");     // as SplashScreenControl does at launch
        Make<UmengManager>();
        // Pausing records "pause", unpausing records a resume with the key and channel again, and
        // quitting records "kill process", which gives the expected order.
        Engine.ApplicationPause(true);
        Engine.ApplicationPause(false);
        Application.Quit();
        Assert.Equal(new[] { "start key channel", "resume key channel", "pause", "resume key channel", "kill process" }, Umeng.Analytics.Events);
    }
}
