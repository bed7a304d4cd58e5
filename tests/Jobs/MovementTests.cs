using UnityEngine;
using Xunit;

/// <summary>Job 10: the hero runs, takes cover, jumps, climbs and respawns.</summary>
public class MovementTests : LevelWorld
{
    const string CoverAt6 = """
        { "name": "Cover", "position": [6, 1, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [1, 3, 4] } },
                                                                   { "type": "Cover", "fields": { "coverAnimations": { "ref": "coverSet" } } } ] }
        """;

    [Fact]
    public void TheHeroRunsIntoCoverStopsAndRunsOnWhenTold()
    {
        Load(CoverAt6);
        TextMesh label = Find<TextMesh>("ActionButton");
        Engine.Seconds(0.5f);
        Assert.True(Movement.State == PlayerMovement.MovementState.Run);
        Assert.InRange(hero.rigidbody.velocity.x, 3.9f, 4.1f);

        Engine.Seconds(2.5f);
        Assert.Equal(PlayerMovement.MovementState.Cover, Movement.State);
        float stoppedAt = hero.transform.position.x;
        Assert.InRange(stoppedAt, 5.2f, 6.5f);
        Assert.Equal("Run", label.text);
        Engine.Seconds(1f);
        Assert.Equal(stoppedAt, hero.transform.position.x, 2);

        Movement.Run();                                // the HUD's run button
        Engine.Seconds(1f);
        Assert.Equal(PlayerMovement.MovementState.Run, Movement.State);
        Assert.True(hero.transform.position.x > stoppedAt + 3f);
        Assert.Equal("Jump", label.text);
        Assert.Empty(Engine.Errors);
    }
}
