using UnityEngine;
using Xunit;

/// <summary>Job 9: the chopper drops the hero, the saved outfit is put on, the HUD comes up and the level's name is shown.</summary>
public class LevelStartTests : LevelWorld
{
    const string Chopper = """
        { "id": "chopper", "name": "Chopper", "position": [0, 8, 0], "components": [
            { "type": "Animation", "fields": { "clip": { "ref": "arrive" }, "clips": [ { "ref": "arrive" }, { "ref": "flyAway" } ] } },
            { "type": "ChopperDropOff", "fields": { "chopperFlyAwayAnimation": { "ref": "flyAway" } } } ] },
        { "name": "CameraAttachNode", "parent": "chopper" },
        { "name": "HeroAttatchPoint", "parent": "chopper" }
        """;
    const string ChopperClips = """
        { "asset": "AnimationClip", "id": "arrive", "name": "chopper_arrive", "length": 2, "events": [ { "time": 1.5, "functionName": "OnChopperDropOff" } ] },
        { "asset": "AnimationClip", "id": "flyAway", "name": "chopper_fly_away", "length": 1 }
        """;

    [Fact]
    public void TheChopperDropsTheHeroInHisSavedOutfitWithTheLevelNameShownAndTheHudUp()
    {
        PlayerPrefs.SetInt("TaoZhuangNumber", 2);
        MakeStore(("camo_desert", 1), ("air_strike_1", 0), ("bonus_bullets_1", 0), ("robo_mayhem_1", 0), ("hero_time_1", 0));
        Equipment camo = Equip(Store.GetStoreItem("camo_desert"), Equipment.EquipmentType.Kevlar, "Outfits/CamoDesert");
        MakeLevelData();
        Load(Chopper, assets: ChopperClips);

        Engine.Seconds(0.2f);                          // ChopperDropOff asks for the message to go 0.1 s in: it stays for its slide on
        SlideOnOff message = Find<SlideOnOff>("InfoMessage");
        Assert.Contains("InfoMessage/Text \"LEVEL 3\"", ScreenDump.Text());
        Assert.True(message.OnScreen());
        Assert.Equal("HUDPauseOnly", CurrentMenu());
        Assert.Same(camo, Equipment.GetEquippedEquipment(Equipment.EquipmentType.Kevlar));
        Assert.False(Movement.enabled);

        Engine.Seconds(2f);                            // the drop-off event at 1.5 s, the HUD 0.5 s later
        Assert.False(message.OnScreen());              // slid off
        Assert.Equal("HUD", CurrentMenu());
        Assert.Equal(PlayerMovement.MovementState.Run, Movement.State);
        Assert.True(hero.rigidbody.velocity.x > 3f);
        Engine.Seconds(1.1f);
        Assert.False(GameObject.Find("Chopper"));      // flown away
        Assert.Equal(2, PlayerPrefs.GetInt("TaoZhuangNumber"));
        Assert.Empty(Engine.Errors);
    }
}
