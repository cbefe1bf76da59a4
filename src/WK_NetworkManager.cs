/*
 * Extends Unity's NetworkManager so that its connect, disconnect, host and server callbacks, plus
 * game-round steps called from elsewhere, are re-raised as static events, and
 * WK_NetworkInfo.currentState moves along with them. A round goes through start-loadscene
 * (loadingGameround), then a scene load that OnLevelWasLoaded turns into the finished-loadscene
 * events, then setup, then cleanup (finishedGameround). Incoming server connections must pass
 * every approval hook before onServerConnected fires. A client disconnect or timeout during a
 * round triggers a full network shutdown, which resets WK_NetworkInfo, drops every server
 * connection and restarts the transport. A static accessor finds, or on request spawns, the single
 * scene instance.
 */
using UnityEngine;
using UnityEngine.Networking;

public class WK_NetworkManager : NetworkManager
{
	/// <summary>
	/// Every event is raised only after a null check, so having no subscribers is allowed.
	/// </summary>
	public static event System.Action<NetworkConnection> onClientConnected;
	public static event System.Action<NetworkConnection> onServerConnected;
	public static event System.Action onNetworkShutdown;
	public static event System.Action onClientStartingToConnect;
	public static event System.Action onFailedToConnect;
	public static event System.Action<I_WK_NetworkHandler> onNetworkStart;
	public static event System.Action<NetworkConnection> onClientDisconnect;
	public static event System.Action<NetworkConnection> onServerDisconnect;
	public static event System.Action onStartHost;
	public static event System.Action onStartServer;
	public static event System.Action<NetworkConnection, short> onServerAddPlayer;
	public static event System.Action onClientStartGameroundLoadscene;
	public static event System.Action onClientFinishedGameroundLoadscene;
	public static event System.Action onServerStartGameroundLoadscene;
	public static event System.Action onServerFinishedGameroundLoadscene;
	public static event System.Action onClientEveryoneFinishedSetupGameround;
	public static event System.Action onClientStartSetupGameround;
	public static event System.Action onServerStartSetupGameround;
	public static event System.Action onClientGameroundCleanup;
	public static event System.Action<string> onClientChangedTargetScene;
	public static event System.Action<WK_NetworkPlayer> onPlayerCreated;
	public static event System.Action<WK_NetworkPlayer> onPlayerDestroyed;
	public static event System.Action onClientConnectionTimeout;
	public static event System.Action onServerStartCleanupGameround;
	public static event System.Action onClientGameroundSetupWasStarted;
	/// <summary>
	/// Unlike the other events this one returns a value; OnServerConnect calls each subscriber
	/// separately and combines the results.
	/// </summary>
	public static event System.Func<bool> onPlayerAsksForApproval;

	private static WK_NetworkManager instance;
	private static bool applicationQuitting;
	private static bool supressWarning;
	/// <summary>
	/// One-shot flag set by LazyInstance. Instance resets it after every read, so only that one
	/// call may create an instance.
	/// </summary>
	private static bool lazy;

	/// <summary>
	/// Set when a round scene load begins on client or server, and consumed by OnLevelWasLoaded.
	/// </summary>
	private bool loadingGameroundScene;

	public static WK_NetworkManager LazyInstance
    {
        get
        {
			lazy = true;

			return Instance;
        }
    }

	public static WK_NetworkManager Instance
	{
		get
		{
			// Once quitting has begun, returns null instead of finding or creating an instance. It
			// logs a warning unless SuppressWarning was called just before, and that suppression
			// is used up by this one access.
			if (applicationQuitting)
			{
				if (supressWarning)
				{
					supressWarning = false;
				}
				else
				{
					Debug.LogWarning(string.Format("Accessed singleton from some OnDestroy {0}", typeof(WK_NetworkManager)));
				}

				return null;
			}

			if (instance == null)
			{
				// Searches the scene first; the Resources prefab is instantiated only for a lazy
				// request, otherwise null can be returned.
				instance = FindObjectOfType(typeof(WK_NetworkManager)) as WK_NetworkManager;
				if (instance == null && lazy)
				{
					instance = Instantiate(Resources.Load<WK_NetworkManager>("Prefabs/NetworkManager"));
				}
			}

			lazy = false;
			return instance;
		}
	}

	private void OnApplicationQuit()
	{
		applicationQuitting = true;
	}

	public static void SuppressWarning()
	{
		supressWarning = true;
	}

	void Start()
    {
		WK_Debug debug = WK_Debug.I;
    }

	public void Init(I_WK_NetworkHandler handler)
    {
		// Fixes the port at 47777 before onNetworkStart subscribers run.
		networkPort = WK_NetworkInfo.lanServerPort;
		OnStartNetwork(handler);
	}

	public static void OnStartNetwork(I_WK_NetworkHandler handler)
    {
		if (onNetworkStart != null)
        {
			onNetworkStart(handler);
        }
    }

	private void OnDestroy()
	{
		// Shutdown runs when this object is the cached instance, or when nothing was cached and it
		// is the base class singleton. The warning is suppressed for the next Instance access made
		// while quitting.
		if (instance == this || (instance == null && singleton == this))
		{
			SuppressWarning();
			OnNetworkShutdown();
		}

		if (instance == this)
		{
			instance = null;
		}
	}

	public void OnClientStartingToConnect()
    {
		if (onClientStartingToConnect != null)
        {
			onClientStartingToConnect();
        }
    }

	public override void OnClientConnect(NetworkConnection conn)
	{
		base.OnClientConnect(conn);

		WK_Debug.Log("CALLBACK: Connected");

		if (onClientConnected != null)
        {
			onClientConnected(conn);
        }

		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.inGameroom;
	}

	public override void OnClientError(NetworkConnection conn, int errorCode)
	{
		base.OnClientError(conn, errorCode);

		// A timeout first runs the timeout path, which can shut the network down mid-round. Every
		// error, timeout or not, then raises onFailedToConnect and sets the state to disconnected.
		switch (errorCode)
		{
			case (int)NetworkError.Timeout:
				WK_Debug.LogError("CALLBACK: Connection Timeout");
				OnClientConnectionTimeout();
				break;

			default:
				WK_Debug.LogError("Client Error Nr. " + errorCode);
				break;
		}

		if (onFailedToConnect != null)
        {
			onFailedToConnect();
        }

		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.disconnected;
	}

	public void OnClientConnectionTimeout()
    {
		if (onClientConnectionTimeout != null)
        {
			onClientConnectionTimeout();
        }

		// The whole network is shut down only while loading, playing or finishing a round; in the
		// game room only the state changes.
		if (WK_NetworkInfo.isInGameround)
        {
			WK_NetworkHandler.instance.ShutDownNetwork(true);
        }

		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.disconnected;
	}

	public override void OnClientDisconnect(NetworkConnection conn)
	{
		base.OnClientDisconnect(conn);

		WK_Debug.LogImportant("CALLBACK: Disconnected");

		if (onClientDisconnect != null)
        {
			onClientDisconnect(conn);
        }

		// Same rule as for a timeout: only an in-round disconnect forces the full shutdown.
		if (WK_NetworkInfo.isInGameround)
        {
			WK_NetworkHandler.instance.ShutDownNetwork(true);
        }

		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.disconnected;
    }
	#region Client Callbacks

	public void OnClientStartGameroundLoadscene()
    {
		loadingGameroundScene = true;

		if (onClientStartGameroundLoadscene != null)
        {
			onClientStartGameroundLoadscene();
        }

		// Set after subscribers run, so their handlers still see the previous state.
		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.loadingGameround;
    }

	public void OnClientFinishedGameroundLoadscene()
    {
		if (onClientFinishedGameroundLoadscene != null)
        {
			onClientFinishedGameroundLoadscene();
        }
    }

	public void OnClientEveryoneFinishedSetupGameround()
    {
		WK_Debug.LogImportant("CALLBACK: On Client Everyone Finished Setup Gameround");

		if (onClientEveryoneFinishedSetupGameround != null)
        {
			onClientEveryoneFinishedSetupGameround();
        }
    }

	public void OnClientStartSetupGameround()
    {
		WK_Debug.LogImportant("CALLBACK: On Client Start Setup Gameround");

		if (onClientStartSetupGameround != null)
        {
			onClientStartSetupGameround();
        }

		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.inGameround;
    }

	public void OnClientChangeTargetScene(string scene)
    {
		if (onClientChangedTargetScene != null)
        {
			onClientChangedTargetScene(scene);
        }
    }

	public void OnPlayerCreated(WK_NetworkPlayer newPlayer)
    {
		if (onPlayerCreated != null)
        {
			onPlayerCreated(newPlayer);
        }
    }

	public void OnPlayerDestroyed(WK_NetworkPlayer destroyedPlayer)
    {
		if (onPlayerDestroyed != null)
        {
			onPlayerDestroyed(destroyedPlayer);
        }
    }

	public void OnClientGameroundCleanup()
    {
		if (onClientGameroundCleanup != null)
        {
			onClientGameroundCleanup();
        }

		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.finishedGameround;
    }

	public void OnClientGameroundSetupWasStarted()
    {
		if (onClientGameroundSetupWasStarted != null)
        {
			onClientGameroundSetupWasStarted();
        }
    }

	void OnLevelWasLoaded(int levelID)
	{
		// Only loads started through a round loadscene call are reported, and the flag is cleared
		// so later loads are ignored. A host is both client and server, so both finished events
		// can fire for one load.
		if (loadingGameroundScene)
		{
			loadingGameroundScene = false;

			if (WK_NetworkInfo.isClient)
			{
				OnClientFinishedGameroundLoadscene();
            }

			if (WK_NetworkInfo.isServer)
			{
				OnServerFinishedGameroundLoadscene();
			}
		}
	}

	#endregion

	#region Server Callbacks
	
	public override void OnServerConnect(NetworkConnection conn)
	{
		base.OnServerConnect(conn);

		WK_Debug.LogImportant("CALLBACK: Client asking for Connection Approval");

		// All approval hooks must return true (all willing) for clients to be accepted.
		bool mayJoin = true;

		if (onPlayerAsksForApproval != null)
        {
			// Every hook is invoked because &= does not short-circuit, and a single false denies
			// the client. With no hooks at all, every client is accepted.
			foreach (System.Func<bool> attachedMethod in onPlayerAsksForApproval.GetInvocationList())
            {
				mayJoin &= attachedMethod.Invoke();
            }
        }

		if (mayJoin == true)
        {
			WK_Debug.LogImportant("CALLBACK: Connection Approved");

			if (onServerConnected != null)
			{
				onServerConnected(conn);
			}
		}
		else
        {
			WK_Debug.LogImportant("CALLBACK: Connection Denied");
			// Denied clients are dropped without onServerConnected firing.
			conn.Disconnect();
		}
	}
	
	public override void OnServerDisconnect(NetworkConnection conn)
	{
		base.OnServerDisconnect(conn);

		WK_Debug.LogImportant("CALLBACK: Client disonnected: " + conn.address);

		// The connection is removed before subscribers run, so connectedPlayerCount is already
		// lower inside their handlers.
		WK_NetworkInfo.RemoveConnection(conn);

		if (onServerDisconnect != null)
        {
			onServerDisconnect(conn);
        }
	}

	public static void OnServerLANGameStarted()
	{
		WK_NetworkInfo.isLANHost = true;
	}

	public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
	{
		base.OnServerAddPlayer(conn, playerControllerId);

        WK_Debug.LogImportant("CALLBACK: Added Player for " + conn.address);

		if (onServerAddPlayer != null)
        {
			onServerAddPlayer(conn, playerControllerId);
        }
	}

	public override void OnStartHost()
	{
		base.OnStartHost();

		// OnServerLANGameStarted sets the same flag, and OnStopHost clears it.
		WK_NetworkInfo.isLANHost = true;

		if (onStartHost != null)
        {
			onStartHost();
        }

		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.inGameroom;
	}

	public override void OnStopHost()
	{
		base.OnStopHost();

		WK_NetworkInfo.isLANHost = false;
		// Stopping a host goes back to searching rather than disconnected.
		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.searching;
	}

	public override void OnStartServer()
	{
		base.OnStartServer();

		WK_Debug.LogImportant("CALLBACK: Server started.");

		if (onStartServer != null)
        {
			onStartServer();
        }
	}

	public void OnServerStartGameroundLoadscene()
    {
		loadingGameroundScene = true;

		if (onServerStartGameroundLoadscene != null)
        {
			onServerStartGameroundLoadscene();
        }

		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.loadingGameround;
	}

	public void OnServerFinishedGameroundLoadscene()
    {
		if (onServerFinishedGameroundLoadscene != null)
        {
			onServerFinishedGameroundLoadscene();
        }
    }

	public void OnServerStartSetupGameround()
    {
		if (onServerStartSetupGameround != null)
        {
			onServerStartSetupGameround();
        }
		// The server stays in loadingGameround here, whereas the client's setup step moves it to
		// inGameround.
		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.loadingGameround;
	}

	public void OnServerStartCleanupGameround()
    {
		if (onServerStartCleanupGameround != null)
        {
			onServerStartCleanupGameround();
        }
		// Matches the state the client sets in OnClientGameroundCleanup.
		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.finishedGameround;
	}
	
	#endregion

	public static void OnNetworkShutdown()
    {
		// Subscribers run first, while WK_NetworkInfo still holds the players, client and type.
		if (onNetworkShutdown != null)
        {
			onNetworkShutdown();
        }

		if (RaceManager.instance != null)
        {
			// Resets the race setup's type alongside WK_NetworkInfo's own type.
			RaceManager.instance.raceSetupVO.networkType = WK_NetworkInfo.NetworkTypes.singleplayer;
        }

		WK_NetworkInfo.ClearAfterNetworkShutdown();

		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.disconnected;

		// Every remaining server-side connection is marked not ready, disconnected and disposed;
		// null slots in the list are skipped.
		foreach (NetworkConnection conn in NetworkServer.connections)
		{
			if (conn == null)
			{
				continue;
			}

			// Sets the isReady flag to false for the client on the server.
			conn.isReady = false;
			conn.Disconnect();
			conn.Dispose();
		}

		WK_Debug.LogImportant("Shutdown: NetworkModel");

		// Shutdown followed by Init leaves the transport freshly initialised for a later session.
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
    }

	public static void Debug_SetToLocalConnectSetup()
    {
		// Writes through the cached field rather than Instance, so an instance must already have
		// been resolved.
		instance.networkAddress = "localhost";
		instance.networkPort = 7777;
    }
}
