using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class Racer_ServerManager : WK_NetworkServerManager
{
    public static new Racer_ServerManager instance
    {
        get { return WK_NetworkServerManager.instance as Racer_ServerManager; }
    }

    /// <summary>
    /// A further human at this device (split screen) joins on the host's own connection as the
    /// next local player; AI players are spawned by the server alone.
    /// </summary>
    public override WK_NetworkPlayer AddNewPlayer(bool playerControlled)
    {
        WK_NetworkPlayer primary = WK_NetworkPlayer.primaryLocalPlayer;
        if (!playerControlled || primary == null)
        {
            return base.AddNewPlayer(playerControlled);
        }
        GameObject go = Instantiate(WK_NetworkManager.Instance.playerPrefab);
        NetworkServer.AddPlayerForConnection(primary.connection, go, (short)WK_NetworkPlayer.localPlayerCount);
        WK_NetworkPlayer player = go.GetComponent<WK_NetworkPlayer>();
        player.connection = primary.connection;
        player.CallRpc_Init(true);
        return player;
    }

    /// <summary>
    /// Humans keep their racer (or take the first free one) and start together from the race
    /// manager's player start position on; AI players take the free racers in the order the code
    /// lists them, their AI type for the speed and the remaining start positions.
    /// </summary>
    protected override void SetupPlayersBeforeGamestart()
    {
        List<RacerTypes> free = new List<RacerTypes> { RacerTypes.girl, RacerTypes.boy, RacerTypes.migo, RacerTypes.panda, RacerTypes.princess, RacerTypes.robot };
        List<RacerPlayer> humans = new List<RacerPlayer>();
        List<RacerPlayer> ais = new List<RacerPlayer>();
        foreach (WK_NetworkPlayer player in allPlayers)
        {
            RacerPlayer racerPlayer = (RacerPlayer)player;
            if (!racerPlayer.isPlayerControlled)
            {
                ais.Add(racerPlayer);
                continue;
            }
            humans.Add(racerPlayer);
            if (racerPlayer.VisualSetup != null)
            {
                free.Remove(racerPlayer.VisualSetup.racerType);
            }
        }
        int first = Mathf.Clamp(RaceManager.instance.playerStartPos, 1, ais.Count + 1);
        for (int i = 0; i < humans.Count; i++)
        {
            if (humans[i].VisualSetup == null)
            {
                humans[i].ChangeVisualSetup(TakeFree(free));
            }
            humans[i].SetupPlayer(first + i);
        }
        int position = 1;
        for (int i = 0; i < ais.Count; i++)
        {
            if (position == first)
            {
                position += humans.Count;
            }
            ais[i].ChangeVisualSetup(TakeFree(free));
            ais[i].AiRacerType = AiRubberbandingSetup.instance.getRacerType(RaceManager.instance.raceSetupVO.raceSpeed, i);
            ais[i].SetupPlayer(position++);
        }
    }

    static RacerVisualSetup TakeFree(List<RacerTypes> free)
    {
        RacerVisualSetup setup = new RacerVisualSetup();
        setup.racerType = free.Count > 0 ? free[0] : RacerTypes.girl;
        free.Remove(setup.racerType);
        return setup;
    }

    public void StartNextCupRace(RaceSetupVO setup)
    {
        setup.raceTrack = setup.cup.courses[setup.currentCupTrackID + 1];
        StartNextRace(setup);
    }

    /// <summary>
    /// The caller has already chosen the track.
    /// </summary>
    public void StartNextSingleRace(RaceSetupVO setup)
    {
        StartNextRace(setup);
    }

    void StartNextRace(RaceSetupVO setup)
    {
        EndGameround(() => WK_NetworkHandler.instance.StartGameround(setup));
    }
}
