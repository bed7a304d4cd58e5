/*
 * Drives a timebomb arena through the engine clock and reads the bomb's countdown back from its
 * three digit objects. Clock() joins the Seconds, Tenths and Hundredths digits into a string such
 * as "4.03", and both tests compare that string with the time that has passed. The first test
 * follows the count to zero, then the bang, the cover's layer change and the enemy's delayed
 * death. The second moves the hero in and out of the cover box and checks that the count advances
 * only while the hero is inside it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TimebombTests : GameplayJobsWorld
{
    // A timebomb arena: a cover point, the arena's trigger with one wave of one enemy, the bomb's clock (5 s,
    // three digits: seconds and hundredths) and the hero standing at the cover point.
    const string Arena = """
        { "objects": [ { "name": "Hero", "tag": "Player", "components": [ { "type": "SphereCollider", "fields": { "radius": 0.5 } }, { "type": "Rigidbody", "fields": { "useGravity": false } } ] },
                       { "id": "cover", "name": "Cover", "position": [0, 0, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [2, 2, 2] } }, { "type": "Cover" } ] },
                       { "id": "arena", "name": "Arena", "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [30, 10, 40] } },
                                                                          { "type": "CharlieZoneArenaActivator", "fields": { "actionMessage": "" } } ] },
                       { "id": "wave", "name": "Wave", "parent": "arena", "components": [ { "type": "CharlieZoneSet" } ] },
                       { "id": "zone", "name": "Zone", "parent": "wave", "components": [ { "type": "CharlieZone", "fields": { "actionMessage": "", "relateCoverObjects": [ { "ref": "cover" } ] } } ] },
                       { "id": "set", "name": "Charlies", "parent": "zone", "components": [ { "type": "CharlieSet" } ] },
                       { "name": "Charlie", "tag": "Charlie", "parent": "set", "position": [0, 0, 15], "components": [ { "type": "Health", "fields": { "deathOption": "Nothing" } } ] },
                       { "id": "clock", "name": "Timebomb", "components": [ { "type": "AudioSource" }, { "type": "UIElement" },
                           { "type": "FastDigits", "fields": { "digits": [ { "ref": "d0" }, { "ref": "d1" }, { "ref": "d2" } ] } },
                           { "type": "TimebombTimer", "fields": { "timeLimit": 5, "uiElement": { "ref": "clock" }, "audioSource": { "ref": "clock" }, "disabledLayer": [ "Disabled" ],
                                                                  "tickSound": { "ref": "tick" }, "explodeSound": { "ref": "boom" } } } ] },
                       { "id": "d0", "name": "Hundredths", "parent": "clock", "components": [ { "type": "FastDigit" } ] },
                       { "id": "d1", "name": "Tenths", "parent": "clock", "components": [ { "type": "FastDigit" } ] },
                       { "id": "d2", "name": "Seconds", "parent": "clock", "components": [ { "type": "FastDigit" } ] } ],
          "assets": [ { "id": "tick", "asset": "AudioClip", "name": "Tick", "length": 0.1 }, { "id": "boom", "asset": "AudioClip", "name": "Boom", "length": 2 } ] }
        """;

    /// <summary>What the bomb's clock shows (seconds and hundredths), while it shows three digits.</summary>
    static string Clock()
    {
        // The digits are looked up again by path under Timebomb on each call. This array's order
        // follows the child names, not the FastDigits digits list, which runs the other way (d0 is
        // the hundredths).
        int[] d = new[] { "Seconds", "Tenths", "Hundredths" }.Select(n => Find<FastDigit>("Timebomb/" + n).DisplayNumber).ToArray();
        // Index 0 is the whole seconds and indices 1 and 2 are the first and second decimals, so
        // 4.03 s left reads as 4, 0 and 3.
        return d[0] + "." + d[1] + d[2];
    }

    [Fact]
    public void InCoverTheBombCountsDown_AtZeroItBlowsTheCoverAndEndsTheArena()
    {
        Initialiser();
        Spawn(Arena);
        // One frame lets the timer draw its starting value before any time has passed, so the
        // clock shows the full 5 s limit.
        Engine.Frame();
        Assert.Equal("5.00", Clock());
        Engine.Seconds(2f);
        // After two seconds in cover, a little under three seconds remain. Only the seconds and
        // tenths are pinned here; the hundredths are left unchecked.
        Assert.StartsWith("2.9", Clock());
        Health charlie = Find<Health>("Charlie");
        Assert.True(charlie.Alive());
        // Another 3.1 s takes the total past the 5 s limit, so the bomb has gone off by this
        // point.
        Engine.Seconds(3.1f);
        Assert.True(Find<AudioSource>("Timebomb").isPlaying);            // the bang
        // When the bomb goes off, the cover object is moved onto the layer named in disabledLayer.
        Assert.Equal(LayerMask.NameToLayer("Disabled"), GameObject.Find("Cover").layer);
        // The explosion does not kill at once: the enemy is still alive while the bang is playing.
        Assert.True(charlie.Alive());
        Engine.Seconds(1.6f);                                            // three quarters of the bang later
        // By 1.6 s into a 2 s clip the enemy is dead, so the kill lands partway through the sound
        // rather than at its start.
        Assert.False(charlie.Alive());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheClockStandsStillWhileTheHeroIsOutOfCover()
    {
        Initialiser();
        // Spawn hands back the roots in declaration order, so index 0 is the Hero.
        Transform hero = Spawn(Arena)[0].transform;
        // At x = 5 the hero's 0.5-radius sphere is well outside the 2-unit cover box, which
        // reaches only x = 1. It is still inside the 30-unit-wide arena.
        hero.position = new Vector3(5f, 0f, 0f);
        Engine.Seconds(1f);
        // A whole second out of cover leaves the clock at its start value.
        Assert.Equal("5.00", Clock());
        hero.position = Vector3.zero;
        Engine.Seconds(1f);
        // One second back in cover takes the clock to about 4.0.
        Assert.StartsWith("4.0", Clock());
        hero.position = new Vector3(5f, 0f, 0f);
        // This short step lets the move out of cover take effect first. The reading taken after it
        // must then hold for two more seconds.
        Engine.Seconds(0.1f);
        string left = Clock();
        Engine.Seconds(2f);
        Assert.Equal(left, Clock());
    }
}
