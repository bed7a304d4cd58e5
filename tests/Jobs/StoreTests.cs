/*
 * Builds a scene with the persistent managers, a wallet, a store whose items differ in category,
 * currency and purchase type, a gun, and a store menu whose rows come from a prefab, then drives
 * the wallet and store through their static calls and through the menu rows. Rows are found by
 * their generated names, and their texts by the parent and child names of each TextMesh.
 * Persistence is checked by saving through the store file or the level-end save event, calling
 * NewStart, spawning the same scene again and letting it load. Real-money purchases go to the
 * billing side, which answers on a later frame and grants nothing here.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 21-23: the wallet, the store and its menu, real-money purchases.</summary>
public class StoreTests : TestWorld
{
    // The persistent managers, the store with its items, the player's gun and the store menu with its row prefab.
    const string Scene = """
        { "objects": [
            { "id": "ui", "name": "UIMenuManager", "components": [ { "type": "UIMenuManager", "fields": { "hideAllOnStart": true,
                "menus": [ { "ref": "storeMenu" }, { "ref": "notEnough" }, { "ref": "failPay" } ] } } ] },
            { "name": "SaveGameManager", "components": [ { "type": "SaveGameManager" } ] },
            { "name": "BuildParameters", "components": [ { "type": "BuildParameters" } ] },
            { "name": "Analytics", "components": [ { "type": "AnalyticsManager" } ] },
            { "name": "MenuHelper", "components": [ { "type": "MenuHelper" } ] },
            { "name": "nativeJNI", "components": [ { "type": "nativeJNI" } ] },
            { "id": "wallet", "name": "Wallet", "components": [ { "type": "AudioSource" }, { "type": "Wallet", "fields": { "audioSource": { "ref": "wallet" } } } ] },
            { "id": "store", "name": "Store", "components": [ { "type": "AudioSource" }, { "type": "Store" } ] },
            { "name": "pistol", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "pistol", "category": "Weapons", "displayTitle": "Pistol" } },
                                                                  { "type": "Equipment", "fields": { "equipementType": "Weapon", "equippedByDefault": true } } ] },
            { "name": "rifle", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "rifle", "category": "Weapons", "displayTitle": "Rifle", "cost": 500 } },
                                                                 { "type": "Equipment", "fields": { "equipementType": "Weapon" } } ] },
            { "name": "camo_desert", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "camo_desert", "category": "Clothes", "displayTitle": "Camo", "cost": 300, "weaponlevel": -2 } },
                                                                       { "type": "Equipment", "fields": { "equipementType": "Kevlar" } } ] },
            { "name": "standard_skin", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "standard_skin", "category": "Clothes", "purchaseType": "Owned", "weaponlevel": -2 } },
                                                                         { "type": "Equipment", "fields": { "equipementType": "Kevlar", "equippedByDefault": true } } ] },
            { "name": "coins_2", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "coins_2", "currencyType": "RealWorld", "payID": 2, "cost": 6,
                                                                                                      "purchaseType": "Consumable", "weaponlevel": -2 } },
                                                                   { "type": "PurchaseCoins", "fields": { "coinNumber": 1000 } } ] },
            { "name": "continues_1", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "continues_1", "category": "Supplies", "purchaseType": "Consumable",
                                                                                                          "cost": 100, "weaponlevel": -2 } } ] },
            { "name": "Gun", "components": [ { "type": "PlayerGun", "enabled": false, "fields": { "weaponType": "Rifle",
                "bonusAnimationOn": { "asset": "AnimationClip", "name": "BonusOn" }, "bonusAnimationOff": { "asset": "AnimationClip", "name": "BonusOff" } } } ] },
            { "id": "storeMenu", "name": "StoreMenu", "components": [ { "type": "UIMenu" }, { "type": "StoreMenu", "fields": {
                "storeMenuItem": { "ref": "row" }, "storeMenu": { "ref": "storeMenu" }, "scroller": { "ref": "scroller" },
                "storeItemParent": { "ref": "scroller" }, "coinsDisplay": { "ref": "coins" }, "itemSpacing": [0, -1, 0] } } ] },
            { "id": "coins", "name": "Coins", "parent": "storeMenu", "components": [ { "type": "TextMesh" } ] },
            { "id": "scroller", "name": "Scroller", "parent": "storeMenu", "components": [ { "type": "Rigidbody", "fields": { "isKinematic": true } },
                                                                                 { "type": "UIDragScroll", "fields": { "viewPortCamTag": "" } } ] },
            { "id": "notEnough", "name": "NotEnoughCoins", "components": [ { "type": "UIMenu" } ] },
            { "id": "failPay", "name": "FailPay", "components": [ { "type": "UIMenu" } ] } ],
          "prefabs": [
            { "id": "row", "name": "Row", "components": [ { "type": "StoreMenuItem", "fields": {
                "heading": { "ref": "heading" }, "description": { "ref": "description" }, "quantityDisplay": { "ref": "quantity" },
                "powerDetail": { "ref": "power" }, "positionNode": { "ref": "row" }, "icon": { "ref": "icon" }, "purchasedIcon": { "ref": "icon" },
                "promotOff": { "ref": "promot" }, "purchase": { "ref": "buy" }, "appStoreCostText": { "ref": "cost" },
                "weaponEquipAndUpgrade": { "ref": "weapon" }, "weaponEquipText": { "ref": "weaponEquip" }, "weaponUpgradeText": { "ref": "upgrade" },
                "weaponUpgradeBtn": { "ref": "upgrade" }, "equip": { "ref": "equip" }, "equipText": { "ref": "equipText" },
                "fireRateTr": { "ref": "bar" }, "fireRateTrBG1": { "ref": "bar" }, "fireRateTrBG2": { "ref": "bar" },
                "attackPowerTr": { "ref": "bar" }, "attackPowerTrBG1": { "ref": "bar" }, "attackPowerTrBG2": { "ref": "bar" },
                "clipTr": { "ref": "bar" }, "clipTrBG1": { "ref": "bar" }, "clipTrBG2": { "ref": "bar" } } } ] },
            { "id": "heading", "name": "Heading", "parent": "row", "components": [ { "type": "TextMesh" } ] },
            { "id": "description", "name": "Description", "parent": "row", "components": [ { "type": "TextMesh" } ] },
            { "id": "quantity", "name": "Quantity", "parent": "row", "components": [ { "type": "TextMesh" } ] },
            { "id": "icon", "name": "Icon", "parent": "row", "components": [ { "type": "MeshRenderer", "fields": { "sharedMaterials": [ { "asset": "Material", "name": "Icon" } ] } } ] },
            { "id": "promot", "name": "Promotion", "parent": "row" },
            { "id": "power", "name": "Power", "parent": "row" },
            { "id": "bar", "name": "Bar", "parent": "power" },
            { "id": "buy", "name": "Buy", "parent": "row" },
            { "id": "cost", "name": "Cost", "parent": "row", "components": [ { "type": "TextMesh" } ] },
            { "id": "weapon", "name": "Weapon", "parent": "row" },
            { "id": "weaponEquip", "name": "Equip", "parent": "weapon", "components": [ { "type": "TextMesh" } ] },
            { "id": "upgrade", "name": "Upgrade", "parent": "weapon", "components": [ { "type": "TextMesh" }, { "type": "BoxCollider" } ] },
            { "id": "equip", "name": "Outfit", "parent": "row" },
            { "id": "equipText", "name": "Equip", "parent": "equip", "components": [ { "type": "TextMesh" } ] } ] }
        """;

    /// <summary>
    /// Menu rows are named "StoreMenuItem " plus the item's ID; GameObject.Find sees only active
    /// objects, so the store menu must already be open.
    /// </summary>
    static StoreMenuItem Row(string item)
    {
        return GameObject.Find("StoreMenuItem " + item).GetComponent<StoreMenuItem>();
    }

    static string Text(StoreMenuItem row, string path)
    {
        // The weapon part and the outfit part each hold a child named Equip, so the match is on
        // parent name plus own name, such as Weapon/Equip; inactive children are searched as well,
        // and First throws when nothing matches.
        return row.GetComponentsInChildren<TextMesh>(true).First(t => (t.transform.parent.name + "/" + t.name).EndsWith(path)).text;
    }

    static void OpenStore()
    {
        UIMenu storeMenu = UIMenuManager.GetInstance().GetMenu("StoreMenu");
        // The menu is loaded asynchronously, pushed on the menu stack with transitions both ways.
        GameObject.Find("MenuHelper").GetComponent<MenuHelper>().LoadStoreMenuAsync(storeMenu, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
        // Ten frames give the asynchronous load time to build the rows and the coin display.
        Engine.Frames(10);
    }

    [Fact]
    public void WalletAddsWithTheMintAwardsOnceShowsTheBalanceAndSavesItInTheStoreFile()
    {
        Spawn(Scene);
        // The wallet display gets a TextMesh before its first frame so that it has somewhere to
        // write the balance.
        WalletDisplay display = Make<WalletDisplay>();
        display.text = display.gameObject.AddComponent<TextMesh>();
        Engine.Frame();

        Wallet.ActivateCoinMint(1);                     // a bought coin doubler
        Wallet.AddCoinWithMint(5);                      // a picked-up coin of 5 is worth 10
        Wallet.AwardCoins("first_blood", 100);
        Wallet.AwardCoins("first_blood", 100);          // an award pays once
        // Worked balance: 5 doubled is 10, plus one 100 award is 110, minus 30 leaves 80; spending
        // 1000 then fails and the balance stays at 80.
        Assert.True(Wallet.SpendCoins(30));
        Assert.False(Wallet.SpendCoins(1000));
        Engine.Frame();
        Assert.Equal("r80", display.text.text);

        Wallet.SaveWallet();
        // The save lands as store.save in the test's data folder.
        Assert.True(File.Exists(Path.Combine(dataFolder, "store.save")));
        NewStart();
        Spawn(Scene);
        Engine.Frame();                                 // the store loads its file when it starts
        Assert.Equal(80, Wallet.GetCoins());
        // The doubler from ActivateCoinMint(1) comes back as a mint value of 2, and the award
        // stays claimed, so it would not pay again.
        Assert.Equal(2, Wallet.GetCoinMintValue());
        Assert.True(Wallet.ClaimedAward("first_blood"));
    }

    [Fact]
    public void AStoreFileThatFailsItsCrcIsNotLoaded()
    {
        Spawn(Scene);
        Engine.Frame();
        // Eighty coins are saved, then SpoilSaveFile damages the file so that its CRC no longer
        // matches its contents.
        Wallet.AddCoins(80, false);
        Wallet.SaveWallet();
        SpoilSaveFile("store.save");

        NewStart();
        Spawn(Scene);
        Engine.Frame();
        // The damaged file is not loaded, so the wallet starts at 0 rather than 80.
        Assert.Equal(0, Wallet.GetCoins());
    }

    [Fact]
    public void StoreMenuListsItemsBuysUpgradesAndEquipsAndTheStoreFileBringsThemBack()
    {
        Spawn(Scene);
        Engine.Frame();
        Wallet.AddCoins(2000, false);
        OpenStore();
        Assert.Equal("r2000", GameObject.Find("Coins").GetComponent<TextMesh>().text);
        // Every store item gets a row, whatever its category or currency; the IDs are sorted so
        // the order in which the menu builds rows does not matter.
        Assert.Equal(new[] { "camo_desert", "coins_2", "continues_1", "pistol", "rifle", "standard_skin" },
                     Object.FindObjectsOfType(typeof(StoreMenuItem)).Cast<StoreMenuItem>().Select(r => r.StoreItem.storeItemID).OrderBy(s => s));

        StoreMenuItem rifle = Row("rifle"), camo = Row("camo_desert");
        Assert.Equal("500金币", Text(rifle, "Cost"));
        rifle.Pressed();                                // buy
        Assert.Equal("装备", Text(rifle, "Weapon/Equip"));
        Assert.Equal("500金币", Text(rifle, "Cost"));   // the upgrade's price
        // Buying and upgrading each add one to the rifle's quantity, giving 2; the heading then
        // reads Rifle+1 and the gun's damage becomes the y value of NewDate.RifleProperty[1].
        rifle.Pressed();                                // upgrade to +1: the gun takes its new damage
        Assert.Equal("Rifle+1", Text(rifle, "Heading"));
        Assert.Equal(NewDate.RifleProperty[1].y, GameObject.Find("Gun").GetComponent<PlayerGun>().damage);
        // Equipping the rifle changes its equip text and returns the pistol row, equipped by
        // default until now, to the unequipped text.
        rifle.SetEquip();
        Assert.Equal("已装备", Text(rifle, "Weapon/Equip"));
        Assert.Equal("装备", Text(Row("pistol"), "Weapon/Equip"));
        camo.Pressed();
        camo.SetEquip();
        Assert.Equal("已装备", Text(camo, "Outfit/Equip"));
        // 2000 minus 500 for the rifle, 500 for its upgrade and 300 for the camo leaves 700.
        Assert.Equal("r700", GameObject.Find("Coins").GetComponent<TextMesh>().text);
        SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);   // the next level's end saves

        NewStart();
        Spawn(Scene);
        Engine.Seconds(1f);                             // the store loads its file on starting; the outfit is put on again from PlayerPrefs
        Assert.Equal(2, Store.GetItemQuantity("rifle"));
        // Assert.Same checks that the equipped weapon and outfit are the very equipment objects of
        // the rifle and camo items, not merely equal ones.
        Assert.Same(Store.GetStoreItem("rifle").equipment, Equipment.GetEquippedEquipment(Equipment.EquipmentType.Weapon));
        Assert.Same(Store.GetStoreItem("camo_desert").equipment, Equipment.GetEquippedEquipment(Equipment.EquipmentType.Kevlar));
        Assert.Equal(700, Wallet.GetCoins());
    }

    [Fact]
    public void BuyingWithoutEnoughCoinsShowsNotEnoughCoinsAndGrantsNothing()
    {
        Spawn(Scene);
        Engine.Frame();
        Wallet.AddCoins(100, false);
        OpenStore();
        // The camo costs 300 and the wallet holds 100, so pressing it opens NotEnoughCoins and
        // neither the quantity nor the coins change.
        Row("camo_desert").Pressed();
        Assert.Equal("NotEnoughCoins", CurrentMenu());
        Assert.Equal(0, Store.GetItemQuantity("camo_desert"));
        Assert.Equal(100, Wallet.GetCoins());
    }

    [Fact]
    public void ACoinPackBoughtInTheStoreIsRefusedByTheBillingServiceWithFailPay()
    {
        Spawn(Scene);
        Engine.Frame();
        OpenStore();
        // coins_2 is priced in real-world currency with payID 2, so pressing it hands the purchase
        // to the billing side instead of spending coins.
        Row("coins_2").Pressed();
        Engine.Frames(2);                               // the Java side answers on a later frame
        // The refusal opens FailPay, and none of the pack's 1000 coins are added.
        Assert.Equal("FailPay", CurrentMenu());
        Assert.Equal(0, Wallet.GetCoins());
        Assert.Equal(0, Store.GetItemQuantity("coins_2"));
    }

    [Fact]
    public void ARefusedGiftPackAndARestoreGrantNothing()
    {
        Spawn(Scene);
        // The gift pack screen and the store helper are spawned on top of the store scene, so
        // anything they grant would land in the same store and wallet.
        Spawn("""
            { "objects": [ { "name": "GiftPack", "components": [ { "type": "DemoScreen", "fields": { "LibaoID": 13,
                "BuyMaterial": { "asset": "Material", "name": "Buy" }, "DianJiBuy": { "asset": "Material", "name": "Tap" },
                "Buyicon": [ { "asset": "Texture", "name": "Buy" }, { "asset": "Texture", "name": "Tap" }, { "asset": "Texture", "name": "Take" } ] } } ] },
                           { "name": "StoreHelper", "components": [ { "type": "StoreHelper" } ] } ] }
            """);
        Engine.Frame();
        GameObject.Find("GiftPack").GetComponent<DemoScreen>().buyItem();   // 3 continues and 1000 coins, if paid
        Engine.Frames(2);
        // A restore of earlier transactions also goes through the billing side and must grant none
        // of the gift pack's contents either.
        GameObject.Find("StoreHelper").GetComponent<StoreHelper>().RestoreCompletedTransactions();
        Engine.Frames(2);
        Assert.Equal(0, Store.GetItemQuantity("continues_1"));
        Assert.Equal(0, Wallet.GetCoins());
    }
}
