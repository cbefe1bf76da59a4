using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartAndMenuTests : EngineTest
{
    [Fact]
    public void Boot_loads_profiles_sets_quality_and_loads_the_title_scene()
    {
        Spawn<LoadStartScreen>();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Startscreen", 300));
        // The device strength decides the tier: off the phone platforms the device counts as slow.
        Assert.Equal(DeviceInfo.StrengthType.slow, DeviceInfo.strength);
        Assert.Equal(GraphicsSetup.QualitySetting.low, GraphicsSetup.instance.ParticleEffects);
        Assert.NotNull(Profile.AllProfiles);
    }
}
