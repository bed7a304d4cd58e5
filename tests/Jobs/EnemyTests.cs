using UnityEngine;
using Xunit;

/// <summary>Job 12: a zone's trigger brings out its enemies, who shoot at the hero and die to his shots; bosses fight in phases.</summary>
public class EnemyTests : LevelWorld
{
    /// <summary>A zone entered at x = 3 (and left at 30) with one set of one enemy at x = 16 who pops out and fires a danger shot.</summary>
    const string Zone = """
        { "id": "zone", "name": "Zone", "components": [ { "type": "CharlieZone", "fields": { "actionMessage": "ACTION" } } ] },
        { "name": "ZoneTrigger", "parent": "zone", "layer": "CharlieTrigger", "position": [16.5, 1, 0], "components": [
            { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [27, 4, 2] } }, { "type": "CharlieTrigger" } ] },
        { "id": "set", "name": "Set1", "parent": "zone", "components": [ { "type": "CharlieSet" } ] },
        { "id": "charlie", "name": "Charlie", "tag": "Charlie", "layer": 13, "parent": "set", "position": [16, 1, 3], "components": [
            { "type": "Rigidbody", "fields": { "isKinematic": true } },
            { "type": "BoxCollider", "fields": { "size": [0.8, 2, 0.8] } },
            { "type": "Shootable", "fields": { "countTowardsAccuracy": true } },
            { "type": "Health", "fields": { "maxHealth": 10, "startingHealth": 10 } },
            { "type": "Animation", "fields": { "playAutomatically": false, "clips": [ { "ref": "popUp" }, { "ref": "shoot" }, { "ref": "idle" } ] } },
            { "type": "CharlieAnimation", "fields": { "spawnAnimation": { "ref": "popUp" }, "shootAnimation": { "ref": "shoot" }, "idleAnimation": { "ref": "idle" } } },
            { "type": "CharlieShooting", "fields": { "dangerShotPercentage": 1, "dangerBulletPrefab": { "ref": "bullet" }, "dangerEffectSpawn": { "ref": "muzzle" }, "prepareShotIndex": 0 } },
            { "type": "CharlieDeath" } ] },
        { "id": "muzzle", "name": "BulletSpawn", "parent": "charlie", "position": [-0.8, 0.5, 0] }
        """;
    const string Bullet = """
        { "id": "bullet", "name": "EnemyBullet", "layer": 15, "components": [ { "type": "Rigidbody", "fields": { "useGravity": false } },
            { "type": "SphereCollider", "fields": { "radius": 0.1 } }, { "type": "CharlieBullet", "fields": { "speed": 12 } } ] }
        """;
    const string Clips = """
        { "id": "popUp", "asset": "AnimationClip", "name": "pop_up", "length": 0.5 },
        { "id": "shoot", "asset": "AnimationClip", "name": "shoot", "length": 1, "events": [ { "time": 0.3, "functionName": "PrepareShot" } ] },
        { "id": "idle", "asset": "AnimationClip", "name": "idle", "length": 1, "wrapMode": "Loop" }
        """;

    [Fact]
    public void AZoneTriggersItsEnemyWhoPopsOutAndHitsTheHero()
    {
        Load(Zone, Bullet, Clips);
        GameObject charlie = GameObject.Find("Set1").transform.FindChild("Charlie").gameObject;
        Assert.False(charlie.activeSelf);                              // hidden until its zone is entered
        Engine.Seconds(0.8f);
        Assert.Contains("InfoMessage/Text \"ACTION\"", ScreenDump.Text());
        Engine.Seconds(0.5f);                                          // the message slides on, then the set comes out
        Assert.True(charlie.activeSelf);
        Assert.Equal(13, charlie.layer);
        Engine.Seconds(3f);
        Assert.Equal(2f, hero.GetComponent<Health>().HealthPoints);
        Assert.Equal(2, ScoreTally.minMedals);                         // a hit costs a medal
        Assert.Empty(Engine.Errors);
    }
}
