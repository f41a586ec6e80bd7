using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of every test: one data folder for the whole run (SaveLoad and PlayerData read
/// Application.dataPath once), a fresh stand-in engine before and after each test, and script
/// exceptions thrown into the test instead of only logged; Random starts from one seed, so a run repeats.
/// </summary>
public abstract class GameTest : IDisposable
{
    public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    protected GameTest()
    {
        FrameLoop.Reset();
        Application.dataPath = DataFolder;
        FrameLoop.ThrowExceptions = true;
        FrameLoop.LastException = null;
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        FrameLoop.ThrowExceptions = false;
        FrameLoop.Reset();
    }

    /// <summary>A GameObject with one component, as a scene would hold it.</summary>
    protected static T Make<T>(string name = null, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>Deletes save.xml and config.xml so the next reader starts from new files.</summary>
    protected static void ClearDataFolder()
    {
        foreach (string f in new[] { "save.xml", "config.xml" })
            if (File.Exists(Path.Combine(DataFolder, f))) File.Delete(Path.Combine(DataFolder, f));
    }
}
