using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>Job 13: the hero is killed, the continue screen counts down; a held continue brings him back, giving up fails the
/// mission, and a paid continue goes to the billing service, which refuses it.</summary>
public class ContinueTests : LevelWorld
{
    /// <summary>Spikes at x = 5 that do 3 damage, all the hero has.</summary>
    const string Spikes = """
        { "name": "Spikes", "position": [5, 0.5, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [1, 1, 2] } },
            { "type": "KillPlayerOnContact", "fields": { "deathAnimation": { "ref": "runSet" }, "damageType": "Spikes" } } ] }
        """;

    ContinueScreen KilledBySpikes(int continuesHeld, GameModes mode = GameModes.Story)
    {
        MakeStore(("continues_1", continuesHeld));
        GameModeManager modes = MakeLevelData().GetComponent<GameModeManager>();
        modes.modeSettings[(int)GameModes.Story].tallyScreenType = GameModeSettings.TallyScreenType.Medal;
        GameModeManager.SetGameMode(mode);
        Load(Spikes);
        Engine.Seconds(1.6f);
        Assert.False(hero.GetComponent<Health>().Alive());
        Assert.Contains("InfoMessage/Text \"游戏结束\"", ScreenDump.Text());
        Engine.Seconds(1f);
        Assert.Equal("ContinueScreen", CurrentMenu());
        return Find<ContinueScreen>("ContinueScreen");
    }

    [Fact]
    public void AHeldContinueBringsTheKilledHeroBackAtFullHealth()
    {
        ContinueScreen screen = KilledBySpikes(1);
        Assert.Contains("Menus/ContinueScreen/ContinuesLeft \"CONTINUES: 1\"", ScreenDump.Text());

        screen.ContinuePressed();                      // the continue button
        Assert.Equal("HUD", CurrentMenu());
        Assert.Equal(0, Store.GetItemQuantity("continues_1"));
        Assert.Equal(3f, hero.GetComponent<Health>().HealthPoints);
        Engine.Seconds(0.2f);
        Assert.Equal(0f, hero.transform.position.x, 1);                    // back at the level's start
        Engine.Seconds(1.5f);                                               // the respawn animation, then on
        Assert.Equal(PlayerMovement.MovementState.Run, Movement.State);
        Assert.True(hero.rigidbody.velocity.x > 3f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithNoContinueHeldPressingContinueDoesNothingAndWhenTheCountdownRunsOutTheMissionFails()
    {
        ContinueScreen screen = KilledBySpikes(0);
        Umeng.Analytics.Events.Clear();
        screen.ContinuePressed();
        Assert.Equal("ContinueScreen", CurrentMenu());
        Assert.False(hero.GetComponent<Health>().Alive());
        Assert.Equal(0, Store.GetItemQuantity("continues_1"));
        Engine.Seconds(3.1f);
        Assert.Contains("Menus/ContinueScreen/Counter \"7\"", ScreenDump.Text());
        Engine.Seconds(7f);
        Assert.Equal("MissionFailed", CurrentMenu());
        Assert.True(UIMenuManager.missionFailed);
        Assert.Contains("fail level Level1-0", Umeng.Analytics.Events);
    }

    [Fact]
    public void APaidContinueIsRefusedByTheBillingServiceAndShowsFailPay()
    {
        Object.DontDestroyOnLoad(Make<nativeJNI>("nativeJNI").gameObject);
        ContinueScreen screen = KilledBySpikes(1, GameModes.Arcade);  // outside the story a continue is bought
        screen.ContinuePressed();
        Engine.Frames(2);                              // the billing service answers on the next frame
        Assert.Equal("FailPay", CurrentMenu());
        Assert.Equal(1, Store.GetItemQuantity("continues_1"));
        Assert.False(hero.GetComponent<Health>().Alive());
        Assert.Empty(Engine.Errors);
    }
}
