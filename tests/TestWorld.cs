using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine for each test: no objects, new time, an empty data folder, the game's statics (and those
/// of the outside-library stand-ins) as a new start of the program has them, and the engine's folders put back after.</summary>
public abstract class TestWorld : IDisposable
{
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    readonly string scenes = Settings.ScenesFolder, resources = Settings.ResourcesFolder, projectSettings = Settings.ProjectSettingsFolder;

    protected TestWorld()
    {
        NewStart();
        Engine.Echo = false;
        Settings.DataFolder = dataFolder;
        Directory.CreateDirectory(dataFolder);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Settings.ScenesFolder = scenes;
        Settings.ResourcesFolder = resources;
        Settings.ProjectSettingsFolder = projectSettings;
        ProjectSettings.Reset();
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }

    static List<(FieldInfo field, object value, object[] items)> firstStatics;

    /// <summary>A new start of the program over the same data folder: the objects and unsaved PlayerPrefs are gone, and every
    /// static field of the program's own assemblies is back as it stood when the first test began (lists and dictionaries
    /// with their first contents).</summary>
    protected static void NewStart()
    {
        Engine.Reset();
        if (firstStatics == null)
        {
            firstStatics = new List<(FieldInfo, object, object[])>();
            foreach (string name in new[] { "Game", "Umeng", "iPodStateManager", "Vectrosity", "CloudFile", "AndroidActivity" })
                foreach (Type type in Assembly.Load(name).GetTypes())
                    if (!type.IsGenericTypeDefinition)
                        foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsLiteral)
                            {
                                object v = f.GetValue(null);
                                firstStatics.Add((f, v, v is IDictionary d ? d.Cast<DictionaryEntry>().Cast<object>().ToArray()
                                    : v is IList l ? l.Cast<object>().ToArray() : null));
                            }
        }
        foreach (var (f, v, items) in firstStatics)
        {
            if (!f.IsInitOnly) f.SetValue(null, v);
            if (v is IDictionary d) { d.Clear(); foreach (DictionaryEntry e in items) d.Add(e.Key, e.Value); }
            else if (v is Array a) Array.Copy(items, a, items.Length);
            else if (v is IList l) { l.Clear(); foreach (object o in items) l.Add(o); }
        }
    }

    /// <summary>A path in the repository: the folder holding Game.slnx, above the test assembly.</summary>
    protected static string Repo(params string[] parts)
    {
        DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(d.FullName, "Game.slnx"))) d = d.Parent;
        return Path.Combine(d.FullName, Path.Combine(parts));
    }

    /// <summary>Scene file JSON as given, or read from a fixture file under tests/Scenes.</summary>
    protected static string Json(string fixtureOrJson)
    {
        return fixtureOrJson.TrimStart().StartsWith("{") ? fixtureOrJson : File.ReadAllText(Repo("tests", "Scenes", fixtureOrJson));
    }

    /// <summary>Adds a scene's objects (scene file JSON or a fixture) to the running world, as an additive load does; hands
    /// back its roots.</summary>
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

    /// <summary>A tap at a screen point: the finger down for a frame, then up.</summary>
    protected static void Tap(Vector2 at)
    {
        Input.TouchDown(0, at);
        Engine.Frame();
        Input.TouchUp(0);
        Engine.Frame();
    }

    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    protected static T Find<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

    /// <summary>Changes one bit inside a save file in the data folder, so its CRC no longer matches.</summary>
    protected void SpoilSaveFile(string name)
    {
        string file = Path.Combine(dataFolder, name);
        byte[] bytes = File.ReadAllBytes(file);
        bytes[bytes.Length - 20] ^= 1;
        File.WriteAllBytes(file, bytes);
    }

    protected static string CurrentMenu() { return UIMenuManager.GetInstance().GetCurrentMenu().name; }
}
