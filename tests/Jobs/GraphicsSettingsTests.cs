/*
 * Checks that the options menu's quality, anti-aliasing, resolution and crosshair toggles apply
 * their setting, store it in PlayerPrefs and show it again after a restart. Options builds one
 * scene: MenuHelper and the control components on a single object, one two-state toggle per
 * setting whose invokers call MenuHelper with each state's argument, and a custom cursor with
 * pointer and crosshair renderers. Each test loads the scene, taps toggles, then calls Restart and
 * loads the same scene again. QualitySettings.names is set before every load.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 5: the options menu's graphics toggles (quality, anti-aliasing, resolution, crosshair) call
/// MenuHelper through their invokers; the settings are saved in PlayerPrefs and shown again on the next start.</summary>
public class GraphicsSettingsTests : MenusWorld
{
    /// <summary>
    /// The platform string goes into BuildParameters.platformSetting; the last test passes
    /// "GooglePlay" to check a store build.
    /// </summary>
    static string Options(string platform = "AndroidJalneTix")
    {
        const string helper = "MenuHelper";
        return SceneJson(
            Obj("build", null, Comp("BuildParameters", "\"platformSetting\": \"" + platform + "\"")),
            Obj("options", null, Comp(helper), Comp("QualitySettignsControl"), Comp("PlatformQualityControls"), Comp("AndroidResolutionControl"),
                Comp("SetQualityToggleState", "\"qualityToggles\": " + Refs("quality")),
                Comp("SetAAToggleState", "\"AAToggles\": " + Refs("aa")),
                Comp("SetResolutionTogglesState", "\"resolutionToggles\": " + Refs("res")),
                Comp("SetCrosshairToggleState", "\"crosshairToggles\": " + Refs("cursor"))),
            Toggle("quality", "options", Call("options", helper, "SetGraphicsQuality", Int(0)), Call("options", helper, "SetGraphicsQuality", Int(1))),
            Toggle("aa", "options", Call("options", helper, "SetGraphicsAALevel", Int(0)), Call("options", helper, "SetGraphicsAALevel", Int(4))),
            Toggle("res", "options", Call("options", helper, "AndroidSetHighRes"), Call("options", helper, "AndroidSetLowRes")),
            Toggle("cursor", "options", Call("options", helper, "TurnOnCursor", Bool(true)), Call("options", helper, "TurnOffCursor", Bool(true))),
            Obj("cursorRoot", null, Comp("PCCustomCursor", "\"pointer\": " + Ref("pointer") + ", \"crosshair\": " + Ref("crosshair")
                + ", \"shootAnimation\": { \"asset\": \"AnimationClip\", \"name\": \"shoot\", \"length\": 0.2 }")),
            Obj("pointer", "cursorRoot", Comp("MeshRenderer")),
            Obj("crosshair", "cursorRoot", Comp("MeshRenderer")));
    }

    /// <summary>
    /// The state index a toggle shows, as restored by its Set...ToggleState component from the
    /// saved setting.
    /// </summary>
    static int Shown(string toggle) { return GameObject.Find(toggle).GetComponent<UIToggle>().CurrentToggleStateIndex; }

    static bool Visible(string name) { return GameObject.Find(name).GetComponent<Renderer>().enabled; }

    /// <summary>
    /// Two quality names, so the quality levels are 0 and 1.
    /// </summary>
    public GraphicsSettingsTests() { QualitySettings.names = new[] { "Low", "High" }; }

    [Fact]
    public void QualityAndAntiAliasingTogglesAreSavedAndShownAgainAfterARestart()
    {
        Load("StartScreen", Options());
        // On a first start quality shows state 1 and AA shows state 0; one tap each gives quality
        // level 0 and 4 AA samples.
        Assert.Equal(1, Shown("quality"));
        Assert.Equal(0, Shown("aa"));
        Tap("quality");
        Tap("aa");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(4, QualitySettings.antiAliasing);

        Restart();
        QualitySettings.names = new[] { "Low", "High" };
        Load("StartScreen", Options());
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(4, QualitySettings.antiAliasing);            // QualitySettignsControl applies the saved level at start
        Assert.Equal(0, Shown("quality"));
        Assert.Equal(1, Shown("aa"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LowResolutionIsThreeFifthsOfTheNativeScreenAndHoldsOverARestart()
    {
        Load("StartScreen", Options());
        Assert.Equal(0, Shown("res"));
        Tap("res");
        // Low resolution is three fifths of the 1280×720 native size restored later: 1280 × 0.6 =
        // 768 and 720 × 0.6 = 432, with HALF_RES = 1 recording the choice.
        Assert.Equal((768, 432), (Screen.width, Screen.height));
        Assert.Equal(1, PlayerPrefs.GetInt("HALF_RES"));

        Restart();
        Load("StartScreen", Options());
        Assert.Equal((768, 432), (Screen.width, Screen.height));   // set again from the saved native size
        Assert.Equal(1, Shown("res"));
        Tap("res");
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        Assert.Equal(0, PlayerPrefs.GetInt("HALF_RES"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TurningTheCrosshairOffShowsTheSystemCursorInsteadAndHoldsOverARestart()
    {
        Load("StartScreen", Options());
        Assert.Equal(0, Shown("cursor"));
        // Before any level the pointer renderer shows and the system cursor is hidden; switching
        // to the crosshair state swaps the pointer for the crosshair.
        Assert.True(Visible("pointer"));
        Assert.False(Screen.showCursor);
        GameObject.Find("options").GetComponent<MenuHelper>().SetCursorState(PCCustomCursor.CursorState.Crosshair);   // as a level's HUD does
        Assert.True(Visible("crosshair"));
        Assert.False(Visible("pointer"));

        // With the crosshair off, its renderer hides and the system cursor shows; after the
        // restart the saved state keeps the pointer hidden as well.
        Tap("cursor");
        Assert.False(Visible("crosshair"));
        Assert.True(Screen.showCursor);

        Restart();
        Load("StartScreen", Options());
        Assert.Equal(1, Shown("cursor"));
        Assert.False(Visible("pointer"));
        Assert.True(Screen.showCursor);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StoreBuildsKeepTheirQualityAndOnlyAndroidChangesResolution()
    {
        // With an iPhone runtime and a GooglePlay build, the taps leave quality at 1, AA at 0 and
        // the native size, and neither ANTI_ALIASING nor HALF_RES is written.
        Settings.Platform = RuntimePlatform.IPhonePlayer;
        Load("StartScreen", Options("GooglePlay"));
        Tap("quality");
        Tap("aa");
        Tap("res");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(0, QualitySettings.antiAliasing);
        Assert.False(PlayerPrefs.HasKey("ANTI_ALIASING"));
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        Assert.False(PlayerPrefs.HasKey("HALF_RES"));
    }
}
