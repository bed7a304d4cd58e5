/*
 * Tests cover show-once popups, popup sequences, the review prompt, the legacy coin award and
 * in-game notifications. Each test spawns a scene from inline JSON and drives it with frames,
 * engine seconds and direct calls on its components. Tests that check what is remembered end the
 * level or quit, call NewStart and spawn the same scene again, so the second run only sees what
 * the first one saved. MetaJobWorld adds LoadLevel, which writes a build scene file named from
 * ProjectSettings.Scenes and loads it by index. Several tests share JSON constants for the
 * persistent objects, the review scene, the legacy scene and the notification scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Build scenes made from inline JSON and loaded as the engine loads them.</summary>
public abstract class MetaJobWorld : TestWorld
{
    /// <summary>Loads build scene <paramref name="index"/> as the engine does, its file made from JSON in a folder of this test.</summary>
    protected void LoadLevel(int index, string json = "{ \"objects\": [ { \"name\": \"Init\", \"components\": [ { \"type\": \"InitialisationController\" } ] } ] }")
    {
        // The scenes folder is set and created inside this test's data folder on every call.
        // CreateDirectory does nothing if the folder already exists, so calling this more than
        // once is harmless.
        Settings.ScenesFolder = Path.Combine(dataFolder, "scenes");
        Directory.CreateDirectory(Settings.ScenesFolder);
        // The file is named after the build scene name at this index, which is the name
        // Application.LoadLevel looks up, and the default JSON holds a single
        // InitialisationController.
        File.WriteAllText(Path.Combine(Settings.ScenesFolder, ProjectSettings.Scenes[index] + ".json"), json);
        Application.LoadLevel(index);
        // Two frames are needed: the load happens at the end of the first and the new objects
        // start in the second.
        Engine.Frames(2);
    }
}

/// <summary>Jobs 28-31: show-once popups, the review prompt, the legacy award and the notifications.</summary>
public class MetaTests : MetaJobWorld
{
    // The persistent data object, the save manager and the pool, as the spawn scene brings them up.
    const string Persistent = """
        { "name": "SceneTransferData", "tag": "SceneTransferData", "components": [ { "type": "PersistantDataSingleton" }, { "type": "PersistentShowOncePopupData" } ] },
        { "name": "Saves", "components": [ { "type": "SaveGameManager" } ] },
        { "name": "Pool", "components": [ { "type": "ObjectPoolManager" } ] }
        """;

    /// <summary>
    /// The spawner's SpawnObject waits for a custom event, and ShowOncePopupSpawner sends it
    /// OnStart after a 0.5 delay to spawn the CoverTip prefab. The other popup tests build on the
    /// same Persistent objects.
    /// </summary>
    const string CoverTipLevel = "{ \"objects\": [ " + Persistent + """
        , { "id": "spawner", "name": "Spawner", "components": [ { "type": "SpawnObject", "fields": { "spawnOn": "CustomEvent" } },
              { "type": "ShowOncePopupSpawner", "fields": { "popupPrefab": { "ref": "tip" }, "spawnObject": { "ref": "spawner" }, "showWhen": "OnStart", "delay": 0.5 } } ] } ],
          "prefabs": [ { "id": "tip", "name": "CoverTip", "components": [ { "type": "TextMesh", "fields": { "text": "Tap to take cover" } } ] } ] }
        """;

    [Fact]
    public void AShowOncePopupIsShownOnceAndRemembered()
    {
        Spawn(CoverTipLevel);
        // One engine second covers the 0.5 delay, so the spawned clone and its text appear in the
        // dump.
        Engine.Seconds(1f);
        Assert.Contains("CoverTip(Clone) \"Tap to take cover\"", ScreenDump.Text());

        // Ending the level is the step that records the popup as seen. After NewStart the same
        // level spawns again and one second passes with no CoverTip at all.
        SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);
        NewStart();
        Spawn(CoverTipLevel);
        Engine.Seconds(1f);
        Assert.DoesNotContain("CoverTip", ScreenDump.Text());
    }

    [Fact]
    public void AShotPopupWaitsForItsDamageType()
    {
        // The tank's popup spawner fires OnShot and is filtered to Explosion damage. The tank has
        // 5 health and each hit does 1, so it outlives both hits.
        Spawn("{ \"objects\": [ " + Persistent + """
            , { "id": "tank", "name": "Tank", "components": [ { "type": "Health", "fields": { "maxHealth": 5, "startingHealth": 5 } }, { "type": "SpawnObject", "fields": { "spawnOn": "CustomEvent" } },
                  { "type": "ShowOncePopupSpawner", "fields": { "popupPrefab": { "ref": "tip" }, "spawnObject": { "ref": "tank" }, "showWhen": "OnShot", "damageType": "Explosion" } } ] } ],
              "prefabs": [ { "id": "tip", "name": "GrenadeTip", "components": [ { "type": "TextMesh", "fields": { "text": "Use grenades on tanks" } } ] } ] }
            """);
        Engine.Frame();
        Health tank = Find<Health>("Tank");
        // A bullet hit does not match the Explosion filter, so no tip appears after the frame.
        tank.DamageHealth(new Health.OnDamagedParameters { damageType = Health.DamageType.Bullet, damage = 1 });
        Engine.Frame();
        Assert.DoesNotContain("GrenadeTip", ScreenDump.Text());
        // A hit with the matching damage type spawns the tip on the next frame.
        tank.DamageHealth(new Health.OnDamagedParameters { damageType = Health.DamageType.Explosion, damage = 1 });
        Engine.Frame();
        Assert.Contains("GrenadeTip(Clone) \"Use grenades on tanks\"", ScreenDump.Text());
    }

    [Fact]
    public void ResetTutorialsShowsTheSeenPopupsAgain()
    {
        Spawn(CoverTipLevel);
        Engine.Seconds(1f);
        // The popup is saved as seen first. ResetTutorials then gets a frame to start before
        // ResetSaveData is called.
        SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);
        ResetTutorials reset = Make<ResetTutorials>();
        Engine.Frame();

        reset.ResetSaveData();
        // Quitting after the reset saves the cleared data, so the new start shows CoverTip again
        // once its delay has passed.
        Application.Quit();
        NewStart();
        Spawn(CoverTipLevel);
        Engine.Seconds(1f);
        Assert.Contains("CoverTip(Clone)", ScreenDump.Text());
    }

    [Fact]
    public void APopupSequenceShowsTheNextPopupWhenOneIsDismissed()
    {
        // The Anchor tagged UICamera is the spawn node named for both popups. The sequence shows
        // MoveTip and then ShootTip through the Tutorial's own popup spawner.
        Spawn("{ \"objects\": [ " + Persistent + """
            , { "name": "Anchor", "tag": "UICamera" },
              { "id": "spawner", "name": "Tutorial", "components": [ { "type": "SpawnObject", "fields": { "spawnOn": "CustomEvent" } },
                  { "type": "ShowOncePopupSpawner", "fields": { "spawnObject": { "ref": "spawner" }, "showWhen": "PickedUp" } },
                  { "type": "PopupSequence", "fields": { "popupSequence": [ { "ref": "move" }, { "ref": "shoot" } ], "spawnNodes": [ "UICamera", "UICamera" ],
                                                           "popupSpawner": { "ref": "spawner" } } } ] } ],
              "prefabs": [ { "id": "move", "name": "MoveTip", "components": [ { "type": "TextMesh" } ] },
                           { "id": "shoot", "name": "ShootTip", "components": [ { "type": "TextMesh" } ] } ] }
            """);
        PopupSequence sequence = Find<PopupSequence>("Tutorial");
        sequence.StartSequence();
        // Three frames after StartSequence only the first popup exists. The next one waits until
        // the first is dismissed.
        Engine.Frames(3);
        Assert.NotNull(GameObject.Find("MoveTip(Clone)"));
        Assert.Null(GameObject.Find("ShootTip(Clone)"));

        GameObject.Find("MoveTip(Clone)").SetActive(false);     // HelpPopup.KillMe on dismissal
        // Two frames after the popup is deactivated, the sequence has spawned the next one.
        Engine.Frames(2);
        Assert.NotNull(GameObject.Find("ShootTip(Clone)"));
        GameObject.Find("ShootTip(Clone)").SetActive(false);
        Engine.Frames(2);
        // Once the last popup in the list is dismissed, the sequence component disables itself.
        Assert.False(sequence.enabled);
    }

    // The review prompt: the rate-it menu, a menu helper for its buttons, the game built for Google Play.
    static string ReviewScene(string reviewFields) => """
        { "objects": [ { "name": "Build", "components": [ { "type": "BuildParameters", "fields": { "platformSetting": "GooglePlay" } } ] },
                       { "name": "Saves", "components": [ { "type": "SaveGameManager" } ] },
                       { "id": "main", "name": "Main", "components": [ { "type": "UIMenu" } ] },
                       { "id": "rate", "name": "RateIt", "active": false, "components": [ { "type": "UIMenu" } ] },
                       { "id": "menus", "name": "Menus", "components": [ { "type": "UIMenuManager", "fields": { "menus": [ { "ref": "main" }, { "ref": "rate" } ], "defaultMenu": { "ref": "main" } } } ] },
                       { "name": "Review", "components": [ { "type": "ReviewApp", "fields": { "rateItMenu": { "ref": "rate" }, "uiManager": { "ref": "menus" }
        """ + reviewFields + """
         } }, { "type": "PromptReview" }, { "type": "MenuHelper" } ] } ] }
        """;

    [Fact]
    public void RatingNowOpensTheStorePageAndIsNotAskedAgain()
    {
        // With minRunsToPrompt 1 and minHoursToPrompt 0 the prompt can show right away. Without
        // them a new player needs thirty completed levels, as the next test shows.
        string scene = ReviewScene(", \"minRunsToPrompt\": 1, \"minHoursToPrompt\": 0");
        Spawn(scene);
        Engine.Frame();
        // TriggerPromptReview switches to RateIt at once, with no frame, because ReviewApp has the
        // menu manager set directly.
        Find<PromptReview>("Review").TriggerPromptReview();
        Assert.Equal("RateIt", CurrentMenu());

        // RateIt opens the store page exactly once and returns to Main.
        Find<MenuHelper>("Review").RateIt();
        Assert.Equal(new[] { "market://details?id=com.example.asmajormayhem" }, Application.OpenedUrls);
        Assert.Equal("Main", CurrentMenu());

        // After a new start the same trigger stays on Main, so the rated answer was saved.
        NewStart();
        Spawn(scene);
        Engine.Frame();
        Find<PromptReview>("Review").TriggerPromptReview();
        Assert.Equal("Main", CurrentMenu());
    }

    /// <summary>
    /// Each call adds one completed level through the static method, without needing a scene
    /// object.
    /// </summary>
    static void CompleteLevels(int count) { for (int i = 0; i < count; i++) ReviewApp.LevelCompletedStatic(); }

    [Fact]
    public void ANewPlayerIsFirstAskedAfterThirtyLevels()
    {
        Spawn(ReviewScene(""));
        Engine.Frame();
        PromptReview prompt = Find<PromptReview>("Review");
        // With no field overrides, 29 levels keep the player on Main and the 30th brings the
        // prompt, so the threshold is thirty levels.
        CompleteLevels(29);
        prompt.TriggerPromptReview();
        Assert.Equal("Main", CurrentMenu());
        CompleteLevels(1);
        prompt.TriggerPromptReview();
        Assert.Equal("RateIt", CurrentMenu());
    }

    [Fact]
    public void RemindMeLaterWaitsAndNeverStopsAsking()
    {
        Spawn(ReviewScene(", \"minRunsToPrompt\": 1, \"minHoursToPrompt\": 0"));
        Engine.Frame();
        PromptReview prompt = Find<PromptReview>("Review");
        MenuHelper buttons = Find<MenuHelper>("Review");
        prompt.TriggerPromptReview();
        // Remind me later closes the prompt, and an immediate trigger stays on Main. Thirty more
        // levels bring it back.
        buttons.RateItRemindMe();
        prompt.TriggerPromptReview();
        Assert.Equal("Main", CurrentMenu());

        CompleteLevels(30);
        prompt.TriggerPromptReview();
        Assert.Equal("RateIt", CurrentMenu());
        // Never keeps the prompt closed even after thirty more levels. Neither answer opened a
        // URL.
        buttons.RateItNever();
        CompleteLevels(30);
        prompt.TriggerPromptReview();
        Assert.Equal("Main", CurrentMenu());
        Assert.Empty(Application.OpenedUrls);
    }

    // The legacy award: a store with the wallet (saved in store.save), the prompt menu.
    const string LegacyScene = """
        { "objects": [ { "name": "Saves", "components": [ { "type": "SaveGameManager" } ] },
                       { "id": "store", "name": "Store", "components": [ { "type": "AudioSource" }, { "type": "Wallet", "fields": { "audioSource": { "ref": "store" } } }, { "type": "Store" } ] },
                       { "id": "main", "name": "Main", "components": [ { "type": "UIMenu" } ] },
                       { "id": "prompt", "name": "LegacyPrompt", "active": false, "components": [ { "type": "UIMenu" } ] },
                       { "name": "Menus", "components": [ { "type": "UIMenuManager", "fields": { "menus": [ { "ref": "main" }, { "ref": "prompt" } ], "defaultMenu": { "ref": "main" } } } ] },
                       { "name": "Legacy", "components": [ { "type": "LegacyAwardPrompt", "fields": { "promptMenu": { "ref": "prompt" } } } ] } ] }
        """;

    [Fact]
    public void LegacyDataIsAwardedCoinsOnce()
    {
        // Both keys are set in PlayerPrefs before the scene spawns, so the prompt finds them when
        // it starts.
        PlayerPrefs.SetString("LEGACY", "123456789");
        PlayerPrefs.SetString("LEGACY_CRC", "3421780262");      // its CRC-32
        Spawn(LegacyScene);
        Engine.Frame();
        LegacyAwardPrompt legacy = Find<LegacyAwardPrompt>("Legacy");
        // The check passes and the prompt menu is already current after one frame.
        Assert.True(legacy.CheckShouldPrompt());
        Assert.Equal("LegacyPrompt", CurrentMenu());
        // AwardCoins puts 20000 in the wallet. Quitting saves the wallet and the fact that the
        // award was given.
        legacy.AwardCoins();
        Assert.Equal(20000, Wallet.GetCoins());
        Application.Quit();

        NewStart();
        Spawn(LegacyScene);
        Engine.Frame();
        // After the restart the coins are still 20000, not doubled, and the check now fails with
        // Main left current.
        Assert.Equal(20000, Wallet.GetCoins());
        Assert.False(Find<LegacyAwardPrompt>("Legacy").CheckShouldPrompt());
        Assert.Equal("Main", CurrentMenu());
    }

    [Fact]
    public void LegacyDataWithAWrongCrcIsNotPrompted()
    {
        // Only the last digit differs from the data in the previous test while the CRC stays the
        // same, so the check fails and no prompt menu opens.
        PlayerPrefs.SetString("LEGACY", "123456780");
        PlayerPrefs.SetString("LEGACY_CRC", "3421780262");
        Spawn(LegacyScene);
        Engine.Frame();
        Assert.False(Find<LegacyAwardPrompt>("Legacy").CheckShouldPrompt());
        Assert.Equal("Main", CurrentMenu());
    }

    // The notifications in a level: the HUD menu that may be interrupted, the store menus (a gun list with its
    // scroller and a row prefab), the store with one gun, the three popups and the managers.
    const string NotificationScene = """
        { "objects": [ { "name": "Build", "components": [ { "type": "BuildParameters" } ] },
          { "id": "store", "name": "Store", "components": [ { "type": "AudioSource" }, { "type": "Wallet", "fields": { "audioSource": { "ref": "store" } } }, { "type": "Store" } ] },
          { "name": "Rifle", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "rifle", "displayTitle": "Rifle", "category": "Weapons", "cost": 500 } } ] },
          { "name": "Menus", "components": [ { "type": "UIMenuManager", "fields": { "menus": [ { "ref": "hud" }, { "ref": "pause" }, { "ref": "storeMain" }, { "ref": "guns" } ],
                                                                                "defaultMenu": { "ref": "hud" }, "hideAllOnStart": true } } ] },
          { "id": "hud", "name": "Hud", "components": [ { "type": "UIMenu" } ] },
          { "id": "pause", "name": "Pause", "components": [ { "type": "UIMenu" } ] },
          { "id": "storeMain", "name": "StoreMain", "components": [ { "type": "UIMenu" } ] },
          { "id": "guns", "name": "StoreGuns", "components": [ { "type": "UIMenu" }, { "type": "TextMesh" },
              { "type": "StoreMenu", "fields": { "storeMenu": { "ref": "guns" }, "storeMenuItem": { "ref": "row" }, "storeItemParent": { "ref": "scroll" },
                                                 "coinsDisplay": { "ref": "guns" }, "scroller": { "ref": "scroll" }, "displayCategory": "Weapons" } } ] },
          { "id": "scroll", "name": "Scroller", "parent": "guns", "components": [ { "type": "Rigidbody", "fields": { "isKinematic": true } }, { "type": "UIDragScroll" } ] },
          { "id": "popup", "name": "StorePopup", "components": [ { "type": "Animation", "fields": { "playAutomatically": false, "clip": { "asset": "AnimationClip", "name": "Notify", "length": 3 } } },
              { "type": "StoreItemNotificationUI", "fields": { "uiTitle": { "ref": "title" }, "uiCoinPrice": { "ref": "price" }, "uiRealPrice": { "ref": "realPrice" },
                  "uiIcon": { "ref": "icon" }, "animationNode": { "ref": "popup" }, "description": { "ref": "text" }, "storeMainMenu": { "ref": "storeMain" },
                  "pauseMenu": { "ref": "pause" }, "pushPauseMenus": [ { "ref": "pause" } ],
                  "menuMapDef": [ { "category": "Weapons", "menu": { "ref": "guns" } } ], "descriptionsText": [ { "category": "Weapons", "descriptionTry": "Try it now" } ] } } ] },
          { "id": "title", "name": "Title", "parent": "popup", "components": [ { "type": "TextMesh" } ] },
          { "id": "price", "name": "Price", "parent": "popup", "components": [ { "type": "TextMesh" } ] },
          { "id": "realPrice", "name": "RealPrice", "parent": "popup", "components": [ { "type": "TextMesh" } ] },
          { "id": "text", "name": "Text", "parent": "popup", "components": [ { "type": "TextMesh", "fields": { "text": "a line of thirty-two characters", "font": { "asset": "Font", "name": "Ui" } } }, { "type": "MeshRenderer" } ] },
          { "id": "icon", "name": "Icon", "parent": "popup", "components": [ { "type": "MeshRenderer", "fields": { "sharedMaterial": { "asset": "Material", "name": "Icon" } } } ] },
          { "id": "award", "name": "AwardPopup", "components": [ { "type": "Animation", "fields": { "playAutomatically": false, "clip": { "asset": "AnimationClip", "name": "Award", "length": 3 } } },
              { "type": "AudioSource" }, { "type": "InGameAchievementNotificationUI", "fields": { "animationNode": { "ref": "award" }, "uiAchievementTitle": { "ref": "awardTitle" },
                  "uiAchievementCoins": { "ref": "awardCoins" }, "uiAchievementCoinsReward": { "ref": "awardCoins" }, "uiAchievementIcon": { "ref": "awardIcon" } } } ] },
          { "id": "awardTitle", "name": "Title", "parent": "award", "components": [ { "type": "TextMesh" } ] },
          { "id": "awardCoins", "name": "Coins", "parent": "award", "components": [ { "type": "TextMesh" } ] },
          { "id": "awardIcon", "name": "Icon", "parent": "award", "components": [ { "type": "MeshRenderer", "fields": { "sharedMaterial": { "asset": "Material", "name": "Award" } } } ] },
          { "id": "goal", "name": "GoalPopup", "components": [ { "type": "Animation", "fields": { "playAutomatically": false, "clip": { "asset": "AnimationClip", "name": "Goal", "length": 3 } } },
              { "type": "AudioSource" }, { "type": "InGameMiniGoalNotificationUI", "fields": { "animationNode": { "ref": "goal" }, "uiAchievementDescription": { "ref": "goalText" },
                  "uiAchievementCoins": { "ref": "goalCoins" }, "uiAchievementCoinsReward": { "ref": "goalCoins" }, "uiAchievementIcon": { "ref": "goalIcon" },
                  "uiAchievementGreyIcon": { "ref": "goalIcon" }, "uiAchievementBackground": { "ref": "goalIcon" } } } ] },
          { "id": "goalText", "name": "Text", "parent": "goal", "components": [ { "type": "TextMesh", "fields": { "text": "a line of thirty-two characters", "font": { "asset": "Font", "name": "Ui" } } }, { "type": "MeshRenderer" } ] },
          { "id": "goalCoins", "name": "Coins", "parent": "goal", "components": [ { "type": "TextMesh" } ] },
          { "id": "goalIcon", "name": "Icon", "parent": "goal", "components": [ { "type": "MeshRenderer", "fields": { "sharedMaterial": { "asset": "Material", "name": "Goal" } } } ] },
          { "id": "notes", "name": "Notifications", "components": [ { "type": "NotificationManager", "fields": { "storeItemNotification": { "ref": "popup" },
              "achievementNotification": { "ref": "award" }, "miniGoalNotification": { "ref": "goal" } } },
              { "type": "StoreNotificationManager", "fields": { "notificationManager": { "ref": "notes" }, "notificationMenus": [ { "ref": "hud" } ] } } ] } ],
          "prefabs": [ { "id": "row", "name": "Row", "components": [ { "type": "TextMesh" }, { "type": "StoreMenuItem", "fields": { "heading": { "ref": "row" },
                  "description": { "ref": "rowText" }, "quantityDisplay": { "ref": "cost" }, "appStoreCostText": { "ref": "cost" }, "icon": { "ref": "rowIcon" },
                  "purchasedIcon": { "ref": "rowIcon" }, "positionNode": { "ref": "row" }, "promotOff": { "ref": "part" }, "powerDetail": { "ref": "part" },
                  "purchase": { "ref": "part" }, "weaponEquipAndUpgrade": { "ref": "part" }, "equip": { "ref": "part" }, "fireRateTr": { "ref": "part" }, "fireRateTrBG1": { "ref": "part" },
                  "fireRateTrBG2": { "ref": "part" }, "attackPowerTr": { "ref": "part" }, "attackPowerTrBG1": { "ref": "part" }, "attackPowerTrBG2": { "ref": "part" },
                  "clipTr": { "ref": "part" }, "clipTrBG1": { "ref": "part" }, "clipTrBG2": { "ref": "part" } } } ] },
            { "id": "rowText", "name": "Text", "parent": "row", "components": [ { "type": "TextMesh" } ] },
            { "id": "cost", "name": "Cost", "parent": "row", "components": [ { "type": "TextMesh" } ] },
            { "id": "rowIcon", "name": "Icon", "parent": "row", "components": [ { "type": "MeshRenderer", "fields": { "sharedMaterial": { "asset": "Material", "name": "Row" } } } ] },
            { "id": "part", "name": "Part", "parent": "row" } ] }
        """;

    [Fact]
    public void AnAffordableGunIsNotifiedAndATapOpensTheStoreAtIt()
    {
        Spawn(NotificationScene);
        Engine.Frame();
        // 600 coins make the Rifle, which costs 500, affordable. One frame later the store popup
        // shows its title, price and the Weapons description.
        Wallet.AddCoins(600, false);
        Engine.Frame();
        string screen = ScreenDump.Text();
        Assert.Contains("StorePopup/Title \"Rifle\"", screen);
        Assert.Contains("StorePopup/Price \"r500\"", screen);
        Assert.Contains("StorePopup/Text \"Try it now\"", screen);

        // Pressed opens StoreGuns, the menu mapped to the Weapons category. Two frames let its
        // list build a row for the Rifle under the scroller, showing its cost.
        Find<StoreItemNotificationUI>("StorePopup").Pressed();
        Engine.Frames(2);
        Assert.Equal("StoreGuns", CurrentMenu());
        Assert.Contains("StoreGuns/Scroller/StoreMenuItem Rifle \"Rifle\"\nStoreGuns/Scroller/StoreMenuItem Rifle/Cost \"500金币\"", ScreenDump.Text());
    }

    [Fact]
    public void TheWalletsAffordableItemsAreNotifiedOnEveryThirdCheckOutsideOtherMenus()
    {
        Spawn(NotificationScene);
        Engine.Frame();
        // With Pause pushed on top of Hud, three checks show nothing, because notificationMenus
        // lists only Hud.
        Wallet.SetCoins(600);
        UIMenuManager.GetInstance().ShowMenu("Pause", UIMenuManager.StackOptions.Push);
        for (int i = 0; i < 3; i++) StoreNotificationManager.CheckAffordableItems();
        Engine.Frame();
        Assert.Equal("", Find<TextMesh>("StorePopup/Title").text);

        // Back on Hud, two checks still leave the title empty and the third fills in Rifle, so a
        // popup comes only on every third check made outside other menus.
        UIMenuManager.GetInstance().PopMenu();
        StoreNotificationManager.CheckAffordableItems();
        StoreNotificationManager.CheckAffordableItems();
        Engine.Frame();
        Assert.Equal("", Find<TextMesh>("StorePopup/Title").text);
        StoreNotificationManager.CheckAffordableItems();
        Engine.Frame();
        Assert.Equal("Rifle", Find<TextMesh>("StorePopup/Title").text);
    }

    /// <summary>
    /// Builds a test achievement whose title and description are its text. Both icon sets get ten
    /// blank icons. The settings give a big achievement 50 coins and a mini goal 20, which the
    /// popups show later.
    /// </summary>
    static InGameAchievement Achievement(InGameAchievement.AchievementType type, string text)
    {
        InGameAchievement achievement = Make<InGameAchievement>(text);
        achievement.achievementType = type;
        achievement.displayTitle = achievement.description = text;
        InGameAchievementManager.AchievementDisplayIcon[] icons = Enumerable.Range(0, 10).Select(i => new InGameAchievementManager.AchievementDisplayIcon()).ToArray();
        achievement.SetSettings(new InGameAchievementManager.AchievementDifficultySettings(icons, icons, default, 50, 20, 100, null));
        achievement.CoinsAwarded();
        return achievement;
    }

    [Fact]
    public void AchievementMiniGoalAndStorePopupsShowOneAtATime()
    {
        Spawn(NotificationScene);
        Engine.Frame();
        NotificationManager notes = NotificationManager.GetInstance();
        // All three notifications are queued before a single frame runs. Only the award popup
        // fills in, and the goal popup's coins stay empty.
        notes.ShowNotification(Achievement(InGameAchievement.AchievementType.BigAchievement, "Sharpshooter"));
        notes.ShowNotification(Achievement(InGameAchievement.AchievementType.MiniGoal, "Rescue a hostage"));
        notes.ShowNotification(Store.GetStoreItem("rifle"));
        Engine.Frame();
        Assert.Contains("AwardPopup/Title \"Sharpshooter\"\nAwardPopup/Coins \"r50\"", ScreenDump.Text());
        Assert.Equal("", Find<TextMesh>("GoalPopup/Coins").text);

        // Each popup's animation clip is 3 long, so 3.1 seconds moves on to the mini goal and
        // another 3.1 moves on to the store item.
        Engine.Seconds(3.1f);
        Assert.Contains("GoalPopup/Text \"Rescue a hostage\"\nGoalPopup/Coins \"r20\"", ScreenDump.Text());
        Assert.Equal("", Find<TextMesh>("StorePopup/Title").text);
        Engine.Seconds(3.1f);
        Assert.Equal("Rifle", Find<TextMesh>("StorePopup/Title").text);
    }
}
