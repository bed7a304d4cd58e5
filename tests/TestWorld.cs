using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine for each test: no objects, new time, an empty data folder, and the game's statics
/// (and those of the outside-library stand-ins) as a new start of the program has them.</summary>
public abstract class TestWorld : IDisposable
{
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected TestWorld()
    {
        Engine.Reset();
        ForgetStatics();
        Engine.Echo = false;
        Settings.DataFolder = dataFolder;
        Directory.CreateDirectory(dataFolder);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }

    static List<(FieldInfo field, object value, object[] items)> firstStatics;

    /// <summary>Puts every static field of the program's own assemblies back as it stood when the first test began
    /// (lists and dictionaries with their first contents).</summary>
    static void ForgetStatics()
    {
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

    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }
}
