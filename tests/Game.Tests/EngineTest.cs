using System;
using System.IO;
using System.Reflection;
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
        // No request leaves this machine: the servers the code names are pointed at a closed local port.
        Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", "http://127.0.0.1:9");
        Engine.Reset();
        ForgetGameStatics();
        Engine.ThrowOnError = true;
    }

    /// <summary>
    /// The game keeps its save folder, profiles, gamepad count and main racer in static fields that outlive
    /// the scene: every test starts as a fresh install.
    /// </summary>
    protected static void ForgetGameStatics()
    {
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(SaveManager).GetField("_INSTANCE", flags).SetValue(null, null);
        typeof(Profile).GetNestedType("PlayerAccounts", flags).GetField("playerAccounts", flags).SetValue(null, null);
        typeof(Profile).GetField("currentProfile", flags).SetValue(null, null);
        typeof(Profile).GetField("isProfileLoaded", flags).SetValue(null, false);
        Profile.AllProfiles.Clear();
        GamepadPlayerMapper.GamepadCount = 0;
        Racer.mainRacer = null;
        FieldInfo enter = typeof(MainMenuManager).GetField("enterState", flags);
        enter.SetValue(null, Enum.Parse(enter.FieldType, "waitForTouch"));
    }

    /// <summary>A field of o, or a static field when o is a Type, looked up through the base classes (inspector fields are often private).</summary>
    public static FieldInfo Field(object o, string field)
    {
        for (Type t = o as Type ?? o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return f;
            }
        }
        throw new MissingFieldException((o as Type ?? o.GetType()).Name, field);
    }

    public static void Set(object o, string field, object v)
    {
        FieldInfo f = Field(o, field);
        f.SetValue(f.IsStatic ? null : o, v);
    }

    public static object Get(object o, string field)
    {
        FieldInfo f = Field(o, field);
        return f.GetValue(f.IsStatic ? null : o);
    }

    public static T Get<T>(object o, string field)
    {
        return (T)Get(o, field);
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
        ForgetGameStatics();
        // Tests that set the device put back the stand-in's default one.
        Application.platform = RuntimePlatform.LinuxPlayer;
        SystemInfo.processorCount = Environment.ProcessorCount;
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
