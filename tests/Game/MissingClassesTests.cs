/*
 * Covers game classes that manage levels, saves and checks: MissionControl moving between scenes
 * of a small build list, the CRC and MD5 helpers, and the medal tip of a locked level.
 * MakeLevelData builds the shared persistent level object and is also used by other test classes.
 * StartInLevel writes a build list of empty scene files, points the engine's folders at them and
 * loads a level before each MissionControl test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MissingClassesTests : TestWorld
{
    /// <summary>
    /// Records, in order, which of the three retain messages its object is sent, so a test can tell
    /// what data a scene change keeps.
    /// </summary>
    class RetainRecorder : MonoBehaviour
    {
        public readonly List<string> messages = new List<string>();
        void OnRetainData() { messages.Add("OnRetainData"); }
        void OnDoNotRetainData() { messages.Add("OnDoNotRetainData"); }
        void OnRetainPowerupsOnlyData() { messages.Add("OnRetainPowerupsOnlyData"); }
    }

    /// <summary>The persistent "SceneTransferData" object as the spawn scene makes it: levels, modes, level data, persistent data.</summary>
    internal static PersistantLevelDataManager MakeLevelData(int levelCount, int chapterLevelCount, int chapterCount = 3)
    {
        GameObject data = new GameObject("SceneTransferData");
        // Kept inactive while children and components are added and filled in, so nothing on it
        // wakes until the SetActive(true) at the end.
        data.SetActive(false);
        data.tag = "SceneTransferData";
        for (int i = 0; i < levelCount; i++)
        {
            // Children are named Level00, Level01 and so on, with ids level0, level1, in creation
            // order.
            LevelData level = new GameObject("Level" + i.ToString("D2")).AddComponent<LevelData>();
            level.levelID = "level" + i;
            level.displayName = "Level " + i;
            level.transform.parent = data.transform;
        }
        GameModeManager modes = data.AddComponent<GameModeManager>();
        modes.gameMode = GameModes.Story;
        // One default settings entry for every mode, so indexing by any mode value finds one.
        modes.modeSettings = Enumerable.Range(0, GameModeManager.GameModesCount).Select(i => new GameModeSettings()).ToArray();
        PersistantLevelDataManager levels = data.AddComponent<PersistantLevelDataManager>();
        levels.chapterLevelCount = chapterLevelCount;
        levels.chapterCount = chapterCount;
        levels.chapterUnlockStoreItemIDs = new string[0];
        data.AddComponent<PersistantDataSingleton>();
        data.SetActive(true);
        return levels;
    }

    /// <summary>A build list of empty scenes; levels are scenes 3 and 4, in one chapter; MissionControl waits in scene 3.</summary>
    MissionControl StartInLevel(out RetainRecorder retained)
    {
        string[] names = { "Splash", "Spawn", "Camp", "Level0", "Level1" };
        string settings = Path.Combine(dataFolder, "settings");
        Directory.CreateDirectory(settings);
        // Five scenes, so Level0 and Level1 sit at build indices 3 and 4 and Camp sits at 2.
        File.WriteAllText(Path.Combine(settings, "EditorBuildSettings.json"), "{ \"scenes\": [" + string.Join(",", names.Select(n => "\"" + n + "\"")) + "] }");
        foreach (string n in names) File.WriteAllText(Path.Combine(dataFolder, n + ".json"), "{ \"objects\": [] }");
        Settings.ProjectSettingsFolder = settings;
        Settings.ScenesFolder = dataFolder;
        ProjectSettings.Reset();
        retained = MakeLevelData(5, 2, 1).gameObject.AddComponent<RetainRecorder>();
        MissionControl missionControl = Make<MissionControl>();
        // A non-additive load destroys every root object not marked this way, so without it
        // MissionControl would not survive the loads.
        Object.DontDestroyOnLoad(missionControl.gameObject);
        Application.LoadLevel(3);
        // A requested load happens at the end of the frame, so this frame is what makes scene 3
        // current.
        Engine.Frame();
        return missionControl;
    }

    [Fact]
    public void MissionControlLoadsTheNextLevelAfterTheDelayAndBaseCampAfterTheLast()
    {
        MissionControl missionControl = StartInLevel(out RetainRecorder retained);
        // With a 1 second delay, the switch comes between 0.9 and 1.1 seconds later.
        Assert.Equal(4, missionControl.LaunchNextLevel(true, 1f));
        Engine.Seconds(0.9f);
        Assert.Equal(3, Application.loadedLevel);
        Engine.Seconds(0.2f);
        Assert.Equal(4, Application.loadedLevel);
        Assert.Empty(retained.messages);                      // what ChopperReached retained goes on

        // Level 4 is the last one, so the next launch goes to Camp at index 2; even a zero delay
        // still needs a frame to load.
        Assert.Equal(2, missionControl.LaunchNextLevel(true, 0f));
        Engine.Frame();
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(new[] { "OnDoNotRetainData" }, retained.messages);   // nothing is carried into base camp
    }

    [Fact]
    public void MissionControlPicksAnotherLevelOfTheModeAndRetriesKeepingPowerUps()
    {
        MissionControl missionControl = StartInLevel(out RetainRecorder retained);
        PersistantLevelDataManager levels = PersistantLevelDataManager.GetInstance();
        GameModeManager modes = levels.GetComponent<GameModeManager>();
        modes.gameMode = GameModes.Timebomb;
        modes.modeSettings[(int)GameModes.Timebomb].levels = GameModeSettings.LevelsType.Arena;
        // Only levels 3 and 4 are marked for Timebomb, and the pick made from scene 3 is expected
        // to be 4.
        levels.GetLevelData(3).isInTimebombMode = levels.GetLevelData(4).isInTimebombMode = true;
        Assert.Equal(4, missionControl.LaunchRandomLevel(true, 0f));
        Engine.Frame();
        Assert.Equal(4, Application.loadedLevel);

        missionControl.Retry(true, 0f);
        Engine.Frame();
        Assert.Equal(4, Application.loadedLevel);
        Assert.Equal(new[] { "OnRetainPowerupsOnlyData" }, retained.messages);
    }

    [Fact]
    public void CrcCheckManagerChecksACrc32()
    {
        Assert.Equal("3421780262", CRCCheckManager.GenerateCRC("123456789"));   // CRC-32's check value, 0xCBF43926
        ulong crc = 0;
        byte[] saved = CRCCheckManager.CRCData(new byte[] { 1, 2, 3, 4 }, ref crc);
        BinaryReader reader = new BinaryReader(new MemoryStream(saved));
        Assert.True(CRCCheckManager.CheckCRCValid(ref reader, saved, ref crc));
        // Flipping one bit of the saved bytes must make the same check fail.
        saved[9] ^= 1;
        reader = new BinaryReader(new MemoryStream(saved));
        Assert.False(CRCCheckManager.CheckCRCValid(ref reader, saved, ref crc));
    }

    [Fact]
    public void SaveGameManagerGivesMd5DeviceAndPlayerIds()
    {
        Make<SaveGameManager>();
        string player = null, device = null;
        // The callback is expected to run before Trigger returns, since its values are checked
        // right after.
        SaveGameManager.Trigger((playerID, deviceID, authenticated) => { player = playerID; device = deviceID; });
        Assert.Equal("b3825df282b81f008b13983fb43ffb57", device);   // MD5 of "not_used"
        Assert.Equal("97c51e88", player);                           // MD5 of "Player 1", first 8 digits
    }

    [Fact]
    public void LevelLockTellsTheMedalsALevelNeedsFromNewDate()
    {
        // No level objects are made; chapters hold sixteen levels each.
        MakeLevelData(0, 16);
        GameObject go = new GameObject("LevelLock");
        go.SetActive(false);
        // Added while the object is inactive, so tipString is set before LevelLock first runs when
        // the object is activated.
        LevelLock levelLock = go.AddComponent<LevelLock>();
        levelLock.tipString = go.AddComponent<TextMesh>();
        LevelLock.SelectedLevel = 7;                                // the 5th level of the first chapter
        go.SetActive(true);
        Assert.Contains("并且" + NewDate.Chapter1NeedMedal[4] + "颗奖章", levelLock.tipString.text);
    }
}
