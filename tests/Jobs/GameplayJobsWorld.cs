using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>For the in-level jobs' tests: the build's statics as the spawn scene sets them, and a level of the build
/// list entered from a fixture scene (tests/Scenes/...) or inline scene JSON.</summary>
public abstract class GameplayJobsWorld : TestWorld
{
    protected GameplayJobsWorld()
    {
        BuildParameters.platform = Platform.AndroidJalneTix;             // as the spawn scene's BuildParameters sets them
        BuildParameters.staticsSet = true;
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

    protected static string Text(string path) { return Find<TextMesh>(path).text; }

    protected static int Count(string name) { return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name); }
}
