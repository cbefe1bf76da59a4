// Stand-in for the engine's player: builds the boot scene's object, runs the player loop until the title scene is up, then quits.
using System;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
        // The boot scene holds one object with LoadStartScreen.
        new GameObject("LoadStartScreen").AddComponent<LoadStartScreen>();
        bool title = Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Startscreen", 600);
        Engine.RunSeconds(1f);
        Console.WriteLine("profiles: " + Profile.AllProfiles.Count + ", device strength: " + DeviceInfo.strength
            + ", device fps: " + DeviceInfo.DeviceFPS + ", particle quality: " + GraphicsSetup.instance.ParticleEffects);
        Engine.Quit();
        return title ? 0 : 1;
    }
}
