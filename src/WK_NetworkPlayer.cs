using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One per human or AI player, spawned by the server and kept across scene loads. Humans join
/// through their device's connection (local players of this device have localPlayerID 0, 1, ...);
/// AI players are spawned by the server with no connection.
/// </summary>
public class WK_NetworkPlayer : NetworkBehaviour
{
    // The round steps each player reports done to the server, which waits for all players
    // before the next one (WK_NetworkServerManager).
    const int StepSetupPlayer = 0;
    const int StepSceneLoaded = 1;
    const int StepSetupGameround = 2;
    const int StepCleanupGameround = 3;

    [SyncVar]
    public bool isPlayerControlled;

    /// <summary>
    /// The server's end of the player's connection; null for AI players.
    /// </summary>
    public NetworkConnection connection;

    [SyncVar]
    bool isReady;

    bool registered;
    readonly bool[] finishedSteps = new bool[4];

    public static int localPlayerCount
    {
        get
        {
            int count = 0;
            foreach (WK_NetworkPlayer player in WK_NetworkInfo.AllPlayers)
            {
                if (player.isLocalPlayer)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public static WK_NetworkPlayer primaryLocalPlayer
    {
        get { return GetLocalPlayerByID(0); }
    }

    public static WK_NetworkPlayer GetLocalPlayerByID(int id)
    {
        foreach (WK_NetworkPlayer player in WK_NetworkInfo.AllPlayers)
        {
            if (player.isLocalPlayer && player.localPlayerID == id)
            {
                return player;
            }
        }
        return null;
    }

    public static WK_NetworkPlayer GetPlayerByNetID(NetworkInstanceId id)
    {
        foreach (WK_NetworkPlayer player in WK_NetworkInfo.AllPlayers)
        {
            if (player.netId == id)
            {
                return player;
            }
        }
        return null;
    }

    public int localPlayerID
    {
        get { return playerControllerId; }
    }

    /// <summary>
    /// The peer that drives this player: the device of a human, the server for an AI.
    /// </summary>
    public bool isOwner
    {
        get { return isLocalPlayer || (isServer && !isPlayerControlled); }
    }

    /// <summary>
    /// Set on the player's own device (or the server); the server holds the value it waits on.
    /// </summary>
    public bool IsReady
    {
        get { return isReady; }
        set { Cmd_SetReady(value); }
    }

    public bool NetworkisPlayerControlled
    {
        get { return isPlayerControlled; }
        set { SetSyncVar(value, ref isPlayerControlled, 1u); }
    }

    public bool NetworkisReady
    {
        get { return isReady; }
        set { SetSyncVar(value, ref isReady, 2u); }
    }

    public bool FinishedSetupPlayer
    {
        get { return finishedSteps[StepSetupPlayer]; }
    }

    public bool FinishedSceneloadGameround
    {
        get { return finishedSteps[StepSceneLoaded]; }
    }

    public bool FinishedSetupGameround
    {
        get { return finishedSteps[StepSetupGameround]; }
    }

    public bool FinishedCleanupGameround
    {
        get { return finishedSteps[StepCleanupGameround]; }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        CleanupGameround();
        WK_NetworkInfo.RemovePlayer(this);
        if (registered && WK_NetworkManager.Instance != null)
        {
            WK_NetworkManager.Instance.OnPlayerDestroyed(this);
        }
    }

    /// <summary>
    /// Sent by the server once the player is spawned. AI players are always ready; the player
    /// enters the register (and onPlayerCreated is raised) on the first call.
    /// </summary>
    [ClientRpc]
    void Rpc_Init(bool playerControlled)
    {
        NetworkisPlayerControlled = playerControlled;
        NetworkisReady = !playerControlled;
        OnInit();
        if (!registered)
        {
            registered = true;
            WK_NetworkInfo.AddPlayer(this);
            WK_NetworkManager.Instance.OnPlayerCreated(this);
        }
    }

    protected virtual void OnInit()
    {
    }

    [Command]
    void Cmd_SetReady(bool ready)
    {
        NetworkisReady = ready;
    }

    /// <summary>
    /// Sends this player's device on to another game; only that device acts on it.
    /// </summary>
    [ClientRpc]
    public void Rpc_ConnectTo(string address, int port)
    {
        if (isLocalPlayer)
        {
            WK_NetworkInfo.Game game = new WK_NetworkInfo.Game();
            game.networkAdress = address;
            game.networkPort = port;
            WK_NetworkHandler.instance.ConnectToLocalServer(game);
        }
    }

    // The round steps. Each runs on every peer; the peer that drives the player (or holds
    // authority over it) reports the step done to the server.

    /// <summary>
    /// On the server before a round is set up: no player is through a step of it yet.
    /// </summary>
    protected void StartRoundSteps()
    {
        Array.Clear(finishedSteps, 0, finishedSteps.Length);
    }

    void ReportStep(int step)
    {
        if (isOwner || hasAuthority)
        {
            Cmd_FinishedStep(step);
        }
    }

    [Command]
    void Cmd_FinishedStep(int step)
    {
        finishedSteps[step] = true;
    }

    /// <summary>
    /// The player was set up for a new round.
    /// </summary>
    protected void ReportPlayerSetup()
    {
        ReportStep(StepSetupPlayer);
    }

    public void OnSceneLoaded()
    {
        ReportStep(StepSceneLoaded);
    }

    public void OnStartSetupGameround()
    {
        SetupGameround();
    }

    /// <summary>
    /// The player's part of the round setup is done (a racing player's once its camera has flown
    /// in).
    /// </summary>
    protected void ReportSetupGameround()
    {
        ReportStep(StepSetupGameround);
    }

    public void OnGameroundCleanup()
    {
        CleanupGameround();
        ReportStep(StepCleanupGameround);
    }

    protected virtual void SetupGameround()
    {
        ReportSetupGameround();
    }

    /// <summary>
    /// Also runs when the player goes, so nothing of its round stays behind.
    /// </summary>
    protected virtual void CleanupGameround()
    {
    }

    #region unet
    protected static void InvokeRpcRpc_Init(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_Init called on server.");
            return;
        }
        ((WK_NetworkPlayer)obj).Rpc_Init(reader.ReadBoolean());
    }

    public void CallRpc_Init(bool playerControlled)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function Rpc_Init called on client.");
            return;
        }
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)2);
        writer.WritePackedUInt32((uint)kRpcRpc_Init);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(playerControlled);
        SendRPCInternal(writer, 0, "Rpc_Init");
    }

    static int kRpcRpc_Init = -6168183;

    static WK_NetworkPlayer()
    {
        kRpcRpc_Init = -6168183;
        NetworkBehaviour.RegisterRpcDelegate(typeof(WK_NetworkPlayer), kRpcRpc_Init, InvokeRpcRpc_Init);
        NetworkCRC.RegisterBehaviour("WK_NetworkPlayer", 0);
    }
    #endregion
}
