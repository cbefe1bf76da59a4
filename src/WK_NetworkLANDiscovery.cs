using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Listens on the discovery port (WK_NetworkInfo.lanDiscoveryPort) for the games other devices
/// announce and hands them on once per interval. The game this device hosts goes out through a
/// second discovery on the same object, since a discovery either sends or listens. One discovery
/// stands for this device (instance).
/// </summary>
public class WK_NetworkLANDiscovery : NetworkDiscovery
{
    public static WK_NetworkLANDiscovery instance;

    /// <summary>
    /// Seconds between two broadcasts, and between two hand-ons of the games heard.
    /// </summary>
    public float interval = 0.5f;

    /// <summary>
    /// What this device broadcasts.
    /// </summary>
    public WK_NetworkInfo.Game game;

    NetworkDiscovery broadcaster;
    readonly Dictionary<string, WK_NetworkInfo.Game> heard = new Dictionary<string, WK_NetworkInfo.Game>();
    Coroutine receiving;

    public static void Initialize(I_WK_NetworkHandler handler)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("LAN Discovery");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<WK_NetworkLANDiscovery>();
        }
    }

    public static void OnShutdown()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }
        instance = null;
    }

    /// <summary>
    /// Announces the game this device hosts: its address and port, its players, its strength and
    /// the time its search started (the joining rules in WK_NetworkLANConnection compare these two).
    /// </summary>
    public void StartBroadcasting(int timestamp)
    {
        game = new WK_NetworkInfo.Game();
        game.networkAdress = WK_NetworkInfo.LocalIPAddress;
        game.networkPort = WK_NetworkManager.Instance.networkPort;
        game.deviceStrength = DeviceInfo.DeviceFPS;
        game.startTime = timestamp;
        game.playerCount = WK_NetworkInfo.connectedPlayerCount;
        Broadcast();
    }

    /// <summary>
    /// Announces the game (again, after it changed).
    /// </summary>
    public void Broadcast()
    {
        if (broadcaster == null)
        {
            broadcaster = gameObject.AddComponent<NetworkDiscovery>();
            broadcaster.showGUI = false;
            broadcaster.broadcastPort = WK_NetworkInfo.lanDiscoveryPort;
            broadcaster.broadcastInterval = (int)(interval * 1000f);
        }
        StopBroadcasting();
        broadcaster.broadcastData = Write(game);
        broadcaster.Initialize();
        broadcaster.StartAsServer();
    }

    public void StopBroadcasting()
    {
        if (broadcaster != null && broadcaster.running)
        {
            broadcaster.StopBroadcast();
        }
    }

    public void StartReceiving(Action<WK_NetworkInfo.Game[]> onGamesFound)
    {
        StopReceiving();
        showGUI = false;
        broadcastPort = WK_NetworkInfo.lanDiscoveryPort;
        heard.Clear();
        Initialize();
        StartAsClient();
        receiving = StartCoroutine(ReceiveCo(onGamesFound));
    }

    public void StopReceiving()
    {
        if (receiving != null)
        {
            StopCoroutine(receiving);
            receiving = null;
        }
        if (running)
        {
            StopBroadcast();
        }
    }

    /// <summary>
    /// The games heard since the last hand-on, one entry per address and port.
    /// </summary>
    public override void OnReceivedBroadcast(string fromAddress, string data)
    {
        WK_NetworkInfo.Game found = Read(data);
        if (found != null)
        {
            heard[found.networkAdress + ":" + found.networkPort] = found;
        }
    }

    IEnumerator ReceiveCo(Action<WK_NetworkInfo.Game[]> onGamesFound)
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            if (heard.Count > 0)
            {
                WK_NetworkInfo.Game[] games = new List<WK_NetworkInfo.Game>(heard.Values).ToArray();
                heard.Clear();
                onGamesFound(games);
            }
        }
    }

    /// <summary>
    /// Address, port, strength, start time and player count, each closed by a separator: what
    /// follows the last one is not read.
    /// </summary>
    static string Write(WK_NetworkInfo.Game game)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4};", game.networkAdress, game.networkPort, game.deviceStrength, game.startTime, game.playerCount);
    }

    /// <summary>
    /// Null for data that is no game of ours.
    /// </summary>
    static WK_NetworkInfo.Game Read(string data)
    {
        string[] fields = data.Split(';');
        WK_NetworkInfo.Game game = new WK_NetworkInfo.Game();
        if (fields.Length < 6
            || !int.TryParse(fields[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out game.networkPort)
            || !float.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out game.deviceStrength)
            || !int.TryParse(fields[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out game.startTime)
            || !int.TryParse(fields[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out game.playerCount))
        {
            return null;
        }
        game.networkAdress = fields[0];
        return game;
    }
}
