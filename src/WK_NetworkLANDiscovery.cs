using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Without sockets the LAN is this process: a broadcasting discovery is listed, and a receiving
/// one hears the games of every other listed discovery once per interval. One discovery stands for
/// this device (instance); another device is another discovery object.
/// </summary>
public class WK_NetworkLANDiscovery : MonoBehaviour
{
    static readonly List<WK_NetworkLANDiscovery> broadcasting = new List<WK_NetworkLANDiscovery>();

    public static WK_NetworkLANDiscovery instance;

    /// <summary>
    /// Seconds between two broadcasts heard.
    /// </summary>
    public float interval = 0.5f;

    /// <summary>
    /// What this discovery broadcasts (on the discovery port, WK_NetworkInfo.lanDiscoveryPort).
    /// </summary>
    public WK_NetworkInfo.Game game;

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

    void OnDestroy()
    {
        broadcasting.Remove(this);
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
        if (!broadcasting.Contains(this))
        {
            broadcasting.Add(this);
        }
    }

    public void StopBroadcasting()
    {
        broadcasting.Remove(this);
    }

    public void StartReceiving(Action<WK_NetworkInfo.Game[]> onGamesFound)
    {
        StopReceiving();
        receiving = StartCoroutine(ReceiveCo(onGamesFound));
    }

    public void StopReceiving()
    {
        if (receiving != null)
        {
            StopCoroutine(receiving);
            receiving = null;
        }
    }

    IEnumerator ReceiveCo(Action<WK_NetworkInfo.Game[]> onGamesFound)
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            List<WK_NetworkInfo.Game> games = new List<WK_NetworkInfo.Game>();
            foreach (WK_NetworkLANDiscovery other in broadcasting)
            {
                if (other != this && other != null)
                {
                    games.Add(other.game);
                }
            }
            if (games.Count > 0)
            {
                onGamesFound(games.ToArray());
            }
        }
    }
}
