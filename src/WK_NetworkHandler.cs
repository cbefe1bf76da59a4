using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Every mode runs on a network: single player, split screen and the tutorial host a local server,
/// LAN play first looks for a game to join. The handler sets up WK_NetworkManager (spawned from
/// Resources on first use) and the server, client and LAN components on its own object, which
/// lives across scene loads. The components remove themselves when the network shuts down, so
/// InitializeNetwork adds them again.
/// </summary>
public class WK_NetworkHandler : MonoBehaviour, I_WK_NetworkHandler
{
    public static WK_NetworkHandler instance;

    /// <summary>
    /// The networked player (a RacerPlayer) spawned for every human and AI racer.
    /// </summary>
    public GameObject playerSetupPrefab;

    /// <summary>
    /// The per-round WK_NetworkServerCallbacks object.
    /// </summary>
    public GameObject serverCallbackPrefab;

    Racer_ServerManager serverManager;
    WK_NetworkClientManager clientManager;
    WK_NetworkLANConnection lanConnection;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void InitializeNetwork()
    {
        WK_NetworkManager manager = WK_NetworkManager.LazyInstance;
        DontDestroyOnLoad(manager.gameObject);
        manager.playerPrefab = playerSetupPrefab;
        if (serverManager == null)
        {
            serverManager = gameObject.AddComponent<Racer_ServerManager>();
            serverManager.Init(this);
        }
        if (clientManager == null)
        {
            clientManager = gameObject.AddComponent<WK_NetworkClientManager>();
            clientManager.Init(this);
        }
        if (lanConnection == null)
        {
            lanConnection = gameObject.AddComponent<WK_NetworkLANConnection>();
            lanConnection.Init(this);
        }
        manager.Init(this);
    }

    /// <summary>
    /// Hosts a game on this device; its own player joins on the next frame. In split screen the
    /// further players at this device join once it is there: one per gamepad, at least two.
    /// </summary>
    public void StartLocalServer()
    {
        serverManager.StartLANServer();
        StartCoroutine(AddSplitscreenPlayersCo());
    }

    IEnumerator AddSplitscreenPlayersCo()
    {
        while (WK_NetworkPlayer.primaryLocalPlayer == null)
        {
            yield return null;
        }
        if (!WK_NetworkInfo.isSplitscreenGame)
        {
            yield break;
        }
        int count = Mathf.Clamp(GamepadPlayerMapper.GamepadCount, 2, 4);
        for (int i = WK_NetworkPlayer.localPlayerCount; i < count; i++)
        {
            serverManager.AddNewPlayer(true);
        }
    }

    public void StopLocalServer()
    {
        serverManager.StopLANServer();
    }

    public void StartLanGameDiscovery()
    {
        WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.searching;
        lanConnection.StartSearchingLANGames();
    }

    public void ConnectToLocalServer(WK_NetworkInfo.Game game)
    {
        clientManager.ConnectLocallyTo(game);
    }

    /// <summary>
    /// Sends the devices of the other human players on to the given game before this host leaves
    /// its own.
    /// </summary>
    public void ReconnectAllPlayersToOtherGame(WK_NetworkInfo.Game game)
    {
        foreach (WK_NetworkPlayer player in WK_NetworkInfo.AllPlayers)
        {
            if (player.isPlayerControlled && !player.isLocalPlayer)
            {
                player.Rpc_ConnectTo(game.networkAdress, game.networkPort);
            }
        }
    }

    /// <summary>
    /// Starts a round on the host once its own player is there: empty slots are filled with AI when
    /// the setup spawns AI, and only network games wait for every player to be ready.
    /// </summary>
    public void StartGameround(RaceSetupVO setup)
    {
        StartCoroutine(StartGameroundCo(setup));
    }

    IEnumerator StartGameroundCo(RaceSetupVO setup)
    {
        while (WK_NetworkPlayer.primaryLocalPlayer == null)
        {
            yield return null;
        }
        if (setup.gameMode == RaceSetupVO.GameMode.Cup)
        {
            setup.currentCupTrackID = Array.FindIndex(setup.cup.courses, c => c.mapName == setup.raceTrack.mapName);
        }
        serverManager.SetSceneToLoad(setup.raceTrack.mapName);
        serverManager.StartGameround(setup._debugLoadScene, !WK_NetworkInfo.isNetworkGame, setup.spawnAI);
    }

    /// <summary>
    /// Cleans the round up on every peer and starts the same race again.
    /// </summary>
    public void RestartGameround()
    {
        RaceSetupVO setup = RaceManager.instance.raceSetupVO;
        serverManager.EndGameround(() => StartGameround(setup));
    }

    /// <summary>
    /// The host ends the round for everyone and takes them back to the menu.
    /// </summary>
    public void QuitGameround()
    {
        serverManager.EndGameround(serverManager.GoBackToLobby);
    }

    /// <summary>
    /// Stops host, client and LAN search and forgets all players; with loadMainMenu the main menu
    /// is loaded as well (leaving a race).
    /// </summary>
    public void ShutDownNetwork(bool loadMainMenu)
    {
        StopAllCoroutines();
        serverManager = null;
        clientManager = null;
        lanConnection = null;
        WK_NetworkManager.OnNetworkShutdown();
        if (loadMainMenu)
        {
            MainMenuManager.Load(false);
        }
    }

    public GameObject GetPlayerSetupPrefab()
    {
        return playerSetupPrefab;
    }

    public GameObject GetServerCallbackPrefab()
    {
        return serverCallbackPrefab;
    }
}
