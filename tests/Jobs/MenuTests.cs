using System;
using UnityEngine;
using Xunit;

public class MenuTests : TestWorld
{
    readonly string scenes = Settings.ScenesFolder;

    public MenuTests()
    {
        BootTests.ForgetStatics();
        Settings.ScenesFolder = BootTests.Repo("host", "scenes");
    }

    public override void Dispose()
    {
        Settings.ScenesFolder = scenes;
        base.Dispose();
        BootTests.ForgetStatics();
    }

    static string Current { get { return UIMenuManager.GetInstance().GetCurrentMenu().name; } }

    static void StartScreen()
    {
        Engine.Boot();
        Engine.Frames(60);
    }

    [Fact]
    public void TapsOpenTheQuitQuestionGoBackDownTheStackAndQuit()
    {
        StartScreen();
        BootTests.Tap(640, 216);                                     // QUIT
        Engine.Frame();
        Assert.Equal("QuitMessage", Current);
        Assert.False(UIMenuManager.GetInstance().GetMenu("StartScreen").gameObject.activeSelf);
        Assert.Contains("QuitMessage/NoButton \"NO\"", ScreenDump.Text());
        BootTests.Tap(784, 360);                                     // NO
        Assert.Equal("StartScreen", Current);
        Assert.True(UIMenuManager.GetInstance().GetMenu("StartScreen").gameObject.activeSelf);
        BootTests.Tap(640, 216);
        BootTests.Tap(496, 360);                                     // YES
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void ATouchThatSlidesOffTheButtonBeforeLiftingIsNoTap()
    {
        StartScreen();
        Input.TouchDown(0, new Vector2(640, 216));
        Engine.Frame();
        Input.TouchMove(0, new Vector2(640, 600));
        Engine.Frame();
        Input.TouchUp(0);
        Engine.Frames(2);
        Assert.Equal("StartScreen", Current);
    }

    [Fact]
    public void OnPlatformsTwoAndThreeTheQuitQuestionIsTheNativeExitDialog()
    {
        Environment.SetEnvironmentVariable("ANDROID_PLATFORM_ID", "2");
        try
        {
            StartScreen();
            BootTests.Tap(640, 216);
            Engine.Frame();                                          // the activity answers on the next frame
            Assert.True(Engine.HasQuit);
            Assert.Contains("UnityQuitStart", Engine.Log);
        }
        finally { Environment.SetEnvironmentVariable("ANDROID_PLATFORM_ID", null); }
    }

    [Fact]
    public void SceneSpecificSetupOpensItsMenuAndShowMenuPushesAnother()
    {
        BootTests.Load("""
            { "objects": [
                { "name": "UI", "components": [ { "type": "UIMenuManager", "id": "menus", "fields": { "hideAllOnStart": true, "menus": [ { "ref": "a" }, { "ref": "b" } ] } } ] },
                { "id": "a", "name": "Levels", "components": [ { "type": "UIMenu" },
                    { "type": "ShowMenu", "fields": { "options": { "menuName": "Store", "stackOption": "Push", "transitionOption": "BothInstant" } } } ] },
                { "id": "b", "name": "Store", "components": [ { "type": "UIMenu" } ] },
                { "name": "Setup", "components": [ { "type": "SceneSpecificSetup", "fields": { "defaultMenuName": "Levels" } } ] } ] }
            """);
        Engine.Frame();
        GameObject levels = GameObject.Find("Levels");
        Assert.Equal("Levels", Current);
        Assert.Null(GameObject.Find("Store"));
        levels.GetComponent<ShowMenu>().Show();
        Assert.Equal("Store", Current);
        Assert.False(levels.activeSelf);
        UIMenuManager.GetInstance().PopMenu();
        Assert.Equal("Levels", Current);
        Assert.True(levels.activeSelf);
    }
}
