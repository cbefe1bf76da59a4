/*
 * Runs the podium screen after a race. On Start it sorts the racers by placing points, fills the
 * six podium slots and records the main racer's trophy place in the loaded profile. While enabled,
 * it renders its canvas through its own victory camera, spawns glitter under the shared
 * ParticleCamera and plays applause. Disabling restores the canvas and stops both the glitter and
 * the applause.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Ralrenix;

public class WK_VictoryCeremonyMenu : WK_BasicHUDMenu
{
    PodiumSetup podium;
    RacerPlayer[] rankedPlayers;

    Canvas canvas;
    Camera lastCamera;

    Camera victoryCam;

    [SerializeField]
    GameObject glitterParticleEffectPrefab;
    GameObject glitter;

    protected override void Awake()
    {
        base.Awake();
        podium = transform.Find("Podium").GetComponent<PodiumSetup>();

        victoryCam = transform.Find("VictoryCam").GetComponent<Camera>();
    }

    void Start()
    {
        var players = RaceManager.instance.allRacers;

        // Insertion sort in place on RaceManager's own list, highest RacerPlacingPoints first,
        // with equal points keeping their earlier order. For example, points 5, 9, 7 become 9, 7,
        // 5.
        for (int i = 1; i < players.Count; i++)
        {
            var key = players[i];
            int j = i;
            while (j > 0 && players[j - 1].player.RacerPlacingPoints < key.player.RacerPlacingPoints)
                players[j] = players[--j];
            players[j] = key;
        }

        // The place is updated only when the main racer appears in the first six slots. A main
        // racer ranked seventh of eight therefore keeps the value 8.
        int profilePlace = players.Count;

        // Set up the places on the podium
        for (var i = 0; i < 6; i++)
        {
            if (i >= players.Count)
            {
                // Empty slots get a blank name and -1 for both stars and points.
                podium.SetPodiumPosition(string.Empty, -1, -1, i, RacerTypes.testCharacter);
            }
            else
            {
                if (players[i].player == Racer.mainRacer.player)
                {
                    profilePlace = i + 1;
                }
                
                podium.SetPodiumPosition(players[i].player.PlayerName, players[i].player.RacerStars, players[i].player.RacerPlacingPoints, i,
                    players[i].player.VisualSetup.racerType);
            }
        }

        SetProfileData(profilePlace);
    }

    void SetProfileData(int finalPlace)
    {
        // Trophies are recorded only for non-network games with a loaded profile and existing race
        // data. The place passed in is 1-based.
        if (WK_NetworkInfo.isNetworkGame)
            return;

        if (!Profile.IsProfileLoaded)
            return;

        var setup = RaceManager.instance.raceSetupVO;
        GlobalRaceData raceData = Profile.LoadedProfile.GetGlobalRaceData;

        if (raceData == null)
            return;

        raceData.CupBySpeedAndID(setup.raceSpeed, setup.cupID).SetTrophy(finalPlace);

        Profile.Save();
    }

    void OnEnable()
    {
        canvas = transform.GetComponentInParent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;

        lastCamera = canvas.worldCamera;
        canvas.worldCamera = victoryCam;

        // The camera is detached while the screen is shown. OnDisable reattaches it only if the
        // parent is still active in the hierarchy.
        victoryCam.transform.parent = null;

        HighlightFirstFoundButton();

        glitter = Instantiate(glitterParticleEffectPrefab);
        glitter.transform.parent = ParticleCamera.gameObj.transform;
        glitter.transform.localPosition = Vector3.zero;
        glitter.transform.localRotation = Quaternion.identity;

        SoundManager.instance.PlayLoop(Sounds.LoopSounds.applause);
    }

    void OnDisable()
    {
        if (canvas != null)
        {
            canvas.worldCamera = lastCamera;
            canvas.renderMode = RenderMode.WorldSpace;
        }

        if (transform.parent.gameObject.activeInHierarchy)
        {
            victoryCam.transform.parent = transform;
        }
        
        if (glitter != null)
        {
            Destroy(glitter);
        }

        
        SoundManager.instance.StopLoop(Sounds.LoopSounds.applause);
    }
}
