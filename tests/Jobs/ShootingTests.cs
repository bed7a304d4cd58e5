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
        Assert.Contains("Menus/HUD/Reserve \"inf\"", ScreenDump.Text());
        Assert.Equal(100, GameObject.Find("Accuracy").GetComponent<AccuracyCounter>().GetAccuracy());

        Engine.Seconds(0.4f);
        Tap(OnScreen(crate.transform.position));
        Engine.Frame();
        Assert.False(crate.activeSelf);
        Assert.Contains("Menus/HUD/Clip \"10\"", ScreenDump.Text());
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Holds a finger on a point for a while, then lifts it.</summary>
    static void Hold(Vector3 world, float seconds)
    {
        Input.TouchDown(0, OnScreen(world));
        Engine.Seconds(seconds);
        Input.TouchUp(0);
        Engine.Frame();
    }

    [Fact]
    public void AnEmptyClipReloadsWhenTheFingerLiftsAndAGunOutOfAmmoGivesWayToThePistol()
    {
        MakeStore(("magnum", 1));
        Equip(Store.GetStoreItem("magnum"), Equipment.EquipmentType.Weapon, "Weapons/Magnum").equippedByDefault = true;
        Load(Crate);
        Vector3 crate = GameObject.Find("Crate").transform.position;
        PlayerShooting shooting = hero.GetComponent<PlayerShooting>();
        Assert.Equal("MAGNUM", shooting.CurrentGun.displayName);

        Input.TouchDown(0, OnScreen(crate));
        Engine.Seconds(0.5f);                          // two rounds, then the empty clip clicks
        Assert.Contains("InfoMessage/Text \"RELOAD\"", ScreenDump.Text());
        Assert.Contains("Menus/HUD/Clip \"0\"", ScreenDump.Text());
        Input.TouchUp(0);
        Engine.Seconds(0.5f);
        Assert.Contains("Menus/HUD/Clip \"2\"", ScreenDump.Text());
        Assert.Contains("Menus/HUD/Reserve \"0\"", ScreenDump.Text());

        Hold(crate, 0.5f);
        Engine.Seconds(0.5f);
        Assert.Equal("PISTOL", shooting.CurrentGun.displayName);
        Assert.Contains("InfoMessage/Text \"PISTOL\"", ScreenDump.Text());
        Assert.Contains("Menus/HUD/Clip \"12\"", ScreenDump.Text());     // a full clip of the pistol's endless ammo
        Assert.Empty(Engine.Errors);
    }
}
