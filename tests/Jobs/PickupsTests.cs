/*
 * Checks coin, armour and bonus pickups. Spawn builds a level from JSON objects and prefabs: a
 * wallet, a hero, a camera, and two enemies. Charlie drops one coin through DropGun, and the
 * paratrooper drops coins through DropPowerUp. Shooting an enemy's body makes it drop its coins,
 * and shooting a coin collects it. A collected coin spawns a CoinPickedUp effect, and its value
 * reaches the Wallet only once that effect has flown to the counter. Wallet.onCoinsAdded lets a
 * test record when each payment arrives and how much it was.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupsTests : GameplayJobsWorld
{
    // The hero, the camera, the wallet and an enemy that drops what it carries when killed; a coin worth 5
    // whose pickup effect flies to the coin counter.
    const string Level = """
        { "objects": [ { "name": "ObjectPoolManager", "components": [ { "type": "ObjectPoolManager" } ] },
                       { "name": "DeltaRealtime", "components": [ { "type": "DeltaRealtimeUpdater" } ] },
                       { "name": "Wallet", "components": [ { "type": "Wallet" } ] },
                       { "name": "Hero", "tag": "Player", "components": [ { "type": "Health", "fields": { "deathOption": "Nothing" } } ] },
                       { "name": "Camera", "tag": "MainCamera", "position": [0, 0, -10], "components": [ { "type": "Camera" } ] },
                       { "id": "charlie", "name": "Charlie", "position": [0, 0, 10], "components": [ { "type": "Health", "fields": { "deathDelayAddition": 1 } },
                           { "type": "DropGun", "fields": { "dropOnDeath": true, "dropCoin": { "ref": "coin" }, "dropOffset": [0, 1, 0] } } ] },
                       { "name": "Body", "parent": "charlie", "components": [ { "type": "Shootable" } ] },
                       { "id": "para", "name": "Paratrooper", "position": [5, 0, 10], "components": [ { "type": "Health", "fields": { "deathDelayAddition": 1 } },
                           { "type": "DropPowerUp", "fields": { "dropOnDeath": true, "autoPickupCoinsOverride": true, "coin": { "ref": "coin" },
                                                                "powerUps": [ { "powerUp": { "ref": "coin" }, "chance": 1, "quantity": 2 } ] } } ] },
                       { "name": "Body", "parent": "para", "components": [ { "type": "Shootable" } ] } ],
          "prefabs": [ { "id": "coin", "name": "Coin", "components": [ { "type": "SphereCollider" }, { "type": "Shootable" },
                           { "type": "PickupBonusCoinSingle", "fields": { "coinValue": 5, "autoPickup": true, "pickupEffect": { "ref": "fx" }, "renderers": [ { "ref": "coinSprite" } ] } } ] },
                       { "id": "coinSprite", "name": "Sprite", "parent": "coin", "components": [ { "type": "MeshRenderer" } ] },
                       { "id": "fx", "name": "CoinFx", "components": [ { "type": "CoinPickedUp", "fields": { "collectNode": { "ref": "fxSprite" } } } ] },
                       { "id": "fxSprite", "name": "Sprite", "parent": "fx", "components": [ { "type": "MeshRenderer" } ] } ] }
        """;

    /// <summary>
    /// Calls Shot on the Shootable found at the given path, using default shot parameters.
    /// </summary>
    static void Shoot(string path) { Find<Shootable>(path).Shot(new Shootable.OnShotParameters()); }

    [Fact]
    public void AKilledEnemyDropsACoin_ShootingItCollectsItAndItsValueFliesIntoTheWallet()
    {
        Spawn(Level);
        Engine.Frame();
        // Charlie sits at (0, 0, 10) and drops with an offset of (0, 1, 0), so one frame later the
        // coin clone appears at (0, 1, 10).
        Shoot("Charlie/Body");
        Engine.Frame();
        GameObject coin = GameObject.Find("Coin(Clone)");
        Assert.Equal(new Vector3(0f, 1f, 10f), coin.transform.position);
        Shoot("Coin(Clone)");
        // Shooting the coin hides its sprite at once. The wallet still reads 0 until the pickup
        // effect has flown to the counter, half a second later.
        Assert.False(coin.transform.FindChild("Sprite").gameObject.activeSelf);
        Assert.Equal(0, Wallet.GetCoins());
        Engine.Seconds(0.5f);
        Assert.Equal(5, Wallet.GetCoins());
        Assert.Null(GameObject.Find("CoinFx(Clone)"));                    // arrived and put away
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MintedEnemyCoinsAreCollectedOneAfterAnotherWithoutAShot()
    {
        Spawn(Level);
        Wallet.ActivateCoinMint(1);                                      // each coin dropped counts twice
        List<int> arrivals = new List<int>();
        // Each payment records the frame it arrives in. The count of distinct frames therefore
        // counts separate arrivals.
        Wallet.onCoinsAdded = coins => arrivals.Add(Time.frameCount);
        Engine.Frame();
        Shoot("Paratrooper/Body");
        Engine.Frame();
        // The paratrooper's power-up entry gives a quantity of 2, and the mint doubles it. That
        // makes the 4 PickupBonusCoinSingle objects counted here.
        Assert.Equal(4, Object.FindObjectsOfType(typeof(PickupBonusCoinSingle)).Length);
        Engine.Seconds(1.5f);
        // Four coins at 5 each make 20. All of them are collected through autoPickup, without any
        // shot at the coins.
        Assert.Equal(20, Wallet.GetCoins());
        Assert.Equal(4, arrivals.Distinct().Count());                    // 0.2 s, then 0.1 s more for each
    }

    [Fact]
    public void ACoinIsCollectedOnlyOnceAndNeverByADeadHero()
    {
        Spawn(Level);
        Engine.Frame();
        Shoot("Charlie/Body");
        Engine.Frame();
        Health hero = Find<Health>("Hero");
        // With the hero killed, shooting the coin leaves its sprite showing, because a dead hero
        // collects nothing.
        hero.ForceKill();
        Shoot("Coin(Clone)");
        Assert.True(GameObject.Find("Coin(Clone)/Sprite").activeSelf);
        // After the OnRespawn message, two more shots at the same coin pay only once, 5 coins in
        // all.
        hero.SendMessage("OnRespawn", true);
        Shoot("Coin(Clone)");
        Shoot("Coin(Clone)");
        Engine.Seconds(1f);
        Assert.Equal(5, Wallet.GetCoins());
    }

    // An armour pickup lying by the hero (Hero.json).
    const string Armour = """
        { "objects": [ { "name": "ObjectPoolManager", "components": [ { "type": "ObjectPoolManager" } ] },
                       { "name": "Armour", "components": [ { "type": "SphereCollider" }, { "type": "Shootable" }, { "type": "PickupArmour", "fields": { "pickupMessage": "Armour" } } ] } ] }
        """;

    [Fact]
    public void ArmourGivesKevlarFirstAndAHelmetOnlyToTheOutfitsThatWearOne()
    {
        // Initialiser and the Hero.json prefab give the hero his PlayerArmourController, and the
        // Armour pickup is spawned beside him.
        Initialiser();
        Spawn("Hero/Hero.json");
        Spawn(Armour);
        Engine.Frame();
        PlayerArmourController armour = Find<PlayerArmourController>("Hero");
        PickupArmour pickup = Find<PickupArmour>("Armour");
        // The first pickup gives kevlar, puts health at 2 and sets the pickup's message to Kevlar.
        pickup.PickedUp();
        Assert.True(armour.HasKevlar());
        Assert.Equal(2f, Find<Health>("Hero").HealthPoints);
        Assert.Equal("Kevlar", pickup.pickupMessage);

        pickup.SendMessage("Start");                                     // laid out again, as a new round does
        pickup.PickedUp();
        Assert.False(armour.HasHelmet());                                // the standard outfit wears no helmet
        // With no helmet to give, the second pickup sets the message to an empty string.
        Assert.Equal("", pickup.pickupMessage);

        // With Store.TaoZhuangNumber set to 3, the next pickup gives a helmet: a Helmet clone
        // appears under Hero/Head and health rises from 2 to 3.
        Store.TaoZhuangNumber = 3;
        pickup.SendMessage("Start");
        pickup.PickedUp();
        Assert.True(armour.HasHelmet());
        Assert.NotNull(GameObject.Find("Hero/Head/Helmet(Clone)"));
        Assert.Equal(3f, Find<Health>("Hero").HealthPoints);
        Assert.Equal("Helmet", pickup.pickupMessage);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLieutenantsOutfitPaysEveryCoinAndDoublesSomeOfThem()
    {
        Spawn(Level);
        Store.TaoZhuangNumber = 1;                                       // shown on the tally as coins +50%
        // totals starts at 0 because onCoinsAdded is handed the wallet's running total. The
        // pairwise differences taken below turn those totals back into the amount of each payment.
        List<int> totals = new List<int> { 0 };
        Wallet.onCoinsAdded = coins => totals.Add(coins);
        // Mint 1 took the paratrooper's 2 coins to 4, and mint 3 takes them to 8.
        Wallet.ActivateCoinMint(3);                                      // eight coins
        Engine.Frame();
        Shoot("Paratrooper/Body");
        Engine.Seconds(2f);
        // Each difference is one payment. All 8 are either a plain 5 or a doubled 10, and at least
        // one of them is 10.
        int[] paid = totals.Zip(totals.Skip(1), (before, after) => after - before).ToArray();
        Assert.Equal(8, paid.Length);
        Assert.Contains(10, paid);
        Assert.All(paid, p => Assert.Contains(p, new[] { 5, 10 }));
    }

    // A bonus coin callout spawning at most five coins that fly into the wallet.
    const string Bonus = """
        { "objects": [ { "id": "callout", "name": "BonusCoins", "components": [ { "type": "TextMesh" },
                           { "type": "BonusCoinsRewardCallout", "fields": { "coinValueText": { "ref": "callout" }, "maxCount": 5, "spawnOn": "CustomEvent", "interval": 0.1, "spawnObject": { "ref": "coin" } } } ] } ],
          "prefabs": [ { "id": "coin", "name": "Coin", "components": [ { "type": "PickupBonusCoinSingle", "fields": { "autoPickup": true, "pickupEffect": { "ref": "fx" } } } ] },
                       { "id": "fx", "name": "CoinFx", "components": [ { "type": "CoinPickedUp", "fields": { "collectNode": { "ref": "fxSprite" } } } ] },
                       { "id": "fxSprite", "name": "Sprite", "parent": "fx", "components": [ { "type": "MeshRenderer" } ] } ] }
        """;

    [Fact]
    public void ABonusWorthFewerCoinsThanTheCalloutSpawnsPaysItsValueOnce()
    {
        Spawn(Level);
        Spawn(Bonus);
        Engine.Frame();
        BonusCoinsRewardCallout callout = Find<BonusCoinsRewardCallout>("BonusCoins");
        // The callout is worth 3, fewer than its maxCount of 5. After 3 s the wallet holds exactly
        // 3, so the value is paid once rather than once for each spawned coin.
        callout.Initialise(3, false);
        callout.Spawn(callout.transform);
        Engine.Seconds(3f);
        Assert.Equal(3, Wallet.GetCoins());
    }
}
