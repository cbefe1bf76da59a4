using UnityEngine;

/// <summary>
/// Spawned once by RaceManager and kept across scenes.
/// </summary>
public class AiRubberbandingSetup : MonoBehaviour
{
    public static AiRubberbandingSetup instance;

    /// <summary>
    /// Indexed by RaceSpeed.
    /// </summary>
    public RubberbandSetup[] speedClasses = new RubberbandSetup[0];

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// A copy of personality index of the speed class, so each AI racer gets its own; indexes past
    /// the end wrap around, and a class without personalities gives the defaults.
    /// </summary>
    public RubberbandSetup.RacerTypeHolder getRacerType(RaceSpeed speed, int index)
    {
        int s = (int)speed;
        if (s >= speedClasses.Length || speedClasses[s] == null || speedClasses[s].racerTypes.Length == 0)
            return new RubberbandSetup.RacerTypeHolder();
        RubberbandSetup.RacerTypeHolder[] types = speedClasses[s].racerTypes;
        return types[Mathf.Abs(index) % types.Length].Copy();
    }
}
