using UnityEngine;
using Xunit;

public class SlowMotionTests : GameplayJobsWorld
{
    // The slow-time controller, two overlapping slow-time zones and the hero's body running through them.
    const string Zones = """
        { "objects": [ { "name": "SlowTime", "components": [ { "type": "SlowTimeController" } ] },
                       { "name": "Zone", "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [8, 4, 4] } }, { "type": "SlowTimeZone" } ] },
                       { "name": "InnerZone", "position": [1, 0, 0], "active": false,
                         "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [1, 4, 4] } }, { "type": "SlowTimeZone", "fields": { "timeScale": 0.1 } } ] },
                       { "name": "Hero", "position": [-7, 0, 0], "components": [ { "type": "SphereCollider", "fields": { "radius": 0.5 } },
                           { "type": "Rigidbody", "fields": { "useGravity": false, "velocity": [4, 0, 0] } } ] } ] }
        """;

    [Fact]
    public void RunningThroughASlowTimeZoneSlowsTimeInsideAndRestoresItAfter()
    {
        Spawn(Zones);
        Engine.Seconds(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Engine.Seconds(1f);                                              // in at 0.625 s (game time), blended over 0.3 s
        Assert.Equal(0.2f, Time.timeScale, 3);
        Assert.Equal(0.0032f, Time.fixedDeltaTime, 4);                   // physics steps shrink with it
        Engine.Seconds(2.5f);                                            // out at 2.875 s
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.016f, Time.fixedDeltaTime, 4);
    }

    [Fact]
    public void TimeStaysSlowUntilTheLastOfOverlappingZonesIsLeft()
    {
        Spawn(Zones)[2].SetActive(true);                                 // the inner zone, from 1.75 s to 2.25 s
        Engine.Seconds(2f);
        Assert.Equal(0.2f, Time.timeScale, 3);                           // its own slower scale is not taken
        Engine.Seconds(0.5f);
        Assert.Equal(0.2f, Time.timeScale, 3);
        Engine.Seconds(1.5f);
        Assert.Equal(1f, Time.timeScale);
    }

    // The camera rig with its temporary focus (following the hero), and a boss whose death effect focuses on it.
    const string Camera = """
        { "objects": [ { "name": "ObjectPoolManager", "components": [ { "type": "ObjectPoolManager" } ] },
                       { "name": "SlowTime", "components": [ { "type": "SlowTimeController" } ] },
                       { "id": "hero", "name": "Hero" },
                       { "name": "Boss", "id": "boss", "position": [10, 3, 20], "components": [ { "type": "Health", "fields": { "deathEffect": { "ref": "drama" }, "deathDelayAddition": 3 } } ] },
                       { "name": "CameraMovement", "tag": "CameraMovement", "components": [ { "type": "Animation" } ] },
                       { "id": "rig", "name": "CameraRig", "position": [0, 2, -10] },
                       { "name": "Focus", "parent": "rig", "tag": "TempFocus", "components": [ { "type": "FollowXYZs", "fields": { "followObjects": [ { "ref": "hero" } ] } }, { "type": "TempFocus" } ] } ],
          "prefabs": [ { "id": "drama", "name": "DramaticDeath", "components": [ { "type": "DramaticSlowTime", "fields": { "focusObjects": [ { "ref": "boss" } ] } } ] } ] }
        """;

    [Fact]
    public void ADramaticDeathFocusesTheCameraOnItAndSlowsTimeForAMoment()
    {
        Initialiser();
        Spawn(Camera);
        Engine.Frame();
        Transform focus = Find<Transform>("CameraRig/Focus");
        Find<Health>("Boss").ForceKill();
        Engine.Seconds(0.5f);
        Assert.Equal(0.35f, Time.timeScale, 3);
        Assert.Equal(new Vector2(10f, 3f), (Vector2)focus.position);
        Engine.Seconds(2f);                                              // back over 1.5 s from 0.7 s
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Vector3.zero, focus.localPosition);                 // the focus has gone back to the rig
        Assert.Empty(Engine.Errors);
    }
}
