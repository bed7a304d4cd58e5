/*
 * Plays the end of level 4 with the hero pushed at 4 m/s toward the chopper's door. Reaching the
 * door ends the level, and the take-off leads to the score tally. The tally saves the highscore,
 * medals, the next level's unlock and coins. The Continue, Retry and base-camp invokers then load
 * levels 5, 4 and 2. RetainedDataProbe sits on the level data object and records which retain
 * message each transition sends, so tests can check what is kept for the next scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Records what the persistent data object is told to keep for the next scene.</summary>
public class RetainedDataProbe : MonoBehaviour
{
    /// <summary>
    /// Messages are kept in arrival order; tests compare the whole list or its last entry.
    /// </summary>
    public readonly System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();
    void OnRetainData() { messages.Add("OnRetainData"); }
    void OnDoNotRetainData() { messages.Add("OnDoNotRetainData"); }
    void OnRetainPowerupsOnlyData() { messages.Add("OnRetainPowerupsOnlyData"); }
}

public class LevelEndTests : GameplayJobsWorld
{
    /// <summary>
    /// Set by PlayLevel; tests read highscores, unlocks and mode settings through it.
    /// </summary>
    PersistantLevelDataManager levels;

    /// <summary>The spawn scene's objects, the hero, then level 4 (the chapter's second) with the hero six metres from
    /// the chopper's door, having scored.</summary>
    Rigidbody PlayLevel(int score)
    {
        // The leaderboard manager reads this same level data, and story mode is given the medal
        // tally that the medal checks rely on.
        levels = MissingClassesTests.MakeLevelData(20, 16);
        levels.gameObject.AddComponent<LeaderboardManager>().levelData = levels;
        levels.GetComponent<GameModeManager>().modeSettings[(int)GameModes.Story].tallyScreenType = GameModeSettings.TallyScreenType.Medal;
        // Spawned as persistent, so these objects survive EnterLevel's load.
        Spawn("Hud/Counters.json", true);
        Spawn("LevelEnd/Persistent.json", true);
        Engine.Frame();                                                  // the store equips its defaults
        Spawn("Hero/Hero.json", true);
        // Only scene 4 gets the fixture; EnterLevel writes every other build-list scene as empty
        // JSON.
        EnterLevel(4, "LevelEnd/Level.json");
        Engine.Frame();                                                  // the level's post-load
        Find<ScoreCounter>("ScoreCounter").AddScore(score);
        return Find<Rigidbody>("Hero");
    }

    /// <summary>
    /// Rebuilds the shown number from the FastDigits, with digit i weighing 10^i: digits 5, 4, 3,
    /// 2, 1 give 5 + 40 + 300 + 2000 + 10000 = 12345.
    /// </summary>
    static int Shown(string path) { return Find<FastDigits>(path).digits.Select((d, i) => d.DisplayNumber * (int)Mathf.Pow(10, i)).Sum(); }

    [Fact]
    public void AtTheChopperTheMissionIsTalliedAndSavedAndContinueGoesToTheNextLevel()
    {
        PlayLevel(12345).velocity = new Vector3(4f, 0f, 0f);
        Assert.False(levels.LevelUnlocked(5));
        Assert.False(CloudSaveFile.CloudFile.exists("unlocked.save"));
        Engine.Seconds(1.5f);                                            // at the door after 1.1 s
        Assert.True(ChopperReached.levelEnded);
        Assert.False(Find<PlayerShooting>("Hero").enabled);
        Assert.NotNull(GameObject.Find("Chopper/HeroAttatchPoint/HeroModel"));
        Engine.Seconds(2f);                                              // the take-off
        Assert.Equal("ScoreTally", CurrentMenu());
        Engine.Seconds(5f);
        Assert.Equal(12345, Shown("Menus/ScoreTally/Total"));
        Assert.Equal("12345", Text("Menus/ScoreTally/Highscore"));
        Assert.All(new[] { "Medal0", "Medal1", "Medal2" }, m => Assert.True(Find<Renderer>("Menus/ScoreTally/Medals/" + m).enabled));
        Assert.Equal(12345, levels.GetHighscore(4, GameModes.Story));
        Assert.True(levels.LevelUnlocked(5));
        Assert.Equal(100 + 10, Wallet.GetCoins());                       // the first tally's welcome, and 10 for each 10,000 scored
        Assert.Equal(UIElement.UIElementState.Normal, Find<UIElement>("Menus/ScoreTally/Continue").State);
        Assert.True(CloudSaveFile.CloudFile.exists("unlocked.save"));    // saved, with the medals in the player prefs
        PlayerPrefs.Unload();
        Assert.Equal(3, PlayerPrefs.GetInt("Level4Medals"));

        Find<EndScreenSceneTransition>("Menus").StartTransitionToNextLevelWithMiniGoals();   // the Continue button's invoker
        // Two frames are needed because the load happens at the end of the first.
        Engine.Frames(2);
        Assert.Equal(5, Application.loadedLevel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EachHitTakenCostsAMedalDownToOne_TheTallyShowsAndSavesWhatIsLeft()
    {
        Rigidbody hero = PlayLevel(500);
        Health health = hero.GetComponent<Health>();
        // Three hits against three medals leave one, and medals go no lower, so Star0 stays lit
        // and both the tally and Level4Medals show 1.
        health.Heal(2);
        for (int i = 0; i < 3; i++) health.DamageHealth(new Health.OnDamagedParameters { damage = 0.5f });
        Assert.Equal(new[] { true, false, false }, new[] { "Star0", "Star1", "Star2" }.Select(s => Find<Renderer>("Menus/HUD/Stars/" + s).enabled));
        hero.velocity = new Vector3(4f, 0f, 0f);
        Engine.Seconds(8.5f);
        Assert.Equal(new[] { true, false, false }, new[] { "Medal0", "Medal1", "Medal2" }.Select(m => Find<Renderer>("Menus/ScoreTally/Medals/" + m).enabled));
        Assert.Equal(1, PlayerPrefs.GetInt("Level4Medals"));
    }

    [Fact]
    public void TheTurtleSuitDoublesTheTalliedScore()
    {
        PlayerPrefs.SetInt("TaoZhuangNumber", 4);                       // the saved outfit, read as the hero starts
        PlayLevel(6000).velocity = new Vector3(4f, 0f, 0f);
        Engine.Seconds(8.5f);
        Assert.Equal("神龟装+100%", Text("Menus/ScoreTally/ScoreBonus"));    // "turtle suit +100%"
        // 6000 doubled gives 12000, both on the tally and as the stored highscore.
        Assert.Equal(12000, Shown("Menus/ScoreTally/Total"));
        Assert.Equal(12000, levels.GetHighscore(4, GameModes.Story));
    }

    [Fact]
    public void FromTheTallyRetryReplaysTheLevelKeepingPowerUpsAndBaseCampDropsTheHerosData()
    {
        PlayLevel(800).velocity = new Vector3(4f, 0f, 0f);
        // The probe is added after PlayLevel, so it records only the end-of-level transitions'
        // messages.
        RetainedDataProbe retained = levels.gameObject.AddComponent<RetainedDataProbe>();
        Engine.Seconds(8.5f);
        GameObject chopper = GameObject.Find("Chopper");
        Find<EndScreenSceneTransition>("Menus").StartTransitionToRetryWithMiniGoals();     // the Retry button's invoker
        Engine.Frames(2);
        Assert.Equal(4, Application.loadedLevel);
        // Unity's overloaded == makes a destroyed object compare equal to null, so the old Chopper
        // reference reads null once the level reloads.
        Assert.True(chopper == null);                                    // the level was loaded again
        Assert.Equal("Loading", CurrentMenu());
        // Retry sends only OnRetainPowerupsOnlyData; the base-camp transition that follows ends
        // with OnDoNotRetainData.
        Assert.Equal(new[] { "OnRetainPowerupsOnlyData" }, retained.messages);

        Find<EndScreenSceneTransition>("Menus").StartTransitionToBaseCamp();
        Engine.Frames(2);
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal("OnDoNotRetainData", retained.messages.Last());
    }

    [Fact]
    public void InAModeWithoutALevelTallyTheChopperGoesStraightOnKeepingTheHerosData()
    {
        Rigidbody hero = PlayLevel(800);
        GameModeManager modes = levels.GetComponent<GameModeManager>();
        // Arcade's tally waits for death, so reaching the chopper loads level 5 directly with
        // OnRetainData, and the highscore text stays empty.
        modes.modeSettings[(int)GameModes.Arcade].tallyScreenEvent = GameModeSettings.TallyScreenEvent.OnDeath;
        GameModeManager.SetGameMode(GameModes.Arcade);
        RetainedDataProbe retained = levels.gameObject.AddComponent<RetainedDataProbe>();
        hero.velocity = new Vector3(4f, 0f, 0f);
        Engine.Seconds(3.5f);
        Assert.Equal(5, Application.loadedLevel);
        Assert.Equal(new[] { "OnRetainData" }, retained.messages);
        Assert.Equal("Loading", CurrentMenu());
        Assert.Equal("", Text("Menus/ScoreTally/Highscore"));            // no tally on the way
        Assert.Empty(Engine.Errors);
    }
}
