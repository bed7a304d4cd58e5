using UnityEngine;
using Xunit;

/// <summary>Job 11: a touch aims and fires the hero's gun at what it shows; shots, reloads, ballistic weapons and grenades.</summary>
public class ShootingTests : LevelWorld
{
    const string Crate = """
        { "name": "Crate", "layer": 14, "position": [12, 1, 0], "components": [ { "type": "BoxCollider", "fields": { "size": [1, 2, 1] } },
            { "type": "Shootable", "fields": { "countTowardsAccuracy": true } },
            { "type": "Health", "fields": { "maxHealth": 20, "startingHealth": 20, "deathOption": "Deactivate" } } ] }
        """;

    [Fact]
    public void TappingATargetFiresThePistolUntilTheTargetDies()
    {
        Load(Crate);
        GameObject crate = GameObject.Find("Crate");
        Tap(OnScreen(crate.transform.position));
        Assert.Equal(10f, crate.GetComponent<Health>().HealthPoints);      // a level 0 pistol does 10
        Assert.Contains("Menus/HUD/Clip \"11\"", ScreenDump.Text());
        Assert.Equal(100, GameObject.Find("Accuracy").GetComponent<AccuracyCounter>().GetAccuracy());

        Engine.Seconds(0.4f);
        Tap(OnScreen(crate.transform.position));
        Engine.Frame();
        Assert.False(crate.activeSelf);
        Assert.Contains("Menus/HUD/Clip \"10\"", ScreenDump.Text());
        Assert.Empty(Engine.Errors);
    }
}
