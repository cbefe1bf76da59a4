using UnityEngine;

/// <summary>
/// Spawned once by RaceManager and kept across scenes. Racers register here when they start and
/// unregister when they are destroyed.
/// </summary>
public class RacerFactory : MonoBehaviour
{
    [System.Serializable]
    public class DriverVisuals
    {
        public RacerTypes type;
        public GameObject prefab;
    }

    public static RacerFactory instance;

    /// <summary>
    /// The kart root carries RacerAnimationManager_Kart; the driver is seated under its seatCenter.
    /// </summary>
    public GameObject kartPrefab;
    /// <summary>
    /// Driver roots carry RacerAnimationManager_Character.
    /// </summary>
    public DriverVisuals[] drivers;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// A kart with the driver of the setup seated in it, the driver's parts switched on and the
    /// light bar in the setup's colour.
    /// </summary>
    public GameObject GetNewRacerVisuals(RacerVisualSetup setup)
    {
        GameObject kart = Instantiate(kartPrefab);
        RacerAnimationManager_Kart kartAnim = kart.GetComponent<RacerAnimationManager_Kart>();

        Transform driver = GetRacerVisuals(setup.racerType).transform;
        driver.SetParent(kartAnim.seatCenter.transform, false);
        driver.localPosition = Vector3.zero;
        driver.localRotation = Quaternion.identity;

        kartAnim.ActivateDeactivateObjects(setup.racerType);
        kartAnim.SetLightbarColor(setup.racerColor);
        return kart;
    }

    /// <summary>
    /// A new driver alone; unknown types throw.
    /// </summary>
    public GameObject GetRacerVisuals(RacerTypes type)
    {
        foreach (DriverVisuals d in drivers)
        {
            if (d.type == type)
                return Instantiate(d.prefab);
        }
        throw new System.ArgumentException("No driver visuals for " + type);
    }

    /// <summary>
    /// Registers a starting racer with the race and the track, gives its vehicle the driver's stats
    /// for the race's speed class, and makes the first local player the main racer (and its input the
    /// one the tilt tuning panel adjusts).
    /// </summary>
    public static void SetRacerValues(Racer racer)
    {
        RacerVehicle vehicle = racer.GetComponent<RacerVehicle>();
        vehicle.SetSetup(RacerVSetup.GetNewVSetup(RaceManager.instance.raceSetupVO.raceSpeed, racer.player.VisualSetup.racerType));

        RaceManager.instance.allRacers.Add(racer);
        TrackManager.instance.AddRacer(racer);

        if (racer.player.isLocalPlayer && racer.player.localPlayerID == 0)
        {
            Racer.mainRacer = racer;
            Racer.playerVehicle = vehicle;
            RacerControllerUserInput.debug_mainUserInput = racer.GetComponent<RacerControllerUserInput>();
        }

        if (RaceManager.onRacerSpawned != null && Racer.mainRacer != null)
            RaceManager.onRacerSpawned();
    }

    /// <summary>
    /// Only a racer still listed for this round is taken off the track, HUDs and main racer.
    /// </summary>
    public static void RemoveRacerValues(Racer racer)
    {
        if (RaceManager.instance == null || !RaceManager.instance.allRacers.Remove(racer))
            return;

        if (TrackManager.instance != null)
            TrackManager.instance.RemoveRacer(racer);
        IngameHUDHandler.RemoveRacerForAll(racer);

        if (Racer.mainRacer == racer)
        {
            Racer.mainRacer = null;
            Racer.playerVehicle = null;
        }
    }

    public static string TypeToRacerName(RacerTypes type)
    {
        switch (type)
        {
            case RacerTypes.girl: return "Claire";
            case RacerTypes.boy: return "Ben";
            case RacerTypes.panda: return "Baboo";
            case RacerTypes.robot: return "Ion";
            case RacerTypes.migo: return "Migo";
            case RacerTypes.princess: return "Pita";
            default: return type.ToString();
        }
    }
}
