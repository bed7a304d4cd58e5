using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine for each test: no objects, new time, an empty data folder.</summary>
public abstract class TestWorld : IDisposable
{
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected TestWorld()
    {
        Engine.Reset();
        Engine.Echo = false;
        Settings.DataFolder = dataFolder;
        Directory.CreateDirectory(dataFolder);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }

    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }
}
