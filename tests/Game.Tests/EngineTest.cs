using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh world and a fresh data folder (PlayerPrefs, profiles) per test.
/// Exceptions thrown inside engine messages fail the test.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "kart-tests", Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Engine.Reset();
        Engine.ThrowOnError = true;
    }

    /// <summary>A scene object as the scene would hold it, with the component the engine would call.</summary>
    protected static T Spawn<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    public virtual void Dispose()
    {
        Engine.ThrowOnError = false;
        Engine.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
