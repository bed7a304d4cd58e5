/*
 * Drives the level world through touches and checks how the hero's guns answer them: a tap on a
 * shootable target fires at it, a held touch keeps firing until the clip runs dry, and lifting the
 * finger reloads. Each test loads a small level, turns a world position into a screen point with
 * OnScreen, then advances the engine by frames or seconds before reading component state or the
 * HUD text from ScreenDump. Store items equipped by default replace the starting pistol, and every
 * test ends by checking that the engine logged no errors.
 */
using System.Reflection;
using UnityEngine;
using Vectrosity;
using Xunit;

/// <summary>Job 11: a touch aims and fires the hero's gun at what it shows; shots, reloads, ballistic weapons and grenades.</summary>
public class ShootingTests : LevelWorld
{
    /// <summary>
    /// A 1 x 2 x 1 box on layer 14 at x = 12 with 20 health; its hits count towards accuracy, and
    /// the Deactivate death option switches it off when it dies.
    /// </summary>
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
        // One tap fires one pistol round: 20 health minus 10 leaves 10, the clip drops from 12 to
        // 11, and one hit from one shot gives 100 accuracy.
        Tap(OnScreen(crate.transform.position));
        Assert.Equal(10f, crate.GetComponent<Health>().HealthPoints);      // a level 0 pistol does 10
        Assert.Contains("Menus/HUD/Clip \"11\"", ScreenDump.Text());
        Assert.Contains("Menus/HUD/Reserve \"inf\"", ScreenDump.Text());
        Assert.Equal(100, GameObject.Find("Accuracy").GetComponent<AccuracyCounter>().GetAccuracy());

        // The second tap comes 0.4 s later and brings the crate from 10 to 0; the extra frame lets
        // the Deactivate death switch it off before the check.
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
        // A store holding one magnum that is equipped by default makes it the starting gun in
        // place of the pistol.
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
        // Lifting the finger starts the reload; half a second later the clip holds 2 and the
        // reserve is spent.
        Input.TouchUp(0);
        Engine.Seconds(0.5f);
        Assert.Contains("Menus/HUD/Clip \"2\"", ScreenDump.Text());
        Assert.Contains("Menus/HUD/Reserve \"0\"", ScreenDump.Text());

        // Holding again fires the last two rounds; with clip and reserve both empty the hero
        // changes to the pistol, which is announced and comes with a full clip.
        Hold(crate, 0.5f);
        Engine.Seconds(0.5f);
        Assert.Equal("PISTOL", shooting.CurrentGun.displayName);
        Assert.Contains("InfoMessage/Text \"PISTOL\"", ScreenDump.Text());
        Assert.Contains("Menus/HUD/Clip \"12\"", ScreenDump.Text());     // a full clip of the pistol's endless ammo
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABazookaRocketFliesToTheTargetAndItsBlastDestroysIt()
    {
        MakeStore(("bazooka", 1));
        Equip(Store.GetStoreItem("bazooka"), Equipment.EquipmentType.Weapon, "Weapons/Bazooka").equippedByDefault = true;
        Load(Crate);
        GameObject crate = GameObject.Find("Crate");
        Tap(OnScreen(crate.transform.position));
        // The rocket is a spawned object that travels: right after the tap it is still short of x
        // = 6, well before the crate at x = 12, so the crate is untouched.
        GameObject rocket = GameObject.Find("Rocket(Clone)");
        Assert.True(rocket.transform.position.x < 6f);
        Assert.Equal(20f, crate.GetComponent<Health>().HealthPoints);      // not yet
        // Within 0.8 s the rocket reaches the crate and is switched off, and its blast takes all
        // 20 of the crate's health.
        Engine.Seconds(0.8f);
        Assert.False(rocket.activeSelf);
        Assert.False(crate.activeSelf);
        Assert.Contains("Menus/HUD/Clip \"3\"", ScreenDump.Text());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AShotGrenadePickupPutsAGrenadeInHandThatATouchThrowsAtTheTarget()
    {
        // The hero runs into the Cover trigger at x = 6; the pickup and the crate are shootable
        // objects on layer 14, and this crate's hits do not count towards accuracy.
        Load("""
            { "name": "Cover", "position": [6, 1, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [1, 3, 4] } },
                                                                       { "type": "Cover", "fields": { "coverAnimations": { "ref": "coverSet" } } } ] },
            { "name": "GrenadePickup", "layer": 14, "position": [9, 1, 2], "components": [ { "type": "BoxCollider", "fields": { "size": [0.6, 0.6, 0.6] } },
                { "type": "Shootable" }, { "type": "PickupGrenade" } ] },
            { "name": "Crate", "layer": 14, "position": [14, 1, 3], "components": [ { "type": "BoxCollider", "fields": { "size": [1, 2, 1] } },
                { "type": "Shootable" }, { "type": "Health", "fields": { "maxHealth": 20, "startingHealth": 20, "deathOption": "Deactivate" } } ] }
            """);
        Engine.Seconds(2.5f);                          // in cover
        PlayerShooting shooting = hero.GetComponent<PlayerShooting>();
        PlayersGrenade grenade = hero.GetComponent<PlayersGrenade>();
        // Shooting the pickup puts a grenade in hand, which disables shooting and hides the
        // current gun until the grenade is thrown.
        Tap(OnScreen(GameObject.Find("GrenadePickup").transform.position));
        Assert.True(grenade.IsHoldingGrenade());
        Assert.False(shooting.enabled);
        Assert.False(shooting.CurrentGun.gameObject.activeSelf);       // the gun is put away

        GameObject crate = GameObject.Find("Crate");
        Tap(OnScreen(crate.transform.position));
        Assert.False(grenade.IsHoldingGrenade());
        Engine.Seconds(1f);                                            // the flight and the fuse
        Assert.False(crate.activeSelf);
        Assert.True(shooting.enabled);                                 // the gun is back
        Assert.True(shooting.CurrentGun.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AGrenadePickupAtTheScreensEdgeIsRefusedOnTheRunAndTakenInCover()
    {
        Load("""
            { "name": "Cover", "position": [6, 1, 0], "components": [ { "type": "BoxCollider", "fields": { "isTrigger": true, "size": [1, 3, 4] } },
                                                                       { "type": "Cover", "fields": { "coverAnimations": { "ref": "coverSet" } } } ] },
            { "name": "EdgeGrenade", "position": [40, 1, 2], "components": [ { "type": "PickupGrenade", "fields": { "autoScreenEdgePickup": true } } ] }
            """);
        // The edge pickup has no collider and sits at x = 40, so only its autoScreenEdgePickup
        // flag can hand it over.
        PlayersGrenade grenade = hero.GetComponent<PlayersGrenade>();
        Engine.Frame();
        Assert.Equal(PlayerMovement.MovementState.Run, Movement.State);
        Assert.False(grenade.IsHoldingGrenade());
        Engine.Seconds(2.5f);                          // in cover
        Assert.True(grenade.IsHoldingGrenade());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALevelWithoutAnAccuracyCounterStillShoots()
    {
        // Load is given a fragment to remove from the level so that no object carries the
        // AccuracyCounter tag; the shot must still land and do its 10 damage.
        Load(Crate, cut: "\"tag\": \"AccuracyCounter\", ");
        Assert.Null(GameObject.FindWithTag("AccuracyCounter"));
        GameObject crate = GameObject.Find("Crate");
        Tap(OnScreen(crate.transform.position));
        Assert.Equal(10f, crate.GetComponent<Health>().HealthPoints);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EachShotDrawsATracerFromTheMuzzleToWhereItHitThatFadesAway()
    {
        Load(Crate);
        GameObject crate = GameObject.Find("Crate");
        SharedBulletTracer tracer = Find<SharedBulletTracer>("PistolTracer(Clone)");
        // The tracer keeps its line in a private field, so the test reads it by reflection from
        // the spawned pistol tracer.
        VectorLine line = (VectorLine)typeof(SharedBulletTracer).GetField("vectorLine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tracer);
        Assert.False(line.vectorObject.activeSelf);
        Input.TouchDown(0, OnScreen(crate.transform.position));
        Engine.Frame();
        Assert.True(line.vectorObject.activeSelf);
        Vector3 muzzle = hero.GetComponent<PlayerShooting>().CurrentGun.MuzzleFlashNode.position;
        // The search skips points at (-1000, -1000, -1000); the first other point must match the
        // muzzle to one decimal place, and the point nine further on must lie within 0.01 of the
        // crate's bounds, as 1e-4 is that distance squared.
        int first = System.Array.FindIndex(line.points3, p => p != new Vector3(-1000f, -1000f, -1000f));
        Assert.Equal(0f, Vector3.Distance(muzzle, line.points3[first]), 1);
        Assert.True(crate.collider.bounds.SqrDistance(line.points3[first + 9]) < 1e-4f);   // ends on the crate
        Input.TouchUp(0);
        // After the finger lifts, 0.6 s is enough for the trace to fade and its line object to be
        // switched off.
        Engine.Seconds(0.6f);
        Assert.False(line.vectorObject.activeSelf);
    }
}
