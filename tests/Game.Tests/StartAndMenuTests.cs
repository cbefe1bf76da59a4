/*
 * Simulates a cold start: with the statics forgotten, the boot object reloads the saved profile,
 * applies the quality preset for the detected device, then loads the title scene.
 */
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartAndMenuTests : EngineTest
{
    [Fact]
    public void Boot_loads_profiles_sets_quality_and_loads_the_title_scene()
    {
        Profile.CreateAccount("ANNA");
        ForgetGameStatics();
        // A slow preset is set first, so finding medium afterwards shows that the boot applied the
        // preset again.
        GraphicsSetup.instance.SetDefaultSetup(DeviceInfo.StrengthType.slow);
        // The app starts again on a strong Android device: the medium tier.
        Application.platform = RuntimePlatform.Android;
        SystemInfo.processorCount = 4;
        Spawn<LoadStartScreen>();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Startscreen", 300));
        Assert.Equal(GraphicsSetup.QualitySetting.medium, GraphicsSetup.instance.ParticleEffects);
        Assert.True(Profile.IsProfileLoaded);
        Assert.Equal("ANNA", Profile.LoadedProfile.PlayerName);
    }
}
