/*
 * Tests drive the start screen's menus through taps and raw touches on a booted engine. Each test
 * checks the current menu, each menu's active flag, the screen dump or the engine's quit state and
 * log. The constructor points the engine at the host's scene files, which StartScreen boots. The
 * last test spawns its own menu objects from JSON instead. Some checks come right after a tap and
 * others only after an extra frame, so the placement of each Engine.Frame call matters.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests : TestWorld
{
    /// <summary>
    /// Engine.Boot reads its scenes from this folder, so it must be set before any test calls
    /// StartScreen.
    /// </summary>
    public MenuTests() { Settings.ScenesFolder = Repo("host", "scenes"); }

    /// <summary>
    /// Booting and then running 60 frames brings the start screen up before any tap, and every test
    /// that taps starts from it.
    /// </summary>
    static void StartScreen()
    {
        Engine.Boot();
        Engine.Frames(60);
    }

    [Fact]
    public void TapsOpenTheQuitQuestionGoBackDownTheStackAndQuit()
    {
        StartScreen();
        Tap(new Vector2(640, 216));                                  // QUIT
        // The quit question only becomes the current menu after this frame. By then the start
        // screen is inactive, not just covered.
        Engine.Frame();
        Assert.Equal("QuitMessage", CurrentMenu());
        Assert.False(UIMenuManager.GetInstance().GetMenu("StartScreen").gameObject.activeSelf);
        Assert.Contains("QuitMessage/NoButton \"NO\"", ScreenDump.Text());
        // No frame runs after this tap: tapping NO pops straight back to the start screen and
        // makes it active again.
        Tap(new Vector2(784, 360));                                  // NO
        Assert.Equal("StartScreen", CurrentMenu());
        Assert.True(UIMenuManager.GetInstance().GetMenu("StartScreen").gameObject.activeSelf);
        // The quit question is reopened with the same tap, and YES is tapped without a frame in
        // between.
        Tap(new Vector2(640, 216));
        Tap(new Vector2(496, 360));                                  // YES
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void ATouchThatSlidesOffTheButtonBeforeLiftingIsNoTap()
    {
        StartScreen();
        // The touch goes down on the QUIT spot and moves far below it on the next frame before it
        // lifts. Two frames then give any release time to be handled.
        Input.TouchDown(0, new Vector2(640, 216));
        Engine.Frame();
        Input.TouchMove(0, new Vector2(640, 600));
        Engine.Frame();
        Input.TouchUp(0);
        Engine.Frames(2);
        // The start screen is still current, so a release away from the button it went down on
        // opened nothing.
        Assert.Equal("StartScreen", CurrentMenu());
    }

    [Fact]
    public void OnPlatformsTwoAndThreeTheQuitQuestionIsTheNativeExitDialog()
    {
        // The platform id is a process-wide variable, so the finally block clears it to keep it
        // from leaking into other tests.
        Environment.SetEnvironmentVariable("ANDROID_PLATFORM_ID", "2");
        try
        {
            StartScreen();
            Tap(new Vector2(640, 216));
            // HasQuit turns true without a YES tap, and the UnityQuitStart log line shows the quit
            // went through the native path.
            Engine.Frame();                                          // the activity answers on the next frame
            Assert.True(Engine.HasQuit);
            Assert.Contains("UnityQuitStart", Engine.Log);
        }
        finally { Environment.SetEnvironmentVariable("ANDROID_PLATFORM_ID", null); }
    }

    [Fact]
    public void SceneSpecificSetupOpensItsMenuAndShowMenuPushesAnother()
    {
        // The manager hides all menus on start. Levels carries a ShowMenu that pushes Store with
        // both transitions instant, and SceneSpecificSetup names Levels as the menu to open.
        Spawn("""
            { "objects": [
                { "name": "UI", "components": [ { "type": "UIMenuManager", "id": "menus", "fields": { "hideAllOnStart": true, "menus": [ { "ref": "a" }, { "ref": "b" } ] } } ] },
                { "id": "a", "name": "Levels", "components": [ { "type": "UIMenu" },
                    { "type": "ShowMenu", "fields": { "options": { "menuName": "Store", "stackOption": "Push", "transitionOption": "BothInstant" } } } ] },
                { "id": "b", "name": "Store", "components": [ { "type": "UIMenu" } ] },
                { "name": "Setup", "components": [ { "type": "SceneSpecificSetup", "fields": { "defaultMenuName": "Levels" } } ] } ] }
            """);
        Engine.Frame();
        GameObject levels = GameObject.Find("Levels");
        Assert.Equal("Levels", CurrentMenu());
        // GameObject.Find skips inactive objects, so a null here means Store is still hidden while
        // Levels is open.
        Assert.Null(GameObject.Find("Store"));
        // Show pushes Store and deactivates Levels, which stays on the stack. PopMenu then makes
        // Levels current and active again.
        levels.GetComponent<ShowMenu>().Show();
        Assert.Equal("Store", CurrentMenu());
        Assert.False(levels.activeSelf);
        UIMenuManager.GetInstance().PopMenu();
        Assert.Equal("Levels", CurrentMenu());
        Assert.True(levels.activeSelf);
    }
}
