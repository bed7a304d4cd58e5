using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BootTests : TestWorld
{
    public BootTests() { Settings.ScenesFolder = Repo("host", "scenes"); }

    /// <summary>Scene objects for menu tests: the Android bridge, input, the UI raycaster and its camera (1280x720 screen,
    /// 72 pixels a unit, the world origin at the screen's centre), a MenuHelper ("helper") and PauseGameControl.</summary>
    internal const string UI = """
        { "name": "nativeJNI", "components": [ { "type": "nativeJNI" } ] },
        { "id": "ui", "name": "UI", "components": [ { "type": "InputManager", "fields": { "inputType": "TouchInput" } },
            { "type": "UIElementManager", "fields": { "inputCameras": [ { "camera": { "ref": "uiCamera" }, "layers": ["UILayer"] } ] } },
            { "type": "MenuHelper", "id": "helper" }, { "type": "PauseGameControl" } ] },
        { "name": "UICamera", "parent": "ui", "position": [0, 0, -10], "components": [ { "type": "Camera", "id": "uiCamera", "fields": { "orthographic": true } } ] }
        """;

    [Fact]
    public void TheSplashLoadsTheSpawnAndStartScenesAndHandsOverToTheStartScreenWithTheSavedProgress()
    {
        List<string> shown = new List<string>();
        UIMenuManager.onUIMenuChanged += (to, from) => { if (to != null) shown.Add(to.name); };
        Engine.Boot();
        Engine.Frames(60);
        Assert.Equal(new[] { "StartScreenBlank", "StartScreen" }, shown);
        UIMenu current = UIMenuManager.GetInstance().GetCurrentMenu();
        Assert.Equal("StartScreen", current.name);
        Assert.True(current.gameObject.activeInHierarchy);
        Assert.False(UIMenuManager.GetInstance().GetMenu("StartScreenBlank").gameObject.activeSelf);
        Assert.Null(GameObject.Find("SplashScreens"));                   // the splash removed itself
        Assert.True(GameObject.Find("Start").activeSelf);               // the start anchor is back on
        Assert.Contains("StartScreen/QuitButton \"QUIT\"", ScreenDump.Text());
        // The persistent managers are live: the store, the levels of the build scenes, the modes, the achievements, the music.
        Assert.Equal(7, Store.GetStoreItems().Length);
        PersistantLevelDataManager levels = PersistantLevelDataManager.GetInstance();
        Assert.Equal("Level01_IntroduceShooting", levels.GetLevelData(4).levelID);
        Assert.Equal(new[] { 51, 52, 53 }, levels.GetTimebombLevels());
        Assert.Equal("Timebomb", GameModeManager.GetModeName(GameModes.Timebomb));
        Assert.Single(InGameAchievementManager.GetActiveMiniGoals());
        Assert.NotNull(AudioVolumeControl.GetInstance().GetComponentInChildren<MusicController>());
        // Progress as a level's end saves it (ScoreTally), then the game is quit and started again: the boot loads it back.
        Wallet.AddCoins(100);
        Wallet.SpendCoins(30);
        Store.GetStoreItem("air_strike_1").SetQuantity(2);
        levels.SetHighscore(4, 600, GameModes.Story);
        Engine.Frame();                                                 // the achievement report is counted
        SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);
        Assert.Empty(Engine.Errors);
        Application.Quit();
        NewStart();
        Engine.Boot();
        Engine.Frames(60);
        Assert.Equal(70, Wallet.GetCoins());
        Assert.Equal(2, Store.GetItemQuantity("air_strike_1"));
        Assert.Equal(600, PersistantLevelDataManager.GetInstance().GetHighscore(4, GameModes.Story));
        Assert.Equal(3f, InGameAchievementManager.GetAchievement("big_spender").GetCompletionPercentage());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALaterScenesControllerReusesTheTaggedManagerAndFiresPostLoadWhichTheSpawnSceneDoesNot()
    {
        const string scene = """
            { "objects": [ { "name": "Init{0}", "components": [ { "type": "InitialisationController", "fields": { "spawnScene": {1}, "initialisationOrder": [ { "ref": "p" } ] } } ] },
                           { "name": "Parameters", "components": [ { "type": "InitialisationParameters", "id": "p", "fields": { "prefab": { "ref": "m" } } } ] } ],
              "prefabs": [ { "id": "m", "name": "SceneTransferData", "tag": "SceneTransferData", "components": [ { "type": "MissionControl" } ] } ] }
            """;
        int fired = 0, late = 0;
        InitialisationController.RegisterPostLoadMessageObject(() => fired++);
        Spawn(scene.Replace("{0}", "Spawn").Replace("{1}", "true"));
        Engine.Frame();
        Assert.Equal(0, fired);
        Spawn(scene.Replace("{0}", "Level").Replace("{1}", "false"));
        Engine.Frame();
        Assert.Equal(1, fired);
        GameObject manager = Assert.Single(GameObject.FindGameObjectsWithTag("SceneTransferData"));
        Assert.Equal("InitSpawn", manager.transform.parent.name);
        InitialisationController.RegisterPostLoadMessageObject(() => late++);   // after post-load: called at once
        Assert.Equal(1, late);
    }
}
