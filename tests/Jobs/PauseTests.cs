/*
 * Checks pausing from the HUD. The constructor spawns the shared UI together with a HUD and a
 * Pause menu built from JSON. Invoker components on the Pause menu call MenuHelper's PauseGame and
 * UnpauseGame as that menu activates and deactivates. Tests tap screen points with Tap, send
 * application pause events through Engine, or call MenuHelper directly. They then check
 * Time.timeScale, AudioListener.pause, PauseGameControl.Paused and the current menu.
 */
using UnityEngine;
using Xunit;

public class PauseTests : TestWorld
{
    // A HUD whose pause button (screen 1072, 648) pushes the Pause menu; the Pause menu pauses the game while it is up and
    // its resume button (screen 640, 360) pops it; FocusLostPause opens it when the app goes to the background on the HUD.
    const string Hud = """
          { "id": "menus", "name": "Menus", "components": [ { "type": "UIMenuManager", "fields": { "hideAllOnStart": true, "menus": [ { "ref": "hud" }, { "ref": "pause" } ] } },
              { "type": "SceneSpecificSetup", "fields": { "defaultMenuName": "HUD" } },
              { "type": "FocusLostPause", "fields": { "pauseMenu": { "ref": "pauseMenu" }, "actionMenus": [ { "ref": "hudMenu" } ] } } ] },
          { "id": "hud", "name": "HUD", "components": [ { "type": "UIMenu", "id": "hudMenu" } ] },
          { "name": "PauseButton", "parent": "hud", "layer": "UILayer", "position": [6, 4, 0], "components": [ { "type": "BoxCollider" }, { "type": "UIElement" },
              { "type": "UIButton", "fields": { "onTappedEvent": { "listeners": [ { "listener": { "ref": "hud" }, "subListener": { "ref": "hudMenu" }, "methodNameSimple": "TransitionToMenu",
                  "internal_parameters": [ { "paramType": "String", "stringParam": "Pause" }, { "paramType": "Enum", "enumTypeName": "UIMenuManager+TransitionType", "intParam": 0 },
                                           { "paramType": "Enum", "enumTypeName": "UIMenuManager+StackOptions", "intParam": 0 } ] } ] } } } ] },
          { "id": "pause", "name": "Pause", "components": [ { "type": "UIMenu", "id": "pauseMenu", "fields": { "OnActivate": { "ref": "pauseOn" }, "OnDeactivate": { "ref": "pauseOff" } } },
              { "type": "InvokerComponent", "id": "pauseOn", "fields": { "invoker": { "listeners": [ { "listener": { "ref": "ui" }, "subListener": { "ref": "helper" }, "methodNameSimple": "PauseGame",
                  "internal_parameters": [ { "paramType": "Bool", "boolParam": true } ] } ] } } },
              { "type": "InvokerComponent", "id": "pauseOff", "fields": { "invoker": { "listeners": [ { "listener": { "ref": "ui" }, "subListener": { "ref": "helper" }, "methodNameSimple": "UnpauseGame" } ] } } } ] },
          { "name": "ResumeButton", "parent": "pause", "layer": "UILayer", "components": [ { "type": "BoxCollider" }, { "type": "UIElement" },
              { "type": "UIButton", "fields": { "onTappedEvent": { "listeners": [ { "listener": { "ref": "pause" }, "subListener": { "ref": "pauseMenu" }, "methodNameSimple": "PopMenu" } ] } } } ] }
        """;

    public PauseTests()
    {
        // The UI string from BootTests and the Hud string are joined into one objects array. One
        // frame then lets the menus start, so that HUD, the defaultMenuName, is current when each
        // test begins.
        Spawn("{ \"objects\": [" + BootTests.UI + "," + Hud + "] }");
        Engine.Frame();
    }

    [Fact]
    public void ThePauseButtonStopsTimeSoundAndGameInputUntilResumeIsTapped()
    {
        // Tapping the pause button pushes Pause. Its OnActivate invoker calls PauseGame(true),
        // which stops time and pauses the audio listener.
        Tap(new Vector2(1072, 648));
        Assert.Equal("Pause", CurrentMenu());
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        float time = Time.time;
        // While paused, a touch away from any button is marked processed, so game input never acts
        // on it. Time.time does not move with a timeScale of 0.
        Input.TouchDown(0, new Vector2(100, 100));                   // a touch on the game, not on a button
        Engine.Frame();
        Assert.Equal(time, Time.time);
        Assert.True(InputManager.inputData[0].processed);             // game input does not get it
        Input.TouchUp(0);
        Engine.Frames(2);
        // Popping Pause runs its OnDeactivate invoker, UnpauseGame, which restores a timeScale of
        // 1 and unpauses the audio.
        Tap(new Vector2(640, 360));                                  // resume
        Assert.Equal("HUD", CurrentMenu());
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void GoingToTheBackgroundOnTheHudOpensThePauseMenuOnce()
    {
        // HUD is the only menu in FocusLostPause's actionMenus, so going to the background while
        // HUD is current opens Pause.
        Engine.ApplicationPause(true);
        Assert.Equal("Pause", CurrentMenu());
        Assert.True(PauseGameControl.Paused);
        Engine.ApplicationPause(false);
        // Pause is not in actionMenus, so the second background event adds no second pause. One
        // resume tap is then enough to return to HUD and clear Paused.
        Engine.ApplicationPause(true);                               // not on an action menu now: nothing more
        Engine.Frame();
        Tap(new Vector2(640, 360));
        Assert.Equal("HUD", CurrentMenu());
        Assert.False(PauseGameControl.Paused);
    }

    [Fact]
    public void PausesNestAndTheLastResumeRestoresTheSlowMotionScale()
    {
        MenuHelper helper = GameObject.Find("UI").GetComponent<MenuHelper>();
        // Pauses are counted from a slow-motion scale of 0.5. Two PauseGame calls need two
        // UnpauseGame calls, and only the last one restores the scale, to 0.5 rather than 1.
        Time.timeScale = 0.5f;
        helper.PauseGame(false);
        helper.PauseGame(true);
        Assert.False(AudioListener.pause);                           // only the first pause decides the sound
        helper.UnpauseGame();
        Assert.Equal(0f, Time.timeScale);
        helper.UnpauseGame();
        Assert.Equal(0.5f, Time.timeScale);
    }
}
