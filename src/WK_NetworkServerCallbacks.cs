using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Spawned by the server for each round (a new one replaces the last). The server calls each step
/// here and it goes on as an RPC: it raises the matching WK_NetworkManager callbacks on every
/// client and runs the step for every player, whose owners report back to the server (see
/// WK_NetworkPlayer). The steps that need the race setup carry the server's, so clients race the
/// same track.
/// </summary>
public class WK_NetworkServerCallbacks : NetworkBehaviour
{
    static WK_NetworkServerCallbacks current;

    static string ServerSetup
    {
        get { return RaceManager.instance.raceSetupVO.ParseSetupIntoString(); }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        WK_NetworkManager.onClientFinishedGameroundLoadscene += OnSceneLoaded;
    }

    void OnDestroy()
    {
        WK_NetworkManager.onClientFinishedGameroundLoadscene -= OnSceneLoaded;
    }

    public override void OnStartServer()
    {
        if (current != null && current != this)
        {
            NetworkServer.Destroy(current.gameObject);
        }
        current = this;
    }

    [ClientRpc]
    void Rpc_OnTargetSceneChange(string scene)
    {
        WK_NetworkManager.Instance.OnClientChangeTargetScene(scene);
    }

    /// <summary>
    /// Every client loads the scene behind a loading screen (the download screen when it comes from
    /// the backend); players report when it is loaded.
    /// </summary>
    public void LoadSceneInNetwork(string scene, bool loadingFromBackend)
    {
        WK_NetworkManager.Instance.OnServerStartGameroundLoadscene();
        Rpc_LoadScene(scene, loadingFromBackend, ServerSetup);
    }

    [ClientRpc]
    void Rpc_LoadScene(string scene, bool loadingFromBackend, string setup)
    {
        RaceSetupVO vo = ApplySetup(setup);
        WK_NetworkManager.Instance.OnClientStartGameroundLoadscene();
        AsyncOperation load = SceneManager.LoadSceneAsync(scene);
        LoadingScreen screen = LoadingScreen.instance;
        if (screen == null)
        {
            return;
        }
        if (vo.isTutorialGame)
        {
            screen.ActivateTutorialLoadingScreen();
        }
        else if (loadingFromBackend)
        {
            screen.ActivateDownloadScreen(vo.raceTrack.courseName, () => load.progress);
        }
        else
        {
            screen.ActivateTrackLoadingScreen(vo.raceTrack.courseName, () => load.progress);
        }
    }

    void OnSceneLoaded()
    {
        foreach (WK_NetworkPlayer player in WK_NetworkInfo.AllPlayers)
        {
            player.OnSceneLoaded();
        }
    }

    /// <summary>
    /// The race set-up on every client (RaceManager, TrackManager), then each player's.
    /// </summary>
    public void OnStartSetupGameround()
    {
        WK_NetworkManager.Instance.OnServerStartSetupGameround();
        Rpc_StartSetupGameround(ServerSetup);
    }

    [ClientRpc]
    void Rpc_StartSetupGameround(string setup)
    {
        ApplySetup(setup);
        WK_NetworkManager.Instance.OnClientStartSetupGameround();
        foreach (WK_NetworkPlayer player in WK_NetworkInfo.AllPlayers)
        {
            player.OnStartSetupGameround();
        }
        WK_NetworkManager.Instance.OnClientGameroundSetupWasStarted();
    }

    public void OnClientEveryoneFinishedSetupGameround()
    {
        Rpc_EveryoneFinishedSetupGameround();
    }

    [ClientRpc]
    void Rpc_EveryoneFinishedSetupGameround()
    {
        WK_NetworkManager.Instance.OnClientEveryoneFinishedSetupGameround();
    }

    public void OnGameroundCleanup()
    {
        WK_NetworkManager.Instance.OnServerStartCleanupGameround();
        Rpc_GameroundCleanup();
    }

    [ClientRpc]
    void Rpc_GameroundCleanup()
    {
        WK_NetworkManager.Instance.OnClientGameroundCleanup();
        foreach (WK_NetworkPlayer player in WK_NetworkInfo.AllPlayers)
        {
            player.OnGameroundCleanup();
        }
    }

    /// <summary>
    /// Every client goes back to the menu.
    /// </summary>
    public void GoBackToLobby()
    {
        Rpc_GoBackToLobby();
    }

    [ClientRpc]
    void Rpc_GoBackToLobby()
    {
        WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.inGameroom;
        MainMenuManager.Load(true);
    }

    /// <summary>
    /// A client takes over the server's setup; the server keeps its own.
    /// </summary>
    static RaceSetupVO ApplySetup(string setup)
    {
        RaceSetupVO vo = RaceManager.instance.raceSetupVO;
        if (!WK_NetworkInfo.isServer)
        {
            vo.ParseSetupFromString(setup);
        }
        return vo;
    }

    #region unet
    protected static void InvokeRpcRpc_OnTargetSceneChange(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_OnTargetSceneChange called on server.");
            return;
        }
        ((WK_NetworkServerCallbacks)obj).Rpc_OnTargetSceneChange(reader.ReadString());
    }

    public void CallRpc_OnTargetSceneChange(string scene)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function Rpc_OnTargetSceneChange called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)2);
        writer.WritePackedUInt32((uint)kRpcRpc_OnTargetSceneChange);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(scene);
        SendRPCInternal(writer, 0, "Rpc_OnTargetSceneChange");
    }

    static int kRpcRpc_OnTargetSceneChange = -1905113783;

    static WK_NetworkServerCallbacks()
    {
        kRpcRpc_OnTargetSceneChange = -1905113783;
        NetworkBehaviour.RegisterRpcDelegate(typeof(WK_NetworkServerCallbacks), kRpcRpc_OnTargetSceneChange, InvokeRpcRpc_OnTargetSceneChange);
        NetworkCRC.RegisterBehaviour("WK_NetworkServerCallbacks", 0);
    }
    #endregion
}
