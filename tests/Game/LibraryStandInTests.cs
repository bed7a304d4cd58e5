using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs that go through the outside-library stand-ins: CloudFile, the platform service and Umeng.</summary>
public class LibraryStandInTests : TestWorld
{
    /// <summary>
    /// Builds a Store whose child objects each carry a StoreItem with the given id; the Store
    /// itself is added last, after its items exist.
    /// </summary>
    static Store MakeStore(params string[] itemIds)
    {
        GameObject root = new GameObject("Store");
        foreach (string id in itemIds)
        {
            GameObject item = new GameObject(id);
            item.transform.parent = root.transform;
            item.AddComponent<StoreItem>().storeItemID = id;
        }
        return root.AddComponent<Store>();
    }

    [Fact]
    public void StoreSaveIsWrittenAndReadBackThroughCloudFile()
    {
        Store store = MakeStore("grenade", "medkit");
        Store.GetStoreItem("grenade").SetQuantity(3);
        Store.GetStoreItem("medkit").SetQuantity(2);
        Wallet.SetCoins(1000);
        // Compared after the reload with what the wallet reported, rather than with the number
        // that was set.
        int coins = Wallet.GetCoins();
        store.Save(null, null, false);
        Assert.True(File.Exists(Path.Combine(dataFolder, "store.save")));

        // A new start of the program: the objects are gone and the wallet is empty.
        NewStart();
        MakeStore("grenade", "medkit").Load(null, null, false);

        Assert.Equal(3, Store.GetItemQuantity("grenade"));
        Assert.Equal(2, Store.GetItemQuantity("medkit"));
        Assert.Equal(coins, Wallet.GetCoins());
    }

    [Fact]
    public void SubmittedScoreComesBackAsThePlayersRank()
    {
        GameObject data = new GameObject("SceneTransferData");
        GameModeManager modes = data.AddComponent<GameModeManager>();
        // One settings entry per mode, with the leaderboard id mode_ plus its index; the board
        // filled below is mode_2, which the Arcade lookups are expected to reach.
        modes.modeSettings = new GameModeSettings[GameModeManager.GameModesCount];
        for (int i = 0; i < modes.modeSettings.Length; i++)
            modes.modeSettings[i] = new GameModeSettings { modeLeaderboardID = "mode_" + i, levels = GameModeSettings.LevelsType.Arcade };
        modes.gameMode = GameModes.Arcade;
        GameObject level = new GameObject("Level00");
        level.transform.parent = data.transform;
        level.AddComponent<LevelData>().levelID = "level_00";
        PersistantLevelDataManager levels = data.AddComponent<PersistantLevelDataManager>();
        levels.firstLevelSceneIndex = 0;
        levels.SetHighscore(0, 500, GameModes.Arcade);
        LeaderboardManager leaderboard = Make<LeaderboardManager>();
        leaderboard.levelData = levels;
        // The player's 500 lies between the rival's 900 and the other's 100, so the rank read back
        // is 2.
        PlatformServices.Boards["mode_2"] = new Dictionary<string, long> { { "rival", 900 }, { "other", 100 } };

        LeaderboardManager.SubmitOnlineScore(0, GameModes.Arcade);
        leaderboard.RetrieveOnlineScoresForPlayer(0, GameModes.Arcade);

        string rankText;
        Assert.Equal(2, LeaderboardManager.GetModeRank(GameModes.Arcade, out rankText));
        Assert.Equal("2", rankText);
        Assert.Equal(500, LeaderboardManager.GetOnlineModeScore(GameModes.Arcade));
    }

    [Fact]
    public void OnlineConfigNoHidesTheGiftPackOffer()
    {
        Make<nativeJNI>();
        GameObject offer = new GameObject("Libao");
        GameObject panel = new GameObject("Panel");
        panel.SetActive(false);
        // Fields are set while the panel is inactive, so its behaviour first runs on the
        // SetActive(true) below.
        panel.AddComponent<DisableLibao1>().Libao = offer;

        panel.SetActive(true);
        Assert.True(offer.activeSelf);

        Umeng.Analytics.OnlineConfig["package1"] = "no";
        // Turned off and on again so the panel checks the config anew after the value changed.
        panel.SetActive(false);
        panel.SetActive(true);
        Assert.False(offer.activeSelf);
    }
}
