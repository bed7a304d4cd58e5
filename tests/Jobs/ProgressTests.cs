/*
 * Checks achievements, mini goals with XP and rank, level progress and statistics across restarts
 * of the program. The constructor writes Gold and Grey material files into a resources folder
 * under the data folder. Spawn builds the persistent managers from Scene, and the list and mini
 * goal screens are added when a test needs them. Reports go through
 * InGameAchievementManager.ReportAchievement, and saves go through SaveGameManager and the level
 * data manager. NewStart, or Restart, begins again over the same data folder, so a test sees only
 * what was written to disk and loaded back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 24-27: achievements, mini goals with XP and rank, level progress, statistics.</summary>
public class ProgressTests : TestWorld
{
    /// <summary>
    /// The scores file further down has the same prefix, so both save files belong to the one
    /// signed-in player.
    /// </summary>
    const string AchievementFile = "97c51e88achievements.save";   // the signed-in player's id, then the file name

    // The persistent managers: save, wallet, store, XP and rank, notifications and the achievements with their mini goals.
    const string Scene = """
        { "objects": [
            { "name": "Init", "components": [ { "type": "InitialisationController" } ] },
            { "name": "SaveGameManager", "components": [ { "type": "SaveGameManager" } ] },
            { "name": "BuildParameters", "components": [ { "type": "BuildParameters" } ] },
            { "name": "Analytics", "components": [ { "type": "AnalyticsManager" } ] },
            { "name": "Audio", "components": [ { "type": "AudioControllerSingleton" }, { "type": "DeltaRealtimeUpdater" } ] },
            { "name": "Leaderboards", "components": [ { "type": "LeaderboardManager" } ] },
            { "name": "Launcher", "components": [ { "type": "LeaderboardLauncher" } ] },
            { "id": "wallet", "name": "Wallet", "components": [ { "type": "AudioSource" }, { "type": "Wallet", "fields": { "audioSource": { "ref": "wallet" } } } ] },
            { "id": "store", "name": "Store", "components": [ { "type": "AudioSource" }, { "type": "Store" } ] },
            { "name": "spin_again", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "spin_again", "category": "Hidden", "purchaseType": "Consumable", "cost": 200, "weaponlevel": -2 } },
                                                                      { "type": "SpinAgainPurchased" } ] },
            { "name": "shotgun", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "shotgun", "category": "Weapons", "displayTitle": "Shotgun" } } ] },
            { "name": "uzi", "parent": "store", "components": [ { "type": "StoreItem", "fields": { "storeItemID": "uzi", "category": "Weapons", "displayTitle": "Uzi" } } ] },
            { "name": "XP", "tag": "XPCounter", "components": [ { "type": "StatCounter", "fields": { "resetOnLevelLoad": false, "statID": "RankXP" } } ] },
            { "name": "Ranks", "components": [ { "type": "RankManager", "fields": { "rankXPThresholds": [0, 100, 300], "rankDisplayNames": ["Private", "Corporal", "Sergeant"] } } ] },
            { "id": "notifications", "name": "Notifications", "tag": "Notifications", "components": [ { "type": "NotificationManager", "fields": {
                "achievementNotification": { "ref": "achievementPopup" }, "miniGoalNotification": { "ref": "goalPopup" }, "storeItemNotification": { "ref": "storePopup" } } } ] },
            { "id": "achievementPopup", "name": "AchievementPopup", "parent": "notifications", "components": [
                { "type": "Animation", "fields": { "playAutomatically": false, "clip": { "asset": "AnimationClip", "name": "Pop", "length": 2 } } }, { "type": "AudioSource" },
                { "type": "InGameAchievementNotificationUI", "fields": { "uiAchievementTitle": { "ref": "achievementTitle" }, "uiAchievementCoins": { "ref": "achievementCoins" },
                  "uiAchievementCoinsReward": { "ref": "achievementCoins" }, "uiAchievementIcon": { "ref": "achievementIcon" }, "animationNode": { "ref": "achievementPopup" } } } ] },
            { "id": "achievementTitle", "name": "Title", "parent": "achievementPopup", "components": [ { "type": "TextMesh" } ] },
            { "id": "achievementCoins", "name": "Coins", "parent": "achievementPopup", "components": [ { "type": "TextMesh" } ] },
            { "id": "achievementIcon", "name": "Icon", "parent": "achievementPopup", "components": [ { "type": "MeshRenderer", "fields": { "sharedMaterials": [ { "asset": "Material", "name": "Icon" } ] } } ] },
            { "id": "goalPopup", "name": "GoalPopup", "parent": "notifications", "components": [
                { "type": "Animation", "fields": { "playAutomatically": false, "clip": { "asset": "AnimationClip", "name": "Pop", "length": 2 } } }, { "type": "AudioSource" },
                { "type": "InGameMiniGoalNotificationUI", "fields": { "uiAchievementDescription": { "ref": "goalText" }, "uiAchievementCoins": { "ref": "goalCoins" },
                  "uiAchievementCoinsReward": { "ref": "goalCoins" }, "uiAchievementIcon": { "ref": "goalIcon" }, "uiAchievementGreyIcon": { "ref": "goalIcon" },
                  "uiAchievementBackground": { "ref": "goalIcon" }, "animationNode": { "ref": "goalPopup" } } } ] },
            { "id": "goalText", "name": "Description", "parent": "goalPopup", "components": [ { "type": "TextMesh", "fields": { "text": "________________________________________", "font": { "asset": "Font", "name": "Font" } } }, { "type": "MeshRenderer" } ] },
            { "id": "goalCoins", "name": "Coins", "parent": "goalPopup", "components": [ { "type": "TextMesh" } ] },
            { "id": "goalIcon", "name": "Icon", "parent": "goalPopup", "components": [ { "type": "MeshRenderer", "fields": { "sharedMaterials": [ { "asset": "Material", "name": "Icon" } ] } } ] },
            { "id": "storePopup", "name": "StorePopup", "parent": "notifications", "components": [
                { "type": "Animation", "fields": { "playAutomatically": false, "clip": { "asset": "AnimationClip", "name": "Pop", "length": 2 } } },
                { "type": "StoreItemNotificationUI", "fields": { "animationNode": { "ref": "storePopup" } } } ] },
            { "id": "achievements", "name": "Achievements", "components": [ { "type": "InGameAchievementMiniGoalManager" }, { "type": "InGameAchievementManager", "fields": {
                "miniGoalManager": { "ref": "achievements" },
                "achievementDifficultySettings": [ { "difficulty": "Gold", "coins": 500, "miniCoins": 50, "miniGoalXP": 100,
                  "displayIcons": [ { "category": "Weapon", "iconAsset": "Gold" } ], "greyDisplayIcons": [ { "category": "Weapon", "iconAsset": "Grey" } ] } ] } } ] },
            { "name": "a_sharpshooter", "parent": "achievements", "components": [ { "type": "InGameAchievement", "fields": { "achievementID": "sharpshooter", "displayTitle": "Sharpshooter",
                "achievementType": "BigAchievement", "completionType": "Counter", "countLimit": 10 } } ] },
            { "name": "b_survivor", "parent": "achievements", "components": [ { "type": "InGameAchievement", "fields": { "achievementID": "survivor", "displayTitle": "Survivor",
                "achievementType": "BigAchievement", "completionType": "Counter", "countLimit": 5 } } ] },
            { "name": "m_kill", "parent": "achievements", "components": [ { "type": "InGameAchievement", "fields": { "achievementID": "kill_5", "description": "Kill 5",
                "achievementType": "MiniGoal", "completionType": "Counter", "countLimit": 5, "miniGoalOrder": 0 } } ] },
            { "name": "m_rescue", "parent": "achievements", "components": [ { "type": "InGameAchievement", "fields": { "achievementID": "rescue", "description": "Rescue",
                "achievementType": "MiniGoal", "completionType": "OnceOff", "miniGoalOrder": 1 } } ] },
            { "name": "m_jump", "parent": "achievements", "components": [ { "type": "InGameAchievement", "fields": { "achievementID": "jump", "description": "Jump",
                "achievementType": "MiniGoal", "completionType": "OnceOff", "miniGoalOrder": 2 } } ] },
            { "name": "m_climb", "parent": "achievements", "components": [ { "type": "InGameAchievement", "fields": { "achievementID": "climb", "description": "Climb",
                "achievementType": "MiniGoal", "completionType": "OnceOff", "miniGoalOrder": 3 } } ] } ] }
        """;

    // The achievement list screen and its row prefab.
    const string ListScreen = """
        { "objects": [
            { "id": "list", "name": "AchievementList", "components": [ { "type": "InGameAchievementMenu", "fields": { "achievementMenuItem": { "ref": "item" },
                "achievementItemParent": { "ref": "scroller" }, "scroller": { "ref": "scroller" }, "itemSpacing": [0, -1, 0] } } ] },
            { "id": "scroller", "name": "Scroller", "parent": "list", "components": [ { "type": "Rigidbody", "fields": { "isKinematic": true } },
                                                                                       { "type": "UIDragScroll", "fields": { "viewPortCamTag": "" } } ] } ],
          "prefabs": [
            { "id": "item", "name": "Achievement", "components": [ { "type": "InGameAchievementMenuItem", "fields": { "heading": { "ref": "heading" },
                "description": { "ref": "description" }, "percentage": { "ref": "percent" }, "medal": { "ref": "medal" }, "background": { "ref": "medal" }, "positionNode": { "ref": "item" } } } ] },
            { "id": "heading", "name": "Heading", "parent": "item", "components": [ { "type": "TextMesh" } ] },
            { "id": "description", "name": "Description", "parent": "item", "components": [ { "type": "TextMesh", "fields": { "text": "________________________________________", "font": { "asset": "Font", "name": "Font" } } }, { "type": "MeshRenderer" } ] },
            { "id": "percent", "name": "Percent", "parent": "item", "components": [ { "type": "TextMesh" }, { "type": "MeshRenderer" } ] },
            { "id": "medal", "name": "Medal", "parent": "item", "components": [ { "type": "MeshRenderer", "fields": { "sharedMaterials": [ { "asset": "Material", "name": "Medal" } ] } } ] } ] }
        """;

    // The mini goals screen: its goal row and XP bar prefabs, the promotion popup and the reward roulette.
    const string MiniGoalScreen = """
        { "assets": [ { "id": "on", "asset": "AnimationClip", "name": "SlideOn", "length": 0.3 }, { "id": "off", "asset": "AnimationClip", "name": "SlideOff", "length": 0.3 },
                      { "id": "medal", "asset": "AnimationClip", "name": "Medal", "length": 0.5 }, { "id": "medalOff", "asset": "AnimationClip", "name": "MedalOff", "length": 0.1 },
                      { "id": "fill", "asset": "AnimationClip", "name": "Fill", "length": 1 }, { "id": "still", "asset": "AnimationClip", "name": "Still", "length": 1 },
                      { "id": "shake", "asset": "AnimationClip", "name": "Shake", "length": 1 }, { "id": "darken", "asset": "AnimationClip", "name": "Darken", "length": 0.2 },
                      { "id": "lighten", "asset": "AnimationClip", "name": "Lighten", "length": 0.2 }, { "id": "rankUp", "asset": "AnimationClip", "name": "RankUp", "length": 1 },
                      { "id": "spin", "asset": "AnimationClip", "name": "Spin", "length": 1 }, { "id": "reward", "asset": "AnimationClip", "name": "Reward", "length": 0.5 },
                      { "id": "material", "asset": "Material", "name": "Icon" }, { "id": "font", "asset": "Font", "name": "Font" } ],
          "objects": [
            { "name": "UIMenuManager", "components": [ { "type": "UIMenuManager", "fields": { "hideAllOnStart": true, "menus": [ { "ref": "menu" } ] } } ] },
            { "name": "Input", "components": [ { "type": "InputManager" } ] },
            { "id": "menu", "name": "MiniGoals", "components": [ { "type": "UIMenu", "fields": { "transitions": [ { "transitionType": "Forward" } ] } },
                { "type": "Animation", "fields": { "playAutomatically": false, "clips": [ { "ref": "darken" }, { "ref": "lighten" } ] } }, { "type": "AudioSource" },
                { "type": "InGameMiniGoalMenu", "fields": { "itemPositions": [ { "ref": "p0" }, { "ref": "p1" }, { "ref": "p2" } ], "shuffleTransforms": [ { "ref": "p0" }, { "ref": "p1" }, { "ref": "p2" } ],
                  "menuItemPrefab": { "ref": "goal" }, "xpBarPosition": { "ref": "bar" }, "xpBarPrefab": { "ref": "xpBar" }, "audioNode": { "ref": "menu" }, "miniGoalsMenu": { "ref": "menu" },
                  "uiElementBack": { "ref": "back" }, "uiElementMenu": { "ref": "back" }, "uiElementNext": { "ref": "back" },
                  "promotionPopup": { "ref": "promotion" }, "rewardRoulette": { "ref": "roulette" }, "minigoalCounter": { "ref": "counter" } } } ] },
            { "id": "p0", "name": "Goal0", "parent": "menu" }, { "id": "p1", "name": "Goal1", "parent": "menu" }, { "id": "p2", "name": "Goal2", "parent": "menu" },
            { "id": "bar", "name": "Bar", "parent": "menu" },
            { "id": "back", "name": "Back", "parent": "menu", "components": [ { "type": "UIElement" } ] },
            { "id": "counter", "name": "Counter", "parent": "menu", "components": [ { "type": "TextMesh" }, { "type": "AchievementCounter", "fields": { "text": { "ref": "counter" } } } ] },
            { "id": "promotion", "name": "Promotion", "parent": "menu", "components": [
                { "type": "Animation", "fields": { "playAutomatically": false, "clips": [ { "ref": "on" }, { "ref": "off" }, { "ref": "rankUp" } ] } }, { "type": "AudioSource" },
                { "type": "SlideOnOff", "fields": { "slideOn": { "ref": "on" }, "slideOff": { "ref": "off" }, "automaticSlideOff": false } },
                { "type": "SharedParticleEmitter", "fields": { "emitOnStart": false, "emitOnEnable": false } },
                { "type": "PromotionPopup", "fields": { "slideOnOff": { "ref": "promotion" }, "rankUpAnimation": { "ref": "rankUp" }, "medalRenderer": { "ref": "promotionMedal" },
                  "rankTitleText": { "ref": "promotionTitle" }, "emitOnce": { "ref": "promotion" } } } ] },
            { "id": "promotionTitle", "name": "Title", "parent": "promotion", "components": [ { "type": "TextMesh" } ] },
            { "id": "promotionMedal", "name": "Medal", "parent": "promotion", "components": [ { "type": "MeshRenderer", "fields": { "sharedMaterials": [ { "ref": "material" } ] } } ] },
            { "id": "roulette", "name": "Roulette", "parent": "menu", "components": [
                { "type": "Animation", "fields": { "playAutomatically": false, "clips": [ { "ref": "on" }, { "ref": "off" }, { "ref": "spin" }, { "ref": "reward" } ] } }, { "type": "AudioSource" },
                { "type": "SlideOnOff", "fields": { "slideOn": { "ref": "on" }, "slideOff": { "ref": "off" }, "automaticSlideOff": false } },
                { "type": "SharedParticleEmitter", "fields": { "emitOnStart": false, "emitOnEnable": false } },
                { "type": "RewardRoulette", "fields": { "slideOnOff": { "ref": "roulette" }, "spinAnimation": { "ref": "spin" }, "rewardAnimation": { "ref": "reward" }, "emitOnce": { "ref": "roulette" },
                  "icon": { "ref": "rouletteIcon" }, "rewardText": { "ref": "rouletteText" }, "spinAgainText": { "ref": "spinText" }, "spinAgainButton": { "ref": "spinAgain" }, "doneButton": { "ref": "done" },
                  "coinsRewards": { "ref": "coins100" }, "ShotGunRewards": { "ref": "shotgun" }, "UziRewards": { "ref": "uzi" } } } ] },
            { "id": "rouletteIcon", "name": "Icon", "parent": "roulette", "components": [ { "type": "MeshRenderer", "fields": { "sharedMaterials": [ { "ref": "material" } ] } } ] },
            { "id": "rouletteText", "name": "Reward", "parent": "roulette", "components": [ { "type": "TextMesh" }, { "type": "MeshRenderer" } ] },
            { "id": "spinText", "name": "SpinAgainText", "parent": "roulette", "components": [ { "type": "TextMesh" } ] },
            { "id": "spinAgain", "name": "SpinAgain", "parent": "roulette", "components": [ { "type": "UIElement" } ] },
            { "id": "done", "name": "Done", "parent": "roulette", "components": [ { "type": "UIElement" } ] },
            { "id": "coins100", "name": "Coins100", "parent": "roulette", "components": [ { "type": "FreeCoins", "fields": { "freeCoins": 100, "description": "+100" } },
                { "type": "PromotionRewardDefinition", "fields": { "reward": { "ref": "coins100" }, "rewardsname": "FreeCoins2" } } ] },
            { "id": "coins200", "name": "Coins200", "parent": "roulette", "components": [ { "type": "FreeCoins", "fields": { "freeCoins": 200, "description": "+200" } },
                { "type": "PromotionRewardDefinition", "fields": { "reward": { "ref": "coins200" }, "rewardsname": "FreeCoins3" } } ] },
            { "id": "shotgun", "name": "Shotgun", "parent": "roulette", "components": [ { "type": "FreeStoreItem", "fields": { "storeItemID": "shotgun" } } ] },
            { "id": "uzi", "name": "Uzi", "parent": "roulette", "components": [ { "type": "FreeStoreItem", "fields": { "storeItemID": "uzi" } } ] } ],
          "prefabs": [
            { "id": "goal", "name": "GoalRow", "components": [
                { "type": "Animation", "fields": { "playAutomatically": false, "clips": [ { "ref": "on" }, { "ref": "off" }, { "ref": "medal" }, { "ref": "medalOff" } ] } }, { "type": "AudioSource" },
                { "type": "SlideOnOff", "fields": { "slideOn": { "ref": "on" }, "slideOff": { "ref": "off" }, "automaticSlideOff": false } },
                { "type": "InGameMiniGoalMenuItem", "fields": { "description": { "ref": "goalText" }, "completion": { "ref": "goalDone" }, "reward": { "ref": "goalReward" },
                  "greyIcon": { "ref": "goalIcon" }, "icon": { "ref": "goalIcon" }, "background": { "ref": "goalIcon" }, "slideOnOff": { "ref": "goal" },
                  "medalAwardedAnimation": { "ref": "medal" }, "medalOffAnimation": { "ref": "medalOff" } } } ] },
            { "id": "goalText", "name": "Description", "parent": "goal", "components": [ { "type": "TextMesh", "fields": { "text": "________________________________________", "font": { "ref": "font" } } }, { "type": "MeshRenderer" } ] },
            { "id": "goalDone", "name": "Completion", "parent": "goal", "components": [ { "type": "TextMesh" } ] },
            { "id": "goalReward", "name": "Reward", "parent": "goal", "components": [ { "type": "TextMesh" } ] },
            { "id": "goalIcon", "name": "Icon", "parent": "goal", "components": [ { "type": "MeshRenderer", "fields": { "sharedMaterials": [ { "ref": "material" } ] } } ] },
            { "id": "xpBar", "name": "XPBar", "components": [
                { "type": "Animation", "fields": { "playAutomatically": false, "clips": [ { "ref": "fill" }, { "ref": "still" }, { "ref": "shake" } ] } },
                { "type": "SharedParticleEmitter", "fields": { "emitOnStart": false, "emitOnEnable": false } },
                { "type": "RankXPBar", "fields": { "fillAnimation": { "ref": "fill" }, "stillAnimation": { "ref": "still" }, "shakeAnimation": { "ref": "shake" },
                  "darkenAnimation": { "ref": "darken" }, "lightenAnimation": { "ref": "lighten" }, "rankNameDisplay": { "ref": "rankName" }, "sharedEmitter": { "ref": "xpBar" },
                  "particleAnimationHack": { "ref": "xpBar" } } } ] },
            { "id": "rankName", "name": "Rank", "parent": "xpBar", "components": [ { "type": "TextMesh" } ] } ] }
        """;

    public ProgressTests()
    {
        // Settings.ResourcesFolder is pointed at a resources folder inside the data folder. One
        // small Material JSON is written there for each name, GoldMaterial and GreyMaterial, which
        // are the names the list test expects on its medals.
        Settings.ResourcesFolder = Path.Combine(dataFolder, "resources");
        Directory.CreateDirectory(Settings.ResourcesFolder);
        foreach (string m in new[] { "GoldMaterial", "GreyMaterial" })
            File.WriteAllText(Path.Combine(Settings.ResourcesFolder, m + ".json"), "{ \"asset\": \"Material\", \"name\": \"" + m + "\" }");
    }

    /// <summary>A new start of the program over the same data folder, with these scenes.</summary>
    static void Restart(params string[] scenes)
    {
        // NewStart begins again over the same data folder, so only what was saved survives. Each
        // scene is spawned in the order given, and one frame then lets them all start together.
        NewStart();
        foreach (string scene in scenes) Spawn(scene);
        Engine.Frame();
    }

    static string Text(string path)
    {
        // Finds text by a two-part path. It returns the first TextMesh whose own name is the
        // second part and whose parent's name starts with the first part, so a clone such as
        // XPBar(Clone) still matches. The parent name also tells apart the two Coins texts under
        // AchievementPopup and GoalPopup. First throws if nothing matches, and any parts after the
        // second are ignored.
        string[] names = path.Split('/');
        return Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>()
            .First(t => t.name == names[1] && t.transform.parent.name.StartsWith(names[0])).text;
    }

    [Fact]
    public void ACompletedAchievementPaysCoinsPopsUpIsReportedListedSavedAndLoadedBack()
    {
        Spawn(Scene);
        Engine.Frame();
        // Sharpshooter needs a count of 10. Reports of 4 and then 6 reach it, while survivor stays
        // at 2 of 5. Nothing has been paid after the first two reports, so coins are only awarded
        // on completion.
        InGameAchievementManager.ReportAchievement("sharpshooter", 4);
        InGameAchievementManager.ReportAchievement("survivor", 2);
        Engine.Frame();
        Assert.Equal(0, Wallet.GetCoins());
        InGameAchievementManager.ReportAchievement("sharpshooter", 6);
        Engine.Frames(2);

        // The Gold difficulty pays 500 coins, which the popup shows as r500. The platform's
        // progress for sharpshooter is 100, and the achievements file is written under the
        // player's prefix.
        Assert.Equal(500, Wallet.GetCoins());
        Assert.Equal("Sharpshooter", Text("AchievementPopup/Title"));
        Assert.Equal("r500", Text("AchievementPopup/Coins"));
        Assert.Equal(100f, PlatformServices.Progress["sharpshooter"]);
        Assert.True(File.Exists(Path.Combine(dataFolder, AchievementFile)));

        // After a restart the list screen is spawned alongside the scene, and
        // UpdateAchievementItems fills it. Three frames then pass before the rows are read.
        Restart(Scene, ListScreen);
        ((InGameAchievementMenu)Object.FindObjectOfType(typeof(InGameAchievementMenu))).UpdateAchievementItems();   // the list screen is shown
        Engine.Frames(3);
        InGameAchievementMenuItem[] rows = Object.FindObjectsOfType(typeof(InGameAchievementMenuItem)).Cast<InGameAchievementMenuItem>().ToArray();
        // Rows are picked out by heading text, so their order does not matter. Single throws if a
        // heading is missing or appears twice.
        InGameAchievementMenuItem sharpshooter = rows.Single(r => r.heading.text == "Sharpshooter"), survivor = rows.Single(r => r.heading.text == "Survivor");
        Assert.Equal(2, rows.Length);                   // big achievements only
        // The completed achievement shows the gold material and the open one the grey. Survivor's
        // 2 of 5, loaded back from the save, shows as 40%.
        Assert.Equal("GoldMaterial", sharpshooter.medal.sharedMaterial.name);
        Assert.Equal("GreyMaterial", survivor.medal.sharedMaterial.name);
        Assert.Equal("40%", survivor.percentage.text);
        Assert.Equal(500, Wallet.GetCoins());           // the award is not paid again
    }

    /// <summary>Completes a mini goal and shows the mini goals screen: the medal is stamped, the XP fills the bar to the
    /// next rank, the promotion pops up and the roulette gives the first promotion's reward.</summary>
    static RewardRoulette Promote(int coins)
    {
        // The mini goals screen is spawned over the persistent scene, and the given coins are
        // added before anything else happens.
        Spawn(Scene);
        Spawn(MiniGoalScreen);
        Engine.Frame();
        Wallet.AddCoins(coins, false);
        // kill_5 has a countLimit of 5, so reporting 5 completes it. Showing the mini goals screen
        // then plays the medal, the XP bar fill, the promotion popup and the roulette. 15 s is
        // allowed for all of them to finish.
        InGameAchievementManager.ReportAchievement("kill_5", 5);
        Engine.Frame();
        InGameMiniGoalMenu.GetInstance().ShowMiniGoalsMain();
        Engine.Seconds(15f);
        return GameObject.Find("Roulette").GetComponent<RewardRoulette>();
    }

    [Fact]
    public void ACompletedMiniGoalGivesXPPromotesAndTheRouletteSpinsAgainForCoins()
    {
        RewardRoulette roulette = Promote(1000);
        // The Gold mini goal gives 100 XP, which meets the second threshold of 100, so the rank
        // index moves from 0 to 1, Corporal. The XP bar text shows the one-based number 2 with the
        // name.
        Assert.Equal(1, RankManager.GetCurrentRank());
        Assert.Equal("军衔等级 2: Corporal", Text("XPBar/Rank"));
        Assert.Equal("Corporal", Text("Promotion/Title"));
        Assert.Equal(1, Store.GetItemQuantity("shotgun"));   // the first promotion's reward
        Assert.Equal("再次旋转 r200", Text("Roulette/SpinAgainText"));
        // 1050 is the 1000 added in Promote plus the mini goal's 50 miniCoins. The spin again text
        // shows the spin_again store item's cost of 200.
        Assert.Equal(1050, Wallet.GetCoins());          // with the mini goal's coins

        // Spinning again takes the 200 and pays the coin reward the roulette lands on. The reward
        // text, with its leading + removed, is the amount won.
        roulette.SpinAgainPressed();
        Engine.Seconds(10f);
        int won = int.Parse(Text("Roulette/Reward").TrimStart('+'));
        Assert.Equal(1050 - 200 + won, Wallet.GetCoins());
        roulette.DonePressed();
        Engine.Seconds(5f);
        // Goals of order 0 to 2 fill the three item positions at first. With kill_5 done, climb,
        // order 3, takes the first position once Done is pressed.
        Assert.Equal("Climb", GameObject.Find("Goal0").GetComponentInChildren<InGameMiniGoalMenuItem>().description.text);   // the next goal takes its place

        Restart(Scene);                                 // the rank comes back from the saved goals
        Assert.Equal(1, RankManager.GetCurrentRank());
        // Climb is still among the active mini goals after the restart, so the list of active
        // goals was saved as well as the rank.
        Assert.Contains(InGameAchievementManager.GetAchievement("climb"), InGameAchievementManager.GetActiveMiniGoals());
    }

    [Fact]
    public void ResettingAchievementsClearsThemTheSaveAndThePlatformButPaysNoAwardTwice()
    {
        Spawn(Scene);
        Engine.Frame();
        InGameAchievementManager.ReportAchievement("sharpshooter", 10);
        Engine.Frame();
        // Resetting through the launcher clears completion, deletes the achievements file and
        // empties the platform's progress, all in the one call.
        GameObject.Find("Launcher").GetComponent<LeaderboardLauncher>().ResetAchievements();
        Assert.False(InGameAchievementManager.GetAchievement("sharpshooter").IsComplete());
        Assert.False(File.Exists(Path.Combine(dataFolder, AchievementFile)));
        Assert.Empty(PlatformServices.Progress);

        // Sharpshooter can be completed again after the reset. The wallet stays at the first 500,
        // so the award is not paid a second time.
        InGameAchievementManager.ReportAchievement("sharpshooter", 10);
        Engine.Frame();
        Assert.True(InGameAchievementManager.GetAchievement("sharpshooter").IsComplete());
        Assert.Equal(500, Wallet.GetCoins());
    }

    static PersistantLevelDataManager StartLevels()
    {
        Make<SaveGameManager>();                        // signs the player in
        return MissingClassesTests.MakeLevelData(7, 2, 2);   // scenes 3-4 are chapter 0, 5-6 chapter 1
    }

    [Fact]
    public void HighScoresMedalsAndChapterUnlocksAreSavedWithACrcAndLoadedBackOnSignIn()
    {
        PersistantLevelDataManager levels = StartLevels();
        // Level 6 belongs to chapter 1, which starts locked.
        Assert.False(levels.LevelUnlocked(6));
        levels.SetHighscore(4, 1200, GameModes.Story);
        levels.SetHighscore(4, 800, GameModes.Story);   // a lower score is no high score
        // Level 6's 300 plus level 4's 1200 make the 1500 story mode score checked after the
        // restart.
        levels.SetHighscore(6, 300, GameModes.Story);
        levels.UnlockChapter(1);                        // the chapter's first mission after its briefing
        PlayerPrefs.SetInt("Level4Medals", 3);          // as the tally screen records them
        // The level-end event writes the scores file, named with the same player prefix as the
        // achievements file.
        SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);
        Assert.True(File.Exists(Path.Combine(dataFolder, "97c51e88scores.save")));

        // After a new start and sign-in, the high score, the chapter unlock and the 3 medals are
        // read back from that file.
        NewStart();
        levels = StartLevels();
        Assert.Equal(1200, levels.GetHighscore(4, GameModes.Story));
        // The total is 1500 and not 2000, so the rejected 800 was not added anywhere.
        Assert.Equal(1500, levels.GetLocalModeScore(GameModes.Story));
        Assert.True(levels.LevelUnlocked(6));
        Assert.Equal(3, levels.GetModeMedalEarnedCount(GameModes.Story));
    }

    [Fact]
    public void AScoresFileThatFailsItsCrcIsNotLoaded()
    {
        PersistantLevelDataManager levels = StartLevels();
        levels.SetHighscore(4, 1200, GameModes.Story);
        SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent);
        // The file is altered after one save. Its CRC no longer matches, so the next start loads
        // nothing and the high score reads 0.
        SpoilSaveFile("97c51e88scores.save");

        NewStart();
        Assert.Equal(0, StartLevels().GetHighscore(4, GameModes.Story));
    }

    [Fact]
    public void StatisticsAreSavedAtALevelsEndAndLoadedAtTheNextStart()
    {
        // Builds a SaveGameManager and a StatisticsManager with two counters, BodyCount and
        // TotalShots. Both counters keep their counts across level loads, and one frame lets them
        // start before they are used.
        StatisticsManager StartStats()
        {
            Make<SaveGameManager>();
            StatisticsManager manager = Make<StatisticsManager>();
            manager.stats = new[] { StatisticsManager.StatID.BodyCount, StatisticsManager.StatID.TotalShots }.Select(id =>
            {
                // Each StatCounter is made on its own object named after its statID.
                StatCounter counter = Make<StatCounter>(id.ToString());
                counter.statID = id;
                counter.resetOnLevelLoad = false;
                return counter;
            }).ToArray();
            Engine.Frame();
            return manager;
        }

        StatisticsManager stats = StartStats();
        // Counts of 12 and 40 are added, and the level-end save event then writes them out.
        stats.stats[0].AddCount(12);
        stats.stats[1].AddCount(40);
        SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);

        // After a new start, the fresh counters built by StartStats read the saved 12 and 40 back.
        NewStart();
        stats = StartStats();
        Assert.Equal(12, stats.stats[0].Count);
        Assert.Equal(40, stats.stats[1].Count);
    }
}
