/*
 * Holds the network session state for the whole process as static fields: the chosen game type,
 * the connection state, the client handle, and the lists of known players and connections. The
 * Start...Game methods set the type and the screen sleep policy. The is... properties derive their
 * answers from that type, the client and the server, while the manager's callbacks write
 * currentState. Players and connections are kept in separate lists, so player-slot counts and
 * connection counts can differ. ClearAfterNetworkShutdown resets everything to a disconnected
 * singleplayer state and shuts the client down.
 */
using UnityEngine.Networking;
using UnityEngine;
using System.Collections.Generic;
using System;

public static class WK_NetworkInfo
{
	public const int lanServerPort = 47777;
	public const int lanDiscoveryPort = 47778;
	/// <summary>
	/// Upper bound used by the Game constructor and by freeSlotCount.
	/// </summary>
	public const int maxPlayerCount = 6;

	public enum NetworkStates
    {
        disconnected = 0,
        searching = 1,
        inGameroom = 2,
        loadingGameround = 3,
        inGameround = 4,
		finishedGameround = 5,
		loadingMainMenu = 6
    }

	public enum NetworkTypes
    {
		singleplayer = 0,
		splitScreen = 1,
		LAN = 2,
		online = 3
	}

	public static NetworkClient Client;

	public static bool isLANHost = false;

	private static NetworkTypes networkType = NetworkTypes.singleplayer;
	public static NetworkStates currentState = NetworkStates.disconnected;

	/// <summary>
	/// Players and connections are tracked apart: freeSlotCount reads the player list, while
	/// connectedPlayerCount reads the connection list.
	/// </summary>
	private static List<WK_NetworkPlayer> allPlayers = new List<WK_NetworkPlayer>();
	private static List<NetworkConnection> allClients = new List<NetworkConnection>();

	public class Game
	{
		public string networkAdress;
		public int networkPort;

		public string name;
		public string mode;
		public string type;
		public string level;

		public int startTime;

		public int playerCount;
		public int ping;

		public int maxPlayerCount;

		public float deviceStrength;

		public bool passwordNeeded;

		public Game()
        {
			maxPlayerCount = WK_NetworkInfo.maxPlayerCount;
        }
	}

	public class Player
	{
		public string networkAdress;
		public string name;
		public int ping;
	}
	
	#region Networking

	public static bool isSingleplayerGame
	{
		get
		{
			return networkType == NetworkTypes.singleplayer;
		}
	}

	public static bool isSplitscreenGame
    {
        get
        {
			return networkType == NetworkTypes.splitScreen;
        }
    }

	/// <summary>
	/// Any type other than singleplayer and splitScreen counts here, so both LAN and online are
	/// network games.
	/// </summary>
	public static bool isNetworkGame
    {
        get
        {
			return networkType != NetworkTypes.singleplayer && networkType != NetworkTypes.splitScreen;
        }
    }

	public static bool isConnected
	{
		get
		{
			// Reports false when no client exists instead of dereferencing null.
			return Client == null ? false : Client.isConnected;
		}
	}

	public static bool isClient
	{
		get
		{
			// True as soon as Client is assigned, whether or not its connection is up yet.
			return Client != null;
		}
	}

	public static bool isServer
	{
		get
		{
			return NetworkServer.active;
		}
	}

	public static bool isLANGame
	{
		get
		{
			return networkType == NetworkTypes.LAN;
		}
	}

	public static bool gameStarted
    {
		get
        {
			return false;
        }
    }

	public static int connectedPlayerCount
    {
		get
        {
			return allClients.Count;
        }
    }
	
	private static int _lastAskedTimestamp = 0;
	public static int lastAskedTimestamp
    {
		get
        {
			return _lastAskedTimestamp;
        }
    }

	/// <summary>
	/// Milliseconds since the start of the day, with hour 0 counted as 24. For example,
	/// 00:30:15.250 gives 24*3600000 + 30*60000 + 15*1000 + 250 = 88215250. Each read also updates
	/// lastAskedTimestamp.
	/// </summary>
	public static int currentTimestamp
    {
		get
        {
			DateTime dtm = DateTime.Now;
			_lastAskedTimestamp = (((dtm.Hour < 1) ? 24 : dtm.Hour) * 60 * 60 * 1000) + (dtm.Minute * 60 * 1000) + (dtm.Second * 1000) + dtm.Millisecond;
			return _lastAskedTimestamp;
        }
    }

	public static bool isInGameround
    {
		get
        {
			// Loading, playing and finished rounds all count as being in a round. The manager
			// shuts the network down on a disconnect or timeout in any of these states.
			return currentState == NetworkStates.inGameround || currentState == NetworkStates.loadingGameround || currentState == NetworkStates.finishedGameround;
        }
    }

	#region Networking Setup
	public static void StartSingleplayerGame()
	{
		networkType = NetworkTypes.singleplayer;

		// Only tilt input without a gamepad keeps the screen awake; every other setup lets it
		// sleep after 180 seconds idle.
		if (EventSystemController.Instance.CurrentInputType != Controltypes.GAMEPAD && EventSystemController.Instance.IsTiltActive)
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else
		{
			Screen.sleepTimeout = 180;
		}
	}

	public static void StartSplitscreenGame()
	{
		networkType = NetworkTypes.splitScreen;

		if (EventSystemController.Instance.CurrentInputType != Controltypes.GAMEPAD && EventSystemController.Instance.IsTiltActive)
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else
		{
			Screen.sleepTimeout = 180;
		}
	}

	public static void StartLANGame()
    {
		networkType = NetworkTypes.LAN;
		// Network games always keep the screen awake, whatever the input type.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public static void StartOnlineGame()
    {
		networkType = NetworkTypes.online;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public static string LocalIPAddress
	{
		get
		{
			return Network.player.ipAddress;
		}
	}

	#endregion
	#endregion
	
	#region Player Management

	public static WK_NetworkPlayer[] AllPlayers
	{
		get
		{
			// Returns a copy, so callers can enumerate it while players are added or removed.
			return allPlayers.ToArray();
		}
	}

	public static void AddPlayer(WK_NetworkPlayer player)
	{
		// Has no duplicate check, unlike AddConnection, and no limit check, so freeSlotCount can
		// drop below zero.
		allPlayers.Add(player);
	}

	public static void AddConnection(NetworkConnection conn)
	{
		if (allClients.Contains(conn))
		{
			return;
		}

		allClients.Add(conn);
	}

	public static void RemovePlayer(WK_NetworkPlayer player)
	{
		// Removes only the first matching entry if the same player was added twice.
		allPlayers.Remove(player);
	}

	public static void RemoveConnection(NetworkConnection conn)
	{
		allClients.Remove(conn);
	}

	/// <summary>
	/// Free Player Slots
	/// </summary>
	public static int freeSlotCount
    {
		get
        {
			// For example, two registered players leave 6 - 2 = 4 free slots.
			return maxPlayerCount - allPlayers.Count;
        }
    }

	#endregion

	public static void ClearAfterNetworkShutdown()
    {
		currentState = NetworkStates.disconnected;
		networkType = NetworkTypes.singleplayer;

		allPlayers.Clear();
		allClients.Clear();
		
		// isReady is cleared only while the connection is still up. After Shutdown, Client is
		// nulled so isClient and isConnected both report false.
		if (Client != null && Client.connection != null && Client.connection.isConnected)
        {
			Client.connection.isReady = false;
		}

		if (Client != null)
        {
			Client.Shutdown();
        }

		Client = null;
	}
}
