using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SceneProbe : MonoBehaviour
{
    public static readonly List<string> log = new List<string>();
    public GameObject target;
    public SceneProbe other;
    public ProbePayload payload;
    public int[] numbers;
    public bool keep;
    [SerializeField] int secret;
    internal int hidden;
    public int Secret { get { return secret; } }
    void Awake() { log.Add("Awake " + name); if (keep) DontDestroyOnLoad(gameObject); }
    void OnLevelWasLoaded(int level) { log.Add("Loaded " + level + " " + name); }
    void OnDestroy() { log.Add("Destroy " + name); }
}

[Serializable]
public class ProbePayload
{
    public GameObject target;
    public List<string> words;
}

public class SceneLoader : MonoBehaviour
{
    public int resumedFrame;
    IEnumerator Start() { yield return Application.LoadLevelAdditiveAsync(1); resumedFrame = Time.frameCount; }
}

public class SceneInvokerHolder : MonoBehaviour
{
    public Invoker onTap;
}

public class SceneInvokerTarget : MonoBehaviour
{
    public int total;
    void Add(int amount) { total += amount; }
}

public class ScenesTests : TestWorld
{
    readonly string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    readonly string scenes, resources, settings;

    const string Alpha = """
        { "objects": [ { "id": "spawner", "name": "Spawner", "components": [ { "type": "SceneProbe", "fields": { "target": { "ref": "gun" } } } ] },
                       { "name": "Keeper", "components": [ { "type": "SceneProbe", "fields": { "keep": true } } ] } ],
          "prefabs": [ { "id": "gun", "name": "Gun", "position": [1, 2, 3],
                         "components": [ { "type": "SceneProbe", "fields": { "target": { "ref": "muzzle" }, "other": { "ref": "gun" }, "secret": 5,
                                                                             "payload": { "target": { "ref": "muzzle" }, "words": ["bang"] } } } ] },
                       { "id": "muzzle", "name": "Muzzle", "parent": "gun",
                         "components": [ { "type": "SceneProbe", "fields": { "target": { "ref": "spawner" } } } ] } ] }
        """;
    const string Beta = """{ "objects": [ { "name": "Other", "components": [ { "type": "SceneProbe" } ] } ] }""";

    public ScenesTests()
    {
        scenes = Path.Combine(root, "scenes"); resources = Path.Combine(root, "resources"); settings = Path.Combine(root, "settings");
        foreach (string d in new[] { scenes, resources, settings }) Directory.CreateDirectory(d);
        File.WriteAllText(Path.Combine(settings, "EditorBuildSettings.json"), """{ "scenes": ["Alpha", "Beta"] }""");
        Settings.ScenesFolder = scenes; Settings.ResourcesFolder = resources; Settings.ProjectSettingsFolder = settings;
        ProjectSettings.Reset();
        Write(scenes, "Alpha", Alpha);
        Write(scenes, "Beta", Beta);
        SceneProbe.log.Clear();
    }

    public override void Dispose()
    {
        base.Dispose();
        try { Directory.Delete(root, true); } catch (IOException) { }
    }

    static void Write(string folder, string name, string json)
    {
        string path = Path.Combine(folder, name + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, json);
    }

    [Fact]
    public void ASceneWithAPrefabLoadsByIndexAndByName()
    {
        Engine.Boot();
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal("Alpha", Application.loadedLevelName);
        SceneProbe spawner = GameObject.Find("Spawner").GetComponent<SceneProbe>();
        Assert.Null(GameObject.Find("Gun"));                 // a prefab is kept out of the scene
        Assert.Empty(spawner.numbers);                       // serialised arrays are never null
        GameObject gun = (GameObject)Object.Instantiate(spawner.target);
        Assert.Equal("Gun(Clone)", gun.name);
        Assert.Equal(new Vector3(1f, 2f, 3f), gun.transform.position);
        Assert.Contains("Awake Gun(Clone)", SceneProbe.log);

        Application.LoadLevel("Beta");
        Assert.Equal(0, Application.loadedLevel);            // deferred to the end of the frame
        Engine.Frame();
        Assert.Equal(1, Application.loadedLevel);
        Assert.Null(GameObject.Find("Spawner"));
        Assert.NotNull(GameObject.Find("Other"));

        Application.LoadLevel(0);
        Engine.Frame();
        Assert.Equal("Alpha", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("Spawner"));
    }

    [Fact]
    public void DontDestroyOnLoadSurvivesALoadAndHearsOnLevelWasLoaded()
    {
        Engine.Boot();
        Application.LoadLevel(1);
        Engine.Frame();
        Assert.NotNull(GameObject.Find("Keeper"));
        Assert.Contains("Destroy Spawner", SceneProbe.log);
        Assert.DoesNotContain("Destroy Keeper", SceneProbe.log);
        Assert.Contains("Loaded 1 Keeper", SceneProbe.log);
        Assert.Contains("Loaded 1 Other", SceneProbe.log);
    }

    [Fact]
    public void AnAdditiveAsyncLoadKeepsTheSceneAndIsDoneOnALaterFrame()
    {
        Engine.Boot();
        SceneLoader loader = Make<SceneLoader>();
        Engine.Frames(3);                                    // asked in frame 1, loaded at the end of frame 2
        Assert.Equal(3, loader.resumedFrame);
        Assert.NotNull(GameObject.Find("Other"));
        Assert.NotNull(GameObject.Find("Spawner"));
        Assert.Equal(0, Application.loadedLevel);            // additive loads leave loadedLevel alone
    }

    [Fact]
    public void ACloneRemapsTheReferencesInsideItAndKeepsTheOthers()
    {
        Engine.Boot();
        GameObject prefab = GameObject.Find("Spawner").GetComponent<SceneProbe>().target;
        SceneProbe source = prefab.GetComponent<SceneProbe>();
        source.hidden = 9;
        GameObject clone = (GameObject)Object.Instantiate(prefab);
        SceneProbe probe = clone.GetComponent<SceneProbe>();
        GameObject muzzle = clone.transform.FindChild("Muzzle").gameObject;
        Assert.Same(muzzle, probe.target);
        Assert.Same(probe, probe.other);
        Assert.Same(muzzle, probe.payload.target);
        Assert.NotSame(source.payload.words, probe.payload.words);
        Assert.Equal(new[] { "bang" }, probe.payload.words);
        Assert.Equal(5, probe.Secret);                       // [SerializeField] is copied ...
        Assert.Equal(0, probe.hidden);                       // ... a plain private field is not
        Assert.Same(GameObject.Find("Spawner"), muzzle.GetComponent<SceneProbe>().target);
    }

    [Fact]
    public void ResourcesLoadAllFiltersByType()
    {
        Write(resources, "Pools/Bullet", """{ "objects": [ { "id": "b", "name": "Bullet" }, { "name": "Trail", "parent": "b" } ] }""");
        Write(resources, "Pools/Deep/Rocket", """{ "objects": [ { "name": "Rocket" } ] }""");
        Write(resources, "Pools/Shiny", """{ "asset": "Material", "name": "Shiny", "renderQueue": 3000 }""");
        Object[] prefabs = Resources.LoadAll("Pools", typeof(GameObject));
        Assert.Equal(new[] { "Bullet", "Rocket" }, prefabs.Select(o => o.name).OrderBy(n => n));
        Material shiny = (Material)Resources.LoadAll("Pools", typeof(Material)).Single();
        Assert.Equal(3000, shiny.renderQueue);
        Assert.Same(shiny, Resources.Load("Pools/Shiny"));
        Assert.Null(Resources.Load("Pools/Missing"));
    }

    [Fact]
    public void AnInvokerIsReadFromASceneFile()
    {
        Write(scenes, "Alpha", """
            { "objects": [ { "id": "target", "name": "Target", "components": [ { "type": "SceneInvokerTarget" } ] },
                           { "name": "Button", "components": [ { "type": "SceneInvokerHolder", "fields": { "onTap": { "name": "tap",
                               "listeners": [ { "listener": { "ref": "target" }, "subListenerTypeName": "SceneInvokerTarget", "methodNameSimple": "Add",
                                                "internal_parameters": [ { "paramType": "Int", "intParam": 3 } ] } ] } } } ] } ] }
            """);
        Engine.Boot();
        ((SceneInvokerHolder)Object.FindObjectOfType(typeof(SceneInvokerHolder))).onTap.Fire();
        Assert.Equal(3, GameObject.Find("Target").GetComponent<SceneInvokerTarget>().total);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void InitialisationControllerSpawnsItsPrefabsAndFiresPostLoad()
    {
        Write(scenes, "Alpha", """
            { "objects": [ { "id": "init", "name": "Init", "components": [ { "type": "InitialisationController",
                               "fields": { "initialisationOrder": [ { "ref": "first" }, { "ref": "second" } ] } } ] },
                           { "id": "first", "name": "Params1", "parent": "init", "components": [ { "type": "InitialisationParameters", "fields": { "prefab": { "ref": "score" } } } ] },
                           { "id": "second", "name": "Params2", "parent": "init", "components": [ { "type": "InitialisationParameters", "fields": { "prefab": { "ref": "timer" } } } ] } ],
              "prefabs": [ { "id": "score", "name": "Score", "tag": "ScoreCounter", "components": [ { "type": "SceneProbe" } ] },
                           { "id": "timer", "name": "Clock", "tag": "Timer", "components": [ { "type": "SceneProbe" } ] } ] }
            """);
        int fired = 0;
        Action onPostLoad = () => fired++;
        InitialisationController.RegisterPostLoadMessageObject(onPostLoad);
        try
        {
            Engine.Boot();
            Assert.Equal(new[] { "Awake Score(Clone)", "Awake Clock(Clone)" }, SceneProbe.log.Take(2));
            Assert.Same(GameObject.Find("Init").transform, GameObject.FindWithTag("Timer").transform.parent);
            Assert.Equal(0, fired);
            Engine.Frame();
            Assert.Equal(1, fired);
            Application.LoadLevel(1);
            Engine.Frame();
            Assert.NotNull(GameObject.FindWithTag("ScoreCounter"));   // spawned objects persist
        }
        finally { InitialisationController.UnregisterPostLoadMessageObject(onPostLoad); }
    }
}
