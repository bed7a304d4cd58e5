using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>The menu jobs' world: scenes are written into the data folder under their build names and
/// loaded as the game loads them, on the device's native screen.</summary>
public abstract class MenusWorld : TestWorld
{
    const string Empty = "{ \"objects\": [] }";

    protected MenusWorld()
    {
        Settings.ScenesFolder = dataFolder;
        NativeScreen();
    }

    public override void Dispose()
    {
        NativeScreen();
        base.Dispose();
    }

    /// <summary>The engine's settings as a new run on the device has them: the platform, the native screen, the cursor and quality levels.</summary>
    static void NativeScreen()
    {
        Settings.Platform = RuntimePlatform.Android;
        Settings.ScreenWidth = 1280; Settings.ScreenHeight = 720;
        Screen.showCursor = true;
        QualitySettings.antiAliasing = 0;
        QualitySettings.names = new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
    }

    /// <summary>The game is quit (PlayerPrefs saved) and started again on the same data folder.</summary>
    protected static void Restart()
    {
        Application.Quit();
        NewStart();
        NativeScreen();
    }

    /// <summary>Writes build scene files (an empty scene unless given).</summary>
    protected void Scene(string name, string json = Empty)
    {
        File.WriteAllText(Path.Combine(dataFolder, name + ".json"), json);
    }

    /// <summary>Writes a scene and loads it, as Application.LoadLevel does at the end of a frame, and runs the
    /// next frame, where its objects start.</summary>
    protected void Load(string name, string json)
    {
        Scene(name, json);
        Application.LoadLevel(name);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>A tap released on a UI element: UIElement hands OnInputUp to the object's buttons and toggles.</summary>
    protected static void Tap(string name)
    {
        GameObject.Find(name).GetComponent<UIElement>().InputUp(new UIElementInputData());
        Engine.Frame();
    }

    // Scene JSON pieces.
    protected static string Ref(string id) { return "{ \"ref\": \"" + id + "\" }"; }
    protected static string Refs(params string[] ids) { return "[" + string.Join(", ", ids.Select(Ref)) + "]"; }
    protected static string Int(int value) { return "{ \"paramType\": \"Int\", \"intParam\": " + value + " }"; }
    protected static string Bool(bool value) { return "{ \"paramType\": \"Bool\", \"boolParam\": " + (value ? "true" : "false") + " }"; }
    protected static string Enum<T>(T value) where T : Enum { return "{ \"paramType\": \"Enum\", \"enumTypeName\": \"" + typeof(T).FullName + "\", \"intParam\": " + Convert.ToInt32(value) + " }"; }
    protected static string ObjectParam(string id) { return "{ \"paramType\": \"Object\", \"objectReferenceParam\": " + Ref(id) + " }"; }

    /// <summary>An invoker calling a method on a component of an object in the same file, as the scenes bind buttons.</summary>
    protected static string Call(string id, string type, string method, params string[] parameters)
    {
        return "{ \"listeners\": [ { \"listener\": " + Ref(id) + ", \"subListenerTypeName\": \"" + type + "\", \"methodNameSimple\": \"" + method
            + "\", \"internal_parameters\": [" + string.Join(", ", parameters) + "] } ] }";
    }

    /// <summary>An object (with a parent, or a root) and its components' JSON.</summary>
    protected static string Obj(string id, string parent, params string[] components)
    {
        return "{ \"id\": \"" + id + "\", \"name\": \"" + id + "\", \"layer\": \"UILayer\"" + (parent == null ? "" : ", \"parent\": \"" + parent + "\"")
            + ", \"components\": [" + string.Join(", ", components) + "] }";
    }

    protected static string Inactive(string obj) { return "{ \"active\": false, " + obj.Substring(2); }

    protected static string Comp(string type, string fields = null)
    {
        return "{ \"type\": \"" + type + "\"" + (fields == null ? "" : ", \"fields\": { " + fields + " }") + " }";
    }

    /// <summary>A button: a UI element whose release fires the invoker.</summary>
    protected static string Button(string id, string parent, string onUp, params string[] components)
    {
        return Obj(id, parent, new[] { Comp("UIElement"), Comp("UIButton", "\"onUpEvent\": " + onUp) }.Concat(components).ToArray());
    }

    /// <summary>A toggle whose states are child objects; entering state i fires invoker i.</summary>
    protected static string Toggle(string id, string parent, params string[] onActivated)
    {
        string states = string.Join(", ", onActivated.Select((_, i) => "{ \"toggleStateObject\": " + Ref(id + i) + ", \"deactivatedLayerMask\": [\"Disabled\"], \"onActivatedEvent\": " + Ref(id + i) + " }"));
        return string.Join(", ", new[] { Obj(id, parent, Comp("UIElement"), Comp("UIToggle", "\"toggleStates\": [" + states + "]")) }
            .Concat(onActivated.Select((call, i) => Obj(id + i, id, Comp("InvokerComponent", "\"invoker\": " + call)))));
    }

    /// <summary>A menu: a UIMenu (its component id is "id.menu") with its own components.</summary>
    protected static string Menu(string id, string parent, params string[] components)
    {
        return Obj(id, parent, new[] { "{ \"type\": \"UIMenu\", \"id\": \"" + id + ".menu\" }" }.Concat(components).ToArray());
    }

    /// <summary>The persistent managers a start screen runs with: the UI root (input, menu manager showing the first menu,
    /// UI element manager, mission control with its scene transition and "loading" menu, analytics), kept over
    /// loads; the Java bridge; the equipped weapon and outfit analytics reads; the score counter.</summary>
    protected static string Managers(params string[] menus)
    {
        return string.Join(",\n",
            Obj("ui", null, Comp("DontDestroyOnLoad"), Comp("InputManager"), Comp("UIElementManager", "\"disabledUILayer\": [\"DisabledUILayer\"]"),
                Comp("UIMenuManager", "\"defaultMenu\": " + Ref(menus[0]) + ", \"hideAllOnStart\": true, \"menus\": " + Refs(menus.Append("loading").ToArray())),
                Comp("MissionControl"), Comp("EndScreenSceneTransition", "\"loadingMenu\": " + Ref("loading")), Comp("AnalyticsManager")),
            Menu("loading", "ui"),
            Obj("nativeJNI", null, Comp("nativeJNI")),
            Obj("gun", "ui", Comp("Equipment", "\"equipementType\": \"Weapon\", \"equippedByDefault\": true")),
            Obj("vest", "ui", Comp("Equipment", "\"equipementType\": \"Kevlar\", \"equippedByDefault\": true")),
            "{ \"name\": \"score\", \"tag\": \"ScoreCounter\", \"parent\": \"ui\" }");
    }

    protected static string SceneJson(params string[] objects)
    {
        return "{ \"objects\": [\n" + string.Join(",\n", objects) + "\n] }";
    }
}
