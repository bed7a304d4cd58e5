/*
 * Plays a hostage encounter in the shared level fixture: a cover spot, a zone whose trigger brings
 * up the Rescue prompt, one taker and two hostages, and the freed clip that both hostages play.
 * Shoot taps the screen over a named object and waits 0.4 s for the hit. One test shoots the taker
 * and follows the freed hostage and the hero running on. The other test kills both hostages and
 * follows the continue countdown to mission failure.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 14: shooting a hostage's taker frees the hostage; killed hostages start the hostage countdown.</summary>
public class HostageTests : LevelWorld
{
    /// <summary>Cover at x = 6; a taker at x = 12 guarding a hostage at x = 13, and a second hostage at x = 14.</summary>
    const string Hostages = """
        { "name": "Cover", "position": [6, 1, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [1, 3, 4] } },
                                                                   { "type": "Cover", "fields": { "coverAnimations": { "ref": "coverSet" } } } ] },
        { "id": "zone", "name": "HostageZone", "components": [ { "type": "HostageZone", "fields": { "actionMessage": "Rescue" } } ] },
        { "name": "Trigger", "parent": "zone", "layer": "CharlieTrigger", "position": [10, 1, 0], "components": [
            { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [12, 4, 2] } }, { "type": "CharlieTrigger" } ] },
        { "name": "Taker", "tag": "Charlie", "layer": 13, "parent": "zone", "position": [12, 1, 3], "components": [ { "type": "BoxCollider", "fields": { "size": [0.8, 2, 0.8] } },
            { "type": "Shootable" }, { "type": "Health", "fields": { "maxHealth": 10, "startingHealth": 10 } } ] },
        { "id": "hostage", "name": "Hostage", "layer": 14, "parent": "zone", "position": [13, 1, 3], "components": [ { "type": "BoxCollider", "fields": { "size": [0.8, 2, 0.8] } },
            { "type": "Shootable" }, { "type": "Health", "fields": { "maxHealth": 10, "startingHealth": 10 } }, { "type": "AudioSource" },
            { "type": "Animation", "fields": { "playAutomatically": false } }, { "type": "CharlieAnimation", "fields": { "activated": false } },
            { "type": "HostageFree", "fields": { "freeAnimation": { "ref": "freed" }, "volumeHack": { "ref": "hostage" }, "enableParticles": false } } ] },
        { "id": "hostage2", "name": "Hostage2", "layer": 14, "parent": "zone", "position": [14.5, 1, 3], "components": [ { "type": "BoxCollider", "fields": { "size": [0.8, 2, 0.8] } },
            { "type": "Shootable" }, { "type": "Health", "fields": { "maxHealth": 10, "startingHealth": 10 } }, { "type": "AudioSource" },
            { "type": "Animation", "fields": { "playAutomatically": false } }, { "type": "CharlieAnimation", "fields": { "activated": false } },
            { "type": "HostageFree", "fields": { "freeAnimation": { "ref": "freed" }, "volumeHack": { "ref": "hostage2" }, "enableParticles": false } } ] }
        """;
    /// <summary>
    /// The clip both HostageFree components use as freeAnimation; the test waits one second, its
    /// length, before checking that the hostage is gone.
    /// </summary>
    const string Freed = """{ "id": "freed", "asset": "AnimationClip", "name": "freed", "length": 1 }""";

    void Shoot(string name)
    {
        // OnScreen projects the object's world position through the main camera, so the tap lands
        // where the object is drawn.
        Tap(OnScreen(GameObject.Find(name).transform.position));
        Engine.Seconds(0.4f);
    }

    [Fact]
    public void ShootingTheTakerFreesTheHostageAndTheHeroRunsOn()
    {
        Load(Hostages, assets: Freed);
        // After 1.2 s the prompt is up; after 2.8 s in all the hero has reached the cover at x = 6
        // and can shoot at the taker.
        Engine.Seconds(1.2f);
        Assert.Contains("InfoMessage/Text \"RESCUE\"", ScreenDump.Text());
        Engine.Seconds(1.6f);
        Assert.Equal(PlayerMovement.MovementState.Cover, Movement.State);

        Shoot("Taker");
        GameObject hostage = GameObject.Find("Hostage");
        Assert.True(hostage.animation.IsPlaying("freed"));
        // A positive invincible value is expected once the hostage is freed, alongside the freed
        // clip playing.
        Assert.True(hostage.GetComponent<Health>().invincible > 0);
        Assert.Equal(PlayerMovement.MovementState.Run, Movement.State);
        Engine.Seconds(1f);
        Assert.False(hostage.activeSelf);                              // led away once freed
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void KillingTwoHostagesStartsTheHostageCountdownThatEndsTheMission()
    {
        // No continues are held, and story mode uses the medal tally, so the medal count can be
        // checked after each kill.
        MakeStore(("continues_1", 0));
        MakeLevelData().GetComponent<GameModeManager>().modeSettings[(int)GameModes.Story].tallyScreenType = GameModeSettings.TallyScreenType.Medal;
        Load(Hostages, assets: Freed);
        Engine.Seconds(2.8f);
        Shoot("Hostage");
        Assert.Equal("HUD", CurrentMenu());   // one killed hostage is forgiven
        // After the first kill the HUD stays up and ScoreTally.minMedals reads 2.
        Assert.Equal(2, ScoreTally.minMedals);
        Shoot("Hostage2");
        // The second kill opens HostageFailedContinue with KilledHostage as the reason. Two
        // seconds later the counter reads 8, and after another 8.5 s the mission has failed.
        Assert.Equal("HostageFailedContinue", CurrentMenu());
        Assert.Equal(FailReasons.KilledHostage, UIMenuManager.failedReason);
        Engine.Seconds(2f);
        Assert.Contains("Menus/HostageFailedContinue/Counter \"8\"", ScreenDump.Text());
        Engine.Seconds(8.5f);
        Assert.Equal("MissionFailed", CurrentMenu());
        Assert.True(UIMenuManager.missionFailed);
    }
}
