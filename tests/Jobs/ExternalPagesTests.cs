/*
 * Tests the start screen's page buttons against the build platform and two environment variables
 * that stand for what the Android activity reports: an operator index and a version. Taps record
 * opened pages in Application.OpenedUrls or lines in Engine.Log. The variables are process-wide,
 * so the class saves them when built and restores them in Dispose.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Job 8: the start screen's page buttons open their pages through LaunchWebPages (Application.OpenURL),
/// the about screen shows the version the Java activity reports, and more-games goes to the activity through
/// nativeJNI; the operator index the activity reports decides whether about and more-games are shown.</summary>
public class ExternalPagesTests : MenusWorld
{
    /// <summary>
    /// about starts inactive, and StartScreen holds references to it and to the moreGames button,
    /// which lets the operator index show or hide both.
    /// </summary>
    static string StartScreen(string platform)
    {
        return SceneJson(
            Obj("build", null, Comp("BuildParameters", "\"platformSetting\": \"" + platform + "\"")),
            Obj("nativeJNI", null, Comp("nativeJNI")),
            Obj("start", null, Comp("LaunchWebPages"), Comp("StartScreen", "\"aboutButton\": " + Ref("about") + ", \"moreGameBtn\": " + Ref("moreGames"))),
            Button("facebook", "start", Call("start", "LaunchWebPages", "LaunchFacebookPage")),
            Button("rate", "start", Call("start", "LaunchWebPages", "LaunchAppStorePage")),
            Button("studioGames", "start", Call("start", "LaunchWebPages", "LaunchPriraRiaGames")),
            Button("moreGames", "start", Call("start", "StartScreen", "moreGame")),
            Inactive(Obj("about", "start", Comp("AboutHelper", "\"aboutTips\": " + Ref("aboutText")))),
            Obj("aboutText", "about", Comp("TextMesh")));
    }

    /// <summary>
    /// Read when the test object is built, before any test changes them. Dispose writes them back,
    /// and a null capture deletes the variable again, so one test's values don't carry into later
    /// tests.
    /// </summary>
    readonly string operation = Environment.GetEnvironmentVariable("ANDROID_OPERATION"), version = Environment.GetEnvironmentVariable("ANDROID_VERSION");

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("ANDROID_OPERATION", operation);
        Environment.SetEnvironmentVariable("ANDROID_VERSION", version);
        base.Dispose();
    }

    [Fact]
    public void PageButtonsOpenTheirPagesAboutShowsTheVersionAndMoreGamesGoesToTheActivity()
    {
        Environment.SetEnvironmentVariable("ANDROID_OPERATION", "2");
        Environment.SetEnvironmentVariable("ANDROID_VERSION", "2.3.1");
        // Operator 2 shows about and more-games, so the version text and the moreGames button
        // exist to check.
        Load("StartScreen", StartScreen("AndroidJalneTix"));
        Assert.Contains("版本号：v2.3.1\n", GameObject.Find("aboutText").GetComponent<TextMesh>().text);
        Tap("facebook");
        Assert.Equal(new[] { "http://www.facebook.com/pages/Example-Game/000000000000000" }, Application.OpenedUrls);
        Tap("moreGames");
        Assert.Contains("Android: more games page", Engine.Log);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StoreAndStudioPagesOpenOnlyOnTheStoreBuildsThatHaveThem()
    {
        Load("StartScreen", StartScreen("GooglePlay"));
        Tap("rate");
        Tap("studioGames");
        Assert.Equal(new[] { "https://market.android.com/details?id=com.example.game", "http://www.studio.example/appservices/moregamesandroid.html" },
            Application.OpenedUrls);

        // Restart clears the scene and the recorded pages; on the AndroidJalneTix build the same
        // two buttons open nothing.
        Restart();
        Load("StartScreen", StartScreen("AndroidJalneTix"));
        Tap("rate");
        Tap("studioGames");
        Assert.Empty(Application.OpenedUrls);
    }

    [Fact]
    public void TheOperatorShowsOrHidesAboutAndMoreGames()
    {
        foreach ((string op, bool shown) in new[] { ("2", true), ("0", false), ("1", false) })
        {
            Restart();
            Environment.SetEnvironmentVariable("ANDROID_OPERATION", op);
            Load("StartScreen", StartScreen("AndroidJalneTix"));
            // about starts inactive, so finding it for operator 2 means StartScreen turned it on.
            // Find returns null for inactive and for destroyed objects alike, so either counts as
            // hidden.
            Assert.Equal(shown, GameObject.Find("about") != null);
            Assert.Equal(shown, GameObject.Find("moreGames") != null);
        }
    }
}
