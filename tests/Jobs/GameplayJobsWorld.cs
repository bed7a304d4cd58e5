using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>For the in-level jobs' tests: puts fixture scenes (tests/Scenes/...) or inline scene JSON into
/// the running world, enters a level of the build list, and clears the game's statics that outlive objects.</summary>
public abstract class GameplayJobsWorld : TestWorld
{
    readonly string scenes = Settings.ScenesFolder;

    protected GameplayJobsWorld() { ForgetGameStatics(); }

    /// <summary>Clears the game's statics that outlive objects, before a test and after it (for the other test classes).</summary>
    static void ForgetGameStatics()
    {
        MissingClassesTests.ForgetSaveListeners();
        BuildParameters.platform = Platform.AndroidJalneTix;             // as the spawn scene's BuildParameters sets them
        BuildParameters.content = Content.Freemium;
        BuildParameters.staticsSet = true;
        Static(typeof(Platforms), "platformCalculated", false);
        Static(typeof(Contents), "contentCalculated", false);
        Static(typeof(Qualities), "qualityCalculated", false);
        Static(typeof(InitialisationController), "postLoadingCalled", false);
        Static(typeof(InitialisationController), "spawnSceneActive", false);
        Static(typeof(InitialisationController), "onPostLoad", null);
        Static(typeof(InitialisationController), "onPostLoad2", null);
        foreach (string f in new[] { "coins", "coinsSpent" }) Static(typeof(Wallet), f, 0);
        Static(typeof(Wallet), "coinMintValue", 1);
        Wallet.GetClaimedAwards().Clear();
        Wallet.onCoinsAdded = Wallet.onCoinsSpent = Wallet.onCoinsSet = null;
        ChopperReached.levelEnded = false;
        ScoreTally.minMedals = 3;
        ScoreTally.isshowscoretally = true;
        Store.TaoZhuangNumber = 0;
        DeltaRealtime.deltaRealtime = DeltaRealtime.deltaRealtimeCapped = 0f;
        Static(typeof(PauseGameControl), "pauseCounter", 0);
        Static(typeof(PauseGameControl), "timeScaleWhenPaused", 1f);
        Static(typeof(UIMenuManager), "onUIMenuChanged", null);
        Static(typeof(Equipment), "equippedPrefab", new Dictionary<Equipment.EquipmentType, Equipment>());
        Equipment.onEquippedPrefabChanged = null;
        Static(typeof(SlowTimeController), "originalFixedDeltaTime", 0.016f);
        Static(typeof(SlowTimeController), "defaultFixedDeltaTime", 0.016f);
    }

    public override void Dispose()
    {
        Settings.ScenesFolder = scenes;
        base.Dispose();
        ForgetGameStatics();
    }

    /// <summary>Sets a game class's static field (a leftover of an earlier test).</summary>
    protected static void Static(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    static string Json(string fixtureOrJson)
    {
        if (fixtureOrJson.TrimStart().StartsWith("{")) return fixtureOrJson;
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
        {
            string path = Path.Combine(d.FullName, "tests", "Scenes", fixtureOrJson);
            if (File.Exists(path)) return File.ReadAllText(path);
        }
        throw new FileNotFoundException(fixtureOrJson);
    }

    /// <summary>Adds a scene's objects to the running world, as an additive load does; hands back its roots.</summary>
    protected static List<GameObject> Spawn(string fixtureOrJson, bool persistent = false)
    {
        JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        List<GameObject> roots = SceneFile.Build(JsonDocument.Parse(Json(fixtureOrJson), options).RootElement.Clone(), false);
        foreach (GameObject go in roots)
        {
            if (persistent && go.transform.parent == null) Object.DontDestroyOnLoad(go);
            if (go.activeInHierarchy) Engine.ActivateObject(go);
        }
        return roots;
    }

    /// <summary>Loads a scene as the build list's level of that index, the other levels being empty (objects
    /// spawned persistent stay).</summary>
    protected void EnterLevel(int index, string fixtureOrJson)
    {
        Settings.ScenesFolder = Path.Combine(dataFolder, "scenes");
        Directory.CreateDirectory(Settings.ScenesFolder);
        for (int i = 0; i < ProjectSettings.Scenes.Count; i++)
            File.WriteAllText(Path.Combine(Settings.ScenesFolder, ProjectSettings.Scenes[i] + ".json"), i == index ? Json(fixtureOrJson) : "{}");
        Application.LoadLevel(index);
        Engine.Frame();
    }

    /// <summary>A level's InitialisationController, made before the level's other objects: its Start, first of
    /// the next frame's, fires the post-load message.</summary>
    protected static void Initialiser()
    {
        GameObject go = new GameObject("Init");
        go.SetActive(false);
        go.AddComponent<InitialisationController>().initialisationOrder = new InitialisationParameters[0];
        go.SetActive(true);
    }

    protected static T Find<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

    protected static string Text(string path) { return Find<TextMesh>(path).text; }

    protected static int Count(string name) { return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name); }
}
