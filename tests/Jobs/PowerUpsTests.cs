/*
 * Checks the consumable power-ups on the HUD. Held grants a store item by its id, and StartLevel
 * builds level data, the hero and the power-up HUD. Pressing a ConsumableItemHUDButton spends one
 * item and starts its effect, and the effect's countdown shows on the button's Timer text. Time
 * advances with Engine.Seconds, except for hero time, which counts real time and is stepped with
 * Engine.Frames.
 */
using UnityEngine;
using Xunit;

public class PowerUpsTests : GameplayJobsWorld
{
    /// <summary>
    /// Gifts the given quantity of the item and returns it, so a test can read how many remain
    /// after spending one.
    /// </summary>
    static StoreItem Held(string id, int quantity)
    {
        StoreItem item = Store.GetStoreItem(id);
        item.Gift(false, quantity);                                      // as a reward or a purchase grants it
        return item;
    }

    static void StartLevel()
    {
        // Level data is made first, so that Initialiser, the hero and the HUD all start inside a
        // level. One frame then lets them start.
        MissingClassesTests.MakeLevelData(8, 4);
        Initialiser();
        Spawn("Hero/Hero.json");
        Spawn("Hud/PowerUps.json");
        Engine.Frame();
    }

    [Fact]
    public void PressingTheAirStrikeButtonSpendsOneAndBombsFallUntilItsTimeIsUp()
    {
        StartLevel();
        StoreItem item = Held("air_strike_1", 1);
        Engine.Frame();
        // The button's Count text shows the 1 held.
        Assert.Equal("1", Text("AirStrikeButton/Count"));
        ConsumableItemHUDButton button = Find<ConsumableItemHUDButton>("AirStrikeButton");
        button.Pressed();                                                // the HUD button's invoker
        // Pressing the button spends the one held at once, before any bomb falls.
        Assert.Equal(0, item.GetQuantity());
        Assert.True(Find<AudioSource>("AirStrikeButton").isPlaying);
        Engine.Seconds(0.5f);
        // Half a second in, 3 bombs have fallen and the timer shows 1 s left. A second later both
        // the timer and the count are hidden.
        Assert.Equal(3, Count("Bomb(Clone)"));
        Assert.Equal("1", Text("AirStrikeButton/Timer"));
        Engine.Seconds(1f);
        Assert.False(Find<Renderer>("AirStrikeButton/Timer").enabled);
        Assert.False(Find<Renderer>("AirStrikeButton/Count").enabled);  // none left
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithNoneHeldInALevelThePowerUpButtonPausesAndOpensTheStore()
    {
        Spawn("Hud/PowerUps.json", true);
        EnterLevel(6, """{ "objects": [] }""");
        Engine.Frame();
        // With none held, pressing hero time replaces the HUD with the Store menu and pauses the
        // game at a timeScale of 0.
        Find<ConsumableItemHUDButton>("Menus/HUD/HeroTimeButton").Pressed();
        Engine.Frame();
        Assert.Equal("Store", CurrentMenu());
        Assert.Null(GameObject.Find("Menus/HUD"));
        Assert.True(PauseGameControl.Paused);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void HeroTimeSlowsTheGameAndItsMusicForTwentySecondsOfRealTime()
    {
        StartLevel();
        Held("hero_time_1", 1);
        Engine.Frame();
        Find<ConsumableItemHUDButton>("HeroTimeButton").Pressed();
        Engine.Frames(40);                                               // frames of real time: a second and a third
        Assert.Equal(0.2f, Time.timeScale, 3);
        Assert.Equal("HeroMusic", Find<MusicController>("Music").musicSource.clip.name);
        Assert.True(Find<PlayerShooting>("Hero").HeroTimeActive());
        // 40 frames is a second and a third of real time, which puts the rate at 30 frames a
        // second, so 19 of the twenty seconds remain. Later, 590 frames (19.7 s) is still inside
        // the effect and 620 frames (20.7 s) is past it, when timeScale returns to 1.
        Assert.Equal("19", Text("HeroTimeButton/Timer"));
        Engine.Frames(550);
        Assert.True(Find<PlayerShooting>("Hero").HeroTimeActive());
        Engine.Frames(30);
        Assert.False(Find<PlayerShooting>("Hero").HeroTimeActive());
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RoboMayhemMakesTheHeroInvincibleInRoboArmourUntilItsTimeIsUp()
    {
        StartLevel();
        Held("robo_mayhem_1", 1);
        Engine.Frame();
        Find<ConsumableItemHUDButton>("RoboMayhemButton").Pressed();
        Health hero = Find<Health>("Hero");
        PlayerArmourController armour = Find<PlayerArmourController>("Hero");
        // Invincible is held at 1 for the whole effect: it is still set at 19.5 s and cleared by
        // 20.5 s.
        Assert.Equal(1f, hero.invincible);
        Assert.True(armour.RoboKevlarActive());
        Assert.True(Find<Footsteps>("Hero/RoboFootsteps").enabled);
        Engine.Seconds(19.5f);
        Assert.Equal(1f, hero.invincible);
        Engine.Seconds(1f);
        Assert.Equal(0f, hero.invincible);
        Assert.False(armour.RoboKevlarActive());
        Assert.True(armour.HasKevlar());                                 // the kevlar it put on stays
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APowerUpPickupSetsOffItsPowerUpWithoutSpendingOneHeld()
    {
        StartLevel();
        // The crate's ConsumableItemTrigger names AirStrikeButton as its childName. Shooting the
        // crate therefore sets off that button's air strike.
        Spawn("""
            { "objects": [ { "name": "AirStrikeCrate", "components": [ { "type": "SphereCollider" }, { "type": "Shootable" }, { "type": "PickupItem" },
                               { "type": "ConsumableItemTrigger", "fields": { "childName": "AirStrikeButton" } } ] } ] }
            """);
        StoreItem item = Held("air_strike_1", 1);
        Engine.Frame();
        Find<Shootable>("AirStrikeCrate").Shot(new Shootable.OnShotParameters());
        Engine.Seconds(0.5f);
        Assert.Equal(3, Count("Bomb(Clone)"));
        // The crate set off the same 3 bombs as the button does, while the 1 item held stays
        // unspent.
        Assert.Equal(1, item.GetQuantity());
    }
}
