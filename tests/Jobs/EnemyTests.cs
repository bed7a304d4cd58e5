/*
 * Level tests for enemy zones. Each test loads JSON fragments into a level: the zone with its
 * trigger and enemy set, an optional cover, prefabs and animation clips. It then advances engine
 * time and taps an enemy's screen position to shoot him. The hero runs into the zone trigger,
 * which brings out the set; a listed cover and the zone's clearing decide whether he stops or runs
 * on. Assertions read hero health, movement state, layers, spawned clones and dumped text.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 12: a zone's trigger brings out its enemies, who shoot at the hero and die to his shots; bosses fight in phases.</summary>
public class EnemyTests : LevelWorld
{
    /// <summary>A zone entered at x = 3 (and left at 30) with one set: an enemy at x = 16 who pops out and fires a danger shot,
    /// gives a rapid-kill award if killed before he shoots, and drops a coin.</summary>
    const string Zone = """
        { "id": "zone", "name": "Zone", "components": [ { "type": "CharlieZone", "fields": { "actionMessage": "ACTION", "relateCoverObjects": [ /*covers*/ ] } } ] },
        { "name": "ZoneTrigger", "parent": "zone", "layer": "CharlieTrigger", "position": [16.5, 1, 0], "components": [
            { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [27, 4, 2] } }, { "type": "CharlieTrigger" } ] },
        { "id": "set", "name": "Set1", "parent": "zone", "components": [ { "type": "CharlieSet" } ] },
        { "id": "charlie", "name": "Charlie", "tag": "Charlie", "layer": 13, "parent": "set", "position": [16, 1, 3], "components": [
            { "type": "Rigidbody", "fields": { "isKinematic": true } },
            { "type": "BoxCollider", "fields": { "size": [0.8, 2, 0.8] } },
            { "type": "Shootable", "fields": { "countTowardsAccuracy": true } },
            { "type": "Animation", "fields": { "playAutomatically": false, "clips": [ { "ref": "popUp" }, { "ref": "shoot" }, { "ref": "idle" } ] } },
            { "type": "Health", "fields": { "maxHealth": 10, "startingHealth": 10, "deathAnimation": { "ref": "fall" }, "deathAnimationNode": { "ref": "charlie" } } },
            { "type": "CharlieAnimation", "fields": { "spawnAnimation": { "ref": "popUp" }, "shootAnimation": { "ref": "shoot" }, "idleAnimation": { "ref": "idle" } } },
            { "type": "CharlieShooting", "fields": { "dangerShotPercentage": 1, "dangerBulletPrefab": { "ref": "bullet" }, "dangerEffectSpawn": { "ref": "muzzle" }, "prepareShotIndex": 0 } },
            { "type": "CharlieDeath" },
            { "type": "CharlieAwards", "fields": { "rapidKill": { "ref": "rapidKill" } } },
            { "type": "DropItem", "fields": { "dropObjects": [ { "ref": "coin" } ], "dropOnDeath": true } } ] },
        { "id": "muzzle", "name": "BulletSpawn", "parent": "charlie", "position": [-0.8, 0.5, 0] }
        """;
    /// <summary>
    /// A trigger box at x = 6, spanning 5.5 to 6.5, well before the enemy at 16. It takes effect
    /// through a zone's relateCoverObjects list, and the zone's clearing moves it to the Disabled
    /// layer.
    /// </summary>
    const string Cover = """
        { "id": "cover", "name": "Cover", "position": [6, 1, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [1, 3, 4] } },
                                                                               { "type": "Cover", "fields": { "coverAnimations": { "ref": "coverSet" } } } ] }
        """;
    /// <summary>
    /// Templates the scene refers to by id: the danger bullet (layer 15, no gravity, speed 12), the
    /// award whose text shows in the dump, and the coin dropped on death, later found as
    /// Coin(Clone).
    /// </summary>
    const string Prefabs = """
        { "id": "bullet", "name": "EnemyBullet", "layer": 15, "components": [ { "type": "Rigidbody", "fields": { "useGravity": false } },
            { "type": "SphereCollider", "fields": { "radius": 0.1 } }, { "type": "CharlieBullet", "fields": { "speed": 12 } } ] },
        { "id": "rapidKill", "name": "RapidKill", "components": [ { "type": "TextMesh", "fields": { "text": "RAPID KILL" } } ] },
        { "id": "coin", "name": "Coin", "components": [ { "type": "MeshRenderer" } ] }
        """;
    /// <summary>
    /// The shoot clip raises PrepareShot 0.3 s in and idle loops. The fall clip lasts 0.5 s, the
    /// wait after a kill before the test expects the enemy inactive.
    /// </summary>
    const string Clips = """
        { "id": "popUp", "asset": "AnimationClip", "name": "pop_up", "length": 0.5 },
        { "id": "shoot", "asset": "AnimationClip", "name": "shoot", "length": 1, "events": [ { "time": 0.3, "functionName": "PrepareShot" } ] },
        { "id": "idle", "asset": "AnimationClip", "name": "idle", "length": 1, "wrapMode": "Loop" },
        { "id": "fall", "asset": "AnimationClip", "name": "fall", "length": 0.5 }
        """;

    /// <summary>
    /// Puts covers into the zone's relateCoverObjects placeholder and appends the Cover object only
    /// when covers is non-empty, so the reference and its object come together. more is appended as
    /// is and must begin with its own comma. For example, LoadZone("{ \"ref\": \"cover\" }") yields
    /// a zone listing the cover, followed by ",Cover".
    /// </summary>
    void LoadZone(string covers = "", string more = "")
    {
        Load(Zone.Replace("/*covers*/", covers) + (covers.Length > 0 ? "," + Cover : "") + more, Prefabs, Clips);
    }

    [Fact]
    public void AZoneTriggersItsEnemyWhoPopsOutAndHitsTheHero()
    {
        LoadZone();
        // GameObject.Find skips inactive objects, so the still-hidden enemy is reached through his
        // set's transform.
        GameObject charlie = GameObject.Find("Set1").transform.FindChild("Charlie").gameObject;
        Assert.False(charlie.activeSelf);                              // hidden until its zone is entered
        // By 0.8 s the hero is inside the trigger box, which runs from x = 3 to 30, and the zone's
        // actionMessage is on screen.
        Engine.Seconds(0.8f);
        Assert.Contains("InfoMessage/Text \"ACTION\"", ScreenDump.Text());
        Engine.Seconds(0.5f);                                          // the message slides on, then the set comes out
        Assert.True(charlie.activeSelf);
        Assert.Equal(13, charlie.layer);
        Engine.Seconds(3f);
        // The hero has 3 points, so 2 left means exactly one hit landed in those seconds.
        Assert.Equal(2f, hero.GetComponent<Health>().HealthPoints);
        Assert.Equal(2, ScoreTally.minMedals);                         // a hit costs a medal
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void InCoverTheHeroIsNotHitAndKillingTheLastEnemyClearsTheZoneSoHeRunsOn()
    {
        LoadZone("""{ "ref": "cover" }""");
        // With the cover listed, the hero stops at x = 6, ten units short of the enemy, and keeps
        // all 3 points.
        Engine.Seconds(4f);                                            // in cover while the enemy fires
        Assert.Equal(PlayerMovement.MovementState.Cover, Movement.State);
        Assert.Equal(3f, hero.GetComponent<Health>().HealthPoints);

        GameObject charlie = GameObject.Find("Charlie");
        // One tap kills: the enemy has 10 health, so a shot does at least 10 damage. He is the
        // set's only enemy, so his death clears the zone.
        Tap(OnScreen(charlie.transform.position));
        Assert.False(charlie.GetComponent<Health>().Alive());
        Assert.NotNull(GameObject.Find("Coin(Clone)"));                // his loot
        Assert.Equal(1, Find<StatCounter>("Bodies").Count);
        Assert.Equal(LayerMask.NameToLayer("Disabled"), GameObject.Find("Cover").layer);
        Engine.Seconds(0.5f);
        Assert.Equal(PlayerMovement.MovementState.Run, Movement.State);
        Assert.False(charlie.activeSelf);                              // gone after his fall
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnEnemyKilledBeforeHeShootsGivesARapidKillAward()
    {
        LoadZone("""{ "ref": "cover" }""");
        // A kill after his first shot loses the award, so this wait must stay short of that shot.
        Engine.Seconds(1.7f);                                          // popped up, not yet fired
        GameObject charlie = GameObject.Find("Charlie");
        Tap(OnScreen(charlie.transform.position));
        // One frame lets the award clone appear before the dump is read.
        Engine.Frame();
        Assert.Contains("RapidKill(Clone) \"RAPID KILL\"", ScreenDump.Text());
    }

    [Fact]
    public void ABossFightsInPhasesEachWaitingForItsGunnerToDie()
    {
        // Built inline rather than with LoadZone. The zone has an empty action message and the
        // cover. Its boss has two phases, each showing one gunner and waiting on his death. The
        // empty third argument gives no prefabs. The fourth gives boss_main, whose events start
        // phase 0 at 0.5 s and phase 1 at 1.5 s.
        Load(Cover + "," + """
            { "id": "zone", "name": "Zone", "components": [ { "type": "CharlieZone", "fields": { "actionMessage": "", "relateCoverObjects": [ { "ref": "cover" } ] } } ] },
            { "name": "ZoneTrigger", "parent": "zone", "layer": "CharlieTrigger", "position": [16.5, 1, 0], "components": [
                { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [27, 4, 2] } }, { "type": "CharlieTrigger" } ] },
            { "id": "bossSet", "name": "BossSet", "parent": "zone", "components": [ { "type": "CharlieSet" } ] },
            { "id": "boss", "name": "Boss", "parent": "bossSet", "components": [ { "type": "Animation", "fields": { "playAutomatically": false } },
                { "type": "MultiPhaseBossController", "fields": { "phases": [ { "ref": "phase1" }, { "ref": "phase2" } ], "mainAnimation": { "ref": "bossMain" } } } ] },
            { "id": "phase1", "name": "Phase1", "parent": "boss", "components": [ { "type": "BossPhase", "fields": { "animatedPhaseComponents": [ { "ref": "gunner1" } ], "phaseKillGoals": [ { "ref": "gunner1" } ] } } ] },
            { "id": "phase2", "name": "Phase2", "parent": "boss", "components": [ { "type": "BossPhase", "fields": { "animatedPhaseComponents": [ { "ref": "gunner2" } ], "phaseKillGoals": [ { "ref": "gunner2" } ] } } ] },
            { "id": "gunner1", "name": "Gunner1", "tag": "Charlie", "layer": 13, "parent": "boss", "position": [12, 1, 3], "components": [
                { "type": "BoxCollider", "fields": { "size": [0.8, 2, 0.8] } }, { "type": "Shootable" }, { "type": "Health", "fields": { "maxHealth": 10, "startingHealth": 10 } },
                { "type": "Animation", "fields": { "playAutomatically": false } }, { "type": "CharlieAnimation", "fields": { "stopSpawn": true } } ] },
            { "id": "gunner2", "name": "Gunner2", "tag": "Charlie", "layer": 13, "parent": "boss", "position": [14, 1, 3], "components": [
                { "type": "BoxCollider", "fields": { "size": [0.8, 2, 0.8] } }, { "type": "Shootable" }, { "type": "Health", "fields": { "maxHealth": 10, "startingHealth": 10 } },
                { "type": "Animation", "fields": { "playAutomatically": false } }, { "type": "CharlieAnimation", "fields": { "stopSpawn": true } } ] }
            """, "", """
            { "id": "bossMain", "asset": "AnimationClip", "name": "boss_main", "length": 3, "events": [
                { "time": 0.5, "functionName": "StartPhase", "intParameter": 0 }, { "time": 1.5, "functionName": "StartPhase", "intParameter": 1 } ] }
            """);
        GameObject boss = GameObject.Find("BossSet").transform.FindChild("Boss").gameObject, gunner1 = boss.transform.FindChild("Gunner1").gameObject,
            gunner2 = boss.transform.FindChild("Gunner2").gameObject;
        Engine.Seconds(2f);                                            // the zone entered, the boss on, phase 1
        Assert.True(gunner1.activeSelf);
        Assert.False(gunner2.activeSelf);
        // At 4 s the 1.5 s StartPhase 1 event has long passed, yet gunner2 is still off, so a
        // phase waits for the previous phase's kill goals.
        Engine.Seconds(2f);
        Assert.False(gunner2.activeSelf);                              // phase 2 waits for phase 1's gunner

        Tap(OnScreen(gunner1.transform.position));
        Assert.False(gunner1.GetComponent<Health>().Alive());
        // Phase 2 starts within 1.2 s of gunner1's death. The hero stays in cover between phases
        // because the zone is not yet clear.
        Engine.Seconds(1.2f);
        Assert.True(gunner2.activeSelf);                               // on to phase 2
        Assert.Equal(PlayerMovement.MovementState.Cover, Movement.State);
        Tap(OnScreen(gunner2.transform.position));
        Engine.Seconds(0.5f);
        // Gunner2 was the last phase's only kill goal, so the boss set and with it the zone are
        // finished.
        Assert.Equal(PlayerMovement.MovementState.Run, Movement.State);   // the boss set done, the zone is clear
        Assert.Empty(Engine.Errors);
    }
}
