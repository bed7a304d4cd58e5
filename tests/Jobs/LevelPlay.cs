using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>A level as the game's scenes make one: the managers, the camera, the HUD and the hero
/// (tests/Scenes/LevelPlay/Level.json), loaded as build scene 3 with the objects a test adds.</summary>
public abstract class LevelWorld : TestWorld
{
    static readonly string fixtures = Repo("tests", "Scenes", "LevelPlay");
    readonly string scenes, settings;
    protected GameObject hero;

    protected LevelWorld()
    {
        scenes = Path.Combine(dataFolder, "scenes");
        settings = Path.Combine(dataFolder, "settings");
        Directory.CreateDirectory(scenes);
        Directory.CreateDirectory(settings);
        string project = Settings.FindProjectSettings();
        foreach (string f in new[] { "TagManager.json", "InputManager.json", "DynamicsManager.json" })
            File.Copy(Path.Combine(project, f), Path.Combine(settings, f));
        File.WriteAllText(Path.Combine(settings, "EditorBuildSettings.json"), """{ "scenes": ["Splash", "Spawn", "Camp", "Level", "Level2"] }""");
        Settings.ProjectSettingsFolder = settings;
        Settings.ScenesFolder = scenes;
        Settings.ResourcesFolder = Path.Combine(fixtures, "Resources");
        ProjectSettings.Reset();
        GameObject boot = Make<BuildParameters>().gameObject;             // as the first scenes leave them
        boot.AddComponent<AnalyticsManager>();
        boot.AddComponent<UpdateData>();
        Object.DontDestroyOnLoad(boot);
    }

    /// <summary>Loads the level with more objects, prefabs and assets of the same file form, less the text cut, and runs its first frame.</summary>
    protected void Load(string objects = "", string prefabs = "", string assets = "", string cut = null)
    {
        string level = File.ReadAllText(Path.Combine(fixtures, "Level.json"))
            .Replace(cut ?? "/*no cut*/", "")
            .Replace("/*objects*/", objects.Length > 0 ? "," + objects : "")
            .Replace("/*prefabs*/", prefabs.Length > 0 ? "," + prefabs : "")
            .Replace("/*assets*/", assets.Length > 0 ? "," + assets : "");
        File.WriteAllText(Path.Combine(scenes, "Level.json"), level);
        Application.LoadLevel("Level");
        Engine.Frame();            // the load happens at the end of this frame
        Engine.Frame();            // Start and post-load
        hero = GameObject.FindWithTag("Player");
    }

    /// <summary>The persistent store the spawn scene makes, with the pistol and the standard outfit on: items by id, each
    /// with the quantity held.</summary>
    protected static void MakeStore(params (string id, int held)[] items)
    {
        GameObject root = new GameObject("Store");
        Equip(Item(root, "pistol"), Equipment.EquipmentType.Weapon, "Weapons/Pistol").equippedByDefault = true;
        Equip(Item(root, "standard_skin"), Equipment.EquipmentType.Kevlar, "Outfits/Standard").equippedByDefault = true;
        foreach ((string id, int held) in items) Item(root, id);
        root.AddComponent<Store>();
        foreach ((string id, int held) in items) Store.GetStoreItem(id).SetQuantity(held);
        Object.DontDestroyOnLoad(root);
    }

    static StoreItem Item(GameObject store, string id)
    {
        GameObject item = new GameObject(id);
        item.transform.parent = store.transform;
        StoreItem storeItem = item.AddComponent<StoreItem>();
        storeItem.storeItemID = id;
        return storeItem;
    }

    protected static Equipment Equip(StoreItem item, Equipment.EquipmentType type, string prefabName)
    {
        if (type == Equipment.EquipmentType.Kevlar) item.category = StoreItem.Category.Clothes;
        Equipment equipment = item.gameObject.AddComponent<Equipment>();
        equipment.equipementType = type;
        equipment.prefabName = prefabName;
        return equipment;
    }

    /// <summary>The persistent level data (scenes 0 to 4, "Level 0" to "Level 4"; 3 and 4 are the levels, in one chapter), MissionControl and the leaderboards.</summary>
    protected static PersistantLevelDataManager MakeLevelData()
    {
        PersistantLevelDataManager levels = MissingClassesTests.MakeLevelData(5, 2, 1);
        Object.DontDestroyOnLoad(Make<MissionControl>().gameObject);
        LeaderboardManager leaderboards = Make<LeaderboardManager>();
        leaderboards.levelData = levels;
        leaderboards.Initialise();
        return levels;
    }

    protected PlayerMovement Movement { get { return hero.GetComponent<PlayerMovement>(); } }

    /// <summary>A finger on the screen at a world point, as the main camera sees it.</summary>
    protected static Vector2 OnScreen(Vector3 world)
    {
        Vector3 v = Camera.main.WorldToScreenPoint(world);
        return new Vector2(v.x, v.y);
    }
}
