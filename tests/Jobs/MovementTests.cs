/*
 * Drives the hero through a built level and checks his movement state, rigidbody and position.
 * Load adds extra JSON objects to the level, and Engine.Seconds and Engine.Frame advance simulated
 * time between checks. Touches go through Input.TouchDown and TouchUp, and most tests end by
 * requiring Engine.Errors to be empty. Each test adds its own layout: a cover trigger, a climb
 * trigger with a ledge, or a mud patch, a checkpoint and spikes. The speed checks rest on a run
 * speed of about 4 units a second, which the first test pins down.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 10: the hero runs, takes cover, jumps, climbs and respawns.</summary>
public class MovementTests : LevelWorld
{
    /// <summary>
    /// The trigger box is 1 wide and centred at x 6, so it spans x 5.5 to 6.5. The stop position
    /// below is checked against a range around it.
    /// </summary>
    const string CoverAt6 = """
        { "name": "Cover", "position": [6, 1, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [1, 3, 4] } },
                                                                   { "type": "Cover", "fields": { "coverAnimations": { "ref": "coverSet" } } } ] }
        """;

    [Fact]
    public void TheHeroRunsIntoCoverStopsAndRunsOnWhenTold()
    {
        Load(CoverAt6);
        TextMesh label = Find<TextMesh>("ActionButton");
        // Half a second in, the hero has reached his running speed. The later speed checks in
        // these tests reuse the figure of 4 units a second.
        Engine.Seconds(0.5f);
        Assert.Equal(PlayerMovement.MovementState.Run, Movement.State);
        Assert.InRange(hero.rigidbody.velocity.x, 3.9f, 4.1f);

        // By 3 s in total he has met the cover trigger. The range 5.2 to 6.5 allows him to stop a
        // little before the box or inside it.
        Engine.Seconds(2.5f);
        Assert.Equal(PlayerMovement.MovementState.Cover, Movement.State);
        float stoppedAt = hero.transform.position.x;
        Assert.InRange(stoppedAt, 5.2f, 6.5f);
        // In cover the action button offers Run. Once he is running again it offers Jump.
        Assert.Equal("Run", label.text);
        // A further second with the position unchanged to 2 decimal places shows that cover holds
        // him still rather than slowing him.
        Engine.Seconds(1f);
        Assert.Equal(stoppedAt, hero.transform.position.x, 2);

        Movement.Run();                                // the HUD's run button
        Engine.Seconds(1f);
        Assert.Equal(PlayerMovement.MovementState.Run, Movement.State);
        // More than 3 units in one second is only reached when he is back at close to the full
        // speed of 4 after leaving cover.
        Assert.True(hero.transform.position.x > stoppedAt + 3f);
        Assert.Equal("Jump", label.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATwoFingerTapJumpsFromTheGroundButNotAgainInTheAir()
    {
        Load();
        Engine.Seconds(0.3f);
        // Two touches put down in the same frame and then lifted together form the two-finger tap
        // that makes the hero jump.
        Input.TouchDown(0, new Vector2(100, 100));
        Input.TouchDown(1, new Vector2(200, 100));
        Engine.Frame();
        Input.TouchUp(0);
        Input.TouchUp(1);
        Engine.Seconds(0.3f);
        Assert.True(Movement.Jumped);
        Assert.True(hero.transform.position.y > 2.5f);
        // The upward speed is kept for the next check. After one more frame with a second tap it
        // has only fallen, so no second push was given in the air.
        float rising = hero.rigidbody.velocity.y;

        Input.TouchDown(0, new Vector2(100, 100));
        Input.TouchDown(1, new Vector2(200, 100));
        Engine.Frame();
        Assert.True(hero.rigidbody.velocity.y < rising);               // no second push in the air
        Input.TouchUp(0);
        Input.TouchUp(1);
        Engine.Seconds(1.5f);
        // After 1.5 s more he is back down with Jumped cleared. A resting height of 1 is where he
        // stands on the ground.
        Assert.False(Movement.Jumped);                                 // landed
        Assert.Equal(1f, hero.transform.position.y, 1);
    }

    [Fact]
    public void AClimbTriggerLiftsTheHeroOntoTheLedgeAndHeRunsOn()
    {
        // The ledge box is centred at (20, 1) with size 20 by 2, so it spans x 10 to 30 with its
        // top at y 2. The climb trigger spans x 8.5 to 9.5. Its attach point Top is a child at
        // local (1.5, 2), which is (10.5, 3) in world space, on the ledge.
        Load("""
            { "name": "Ledge", "position": [20, 1, 0], "components": [ { "type": "BoxCollider", "fields": { "size": [20, 2, 4] } }, { "type": "Ground" } ] },
            { "id": "climb", "name": "Climb", "position": [9, 1, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [1, 2, 2] } },
                { "type": "ClimbTrigger", "fields": { "attachPoint": { "ref": "top" } } } ] },
            { "id": "top", "name": "Top", "parent": "climb", "position": [1.5, 2, 0] }
            """);
        // 2.2 s of running brings him into the climb trigger. The climb clip is then playing on
        // his PlayerAnimation's animation node.
        Engine.Seconds(2.2f);
        Assert.True(Movement.IsClimbing());
        Assert.True(hero.GetComponent<PlayerAnimation>().animationNode.IsPlaying("climb"));
        Engine.Seconds(1f);
        Assert.False(Movement.IsClimbing());
        // A height of 3 matches the attach point. Being past x 11 means he ran on from 10.5 once
        // the climb ended.
        Assert.Equal(3f, hero.transform.position.y, 1);                // on top of the ledge
        Assert.True(hero.transform.position.x > 11f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATrapThatDoesNotKillSendsTheHeroBackToTheCheckpointAtFullSpeed()
    {
        // The checkpoint's Spawn has usePlayerPosition false, so the respawn uses the checkpoint's
        // own x of 2.5. The mud sits on the way to it, and the spikes further on at x 8 hit with
        // the Spikes damage type.
        Load("""
            { "name": "Checkpoint", "position": [2.5, 1, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [0.5, 2, 2] } },
                { "type": "Spawn", "fields": { "spawnParameters": { "usePlayerPosition": false } } } ] },
            { "name": "Mud", "position": [1, 1, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [0.5, 2, 2] } },
                { "type": "SpeedModifier", "fields": { "speedModifier": 0.5 } } ] },
            { "name": "Spikes", "position": [8, 0.5, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [1, 1, 2] } },
                { "type": "KillPlayerOnContact", "fields": { "deathAnimation": { "ref": "runSet" }, "damageType": "Spikes" } } ] }
            """);
        Health health = hero.GetComponent<Health>();
        health.maxHealth = 6;                          // armour: the spikes' 3 damage leaves him alive
        health.Heal(3);
        Engine.Seconds(1.3f);
        // The mud's speedModifier of 0.5 times the run speed of 4 gives the 2 checked here.
        Assert.Equal(2f, hero.rigidbody.velocity.x, 1);                // slowed in the mud
        Engine.Seconds(3.6f);                                          // the spikes, the death animation, back at the checkpoint
        // Health of 3 left shows the hit did not kill him. He was still put back at the
        // checkpoint, in the Static state, after the death animation.
        Assert.Equal(3f, health.HealthPoints);
        Assert.Equal(PlayerMovement.MovementState.Static, Movement.State);
        Assert.Equal(2.5f, hero.transform.position.x, 1);
        Engine.Seconds(1.2f);                                          // the respawn animation, then on
        // Once the respawn animation is over he runs at the full 4 again, so the mud's slowdown
        // was not carried over the respawn.
        Assert.Equal(PlayerMovement.MovementState.Run, Movement.State);
        Assert.Equal(4f, hero.rigidbody.velocity.x, 1);
        Assert.Empty(Engine.Errors);
    }
}
