using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One per human or AI player, spawned by the server and kept across scene loads. Humans join
/// through their device's connection (local players of this device have localPlayerID 0, 1, ...);
/// AI players are spawned by the server with no connection.
/// On the UNet stand-in the world is one process: a command's body (the server's part) and an
/// RPC's body (each peer's part) run at once, so CallRpc_ methods do their work directly.
/// </summary>
public class WK_NetworkPlayer : NetworkBehaviour
{
    [SyncVar]
    public bool isPlayerControlled;

    /// <summary>
    /// The server's end of the player's connection; null for AI players.
    /// </summary>
    public NetworkConnection connection;

    [SyncVar]
    bool isReady;

    bool registered;
    bool finishedSetupPlayer;
    bool finishedSceneloadGameround;
    bool finishedSetupGameround;
    bool finishedCleanupGameround;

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

    public bool IsReady
    {
        get { return isReady; }
        set { isReady = value; }
    }

    public bool FinishedSetupPlayer
    {
        get { return finishedSetupPlayer; }
    }

    public bool FinishedSceneloadGameround
    {
        get { return finishedSceneloadGameround; }
    }

    public bool FinishedSetupGameround
    {
        get { return finishedSetupGameround; }
    }

    public bool FinishedCleanupGameround
    {
        get { return finishedCleanupGameround; }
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
    public void CallRpc_Init(bool playerControlled)
    {
        isPlayerControlled = playerControlled;
        isReady = !playerControlled;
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

    /// <summary>
    /// Sends this player's device on to another game; only that device acts on it.
    /// </summary>
    public void CallRpc_ConnectTo(string address, int port)
    {
        if (isLocalPlayer)
        {
            WK_NetworkInfo.Game game = new WK_NetworkInfo.Game();
            game.networkAdress = address;
            game.networkPort = port;
            WK_NetworkHandler.instance.ConnectToLocalServer(game);
        }
    }

    // The round steps. Each runs on every peer; the peer with authority over the player reports
    // the step done to the server, which waits for all players before the next one.

    /// <summary>
    /// The player was set up for a new round: the flags of the round's later steps start over.
    /// </summary>
    protected void ReportPlayerSetup()
    {
        finishedSceneloadGameround = false;
        finishedSetupGameround = false;
        finishedCleanupGameround = false;
        finishedSetupPlayer = hasAuthority;
    }

    public void OnSceneLoaded()
    {
        finishedSceneloadGameround |= hasAuthority;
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
        finishedSetupGameround |= hasAuthority;
    }

    public void OnGameroundCleanup()
    {
        CleanupGameround();
        finishedCleanupGameround |= hasAuthority;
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
}
