/*
 * Finds or forms a LAN game. A search listens for discovery broadcasts for a short window, and any
 * games found are ranked so this device joins the strongest host, or on a tie the one started
 * earlier. If no connection results, this device starts its own server and broadcasts its search
 * start timestamp. Init subscribes to the network manager's events, which clear the
 * connection-attempt flag, and a connection lost while searching restarts the search. Shutdown can
 * be called directly or triggered by network shutdown or by the client loading a round; it stops
 * searching, unsubscribes, shuts discovery down and destroys the component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using LanGameInfo = WK_NetworkInfo.Game;


public class WK_NetworkLANConnection:MonoBehaviour {

    private WK_NetworkLANDiscovery lanDiscovery;
    private I_WK_NetworkHandler handler;


    private bool _tryingToConnect;
    public bool TryingToConnect { get { return _tryingToConnect; } }
    float timeUntilGiveUpConnecting;

    /// <summary>
    /// Taken when a search starts. It is broadcast when this device hosts, and it is compared with
    /// found games' startTime to break strength ties.
    /// </summary>
    private int lanStartTimestamp;

    private bool isSearching;

    private bool _initialized;

    /// <summary>
    /// Seconds to listen for other games before receiving is stopped and this device considers
    /// hosting.
    /// </summary>
    private float timeUntilServerstart = 1f;
    private List<string> allreadyConnectedServer = new List<string>();

    public void Init(I_WK_NetworkHandler handler) {
        if(_initialized) { return; }
        _initialized = true;

        this.handler = handler;
        WK_NetworkManager.onClientConnected += OnConnectionSucceed;
        WK_NetworkManager.onFailedToConnect += OnConnectionFailed;
        WK_NetworkManager.onClientDisconnect += OnConnectionLost;
        WK_NetworkManager.onNetworkShutdown += OnShutdown;
        WK_NetworkManager.onClientConnectionTimeout += OnConnectionFailed;
        WK_NetworkManager.onClientStartGameroundLoadscene += Shutdown;
        allreadyConnectedServer.Clear();
    }


    public void Shutdown() {
        OnShutdown();
    }

    private void OnShutdown() {
        if(!_initialized) { return; }
        // Clearing the flag first makes repeat calls from the several shutdown events do nothing.
        _initialized = false;
        StopSearchingLANGames();
        WK_NetworkManager.onClientConnected -= OnConnectionSucceed;
        WK_NetworkManager.onFailedToConnect -= OnConnectionFailed;
        WK_NetworkManager.onClientDisconnect -= OnConnectionLost;
        WK_NetworkManager.onNetworkShutdown -= OnShutdown;
        WK_NetworkManager.onClientConnectionTimeout -= OnConnectionFailed;
        WK_NetworkManager.onClientStartGameroundLoadscene -= Shutdown;
        WK_NetworkLANDiscovery.OnShutdown();
        Destroy(this);
    }

    #region TryToConnect
    public void DEBUG_ConnectToYourself() {
    }

    #endregion

    #region SearchingGame
    public void StartSearchingLANGames() {
        if(isSearching) { return; }
        isSearching = true;
        WK_NetworkLANDiscovery.Initialize(handler);
        lanDiscovery = WK_NetworkLANDiscovery.instance;
        Debug.Log("Starting Search for LAN-Games");
        lanStartTimestamp = WK_NetworkInfo.currentTimestamp;
        Debug.Log("TimeStamp: " + lanStartTimestamp);
        StartCoroutine(SearchLANGames());
    }


    public void StopSearchingLANGames() {
        if(!isSearching) { return; }
        isSearching = false;
        Debug.Log("Stopping Search for LAN-Games");
        WK_Debug.Log("Stopping Search for LAN-Games");
        lanDiscovery.StopBroadcasting();
        lanDiscovery.StopReceiving();
        // Stops every coroutine on this component, so a pending TryToConnectCo is cancelled as
        // well as the search.
        StopAllCoroutines();
    }
    /// <summary>
    /// After one extra second, it waits out any connect attempt started by a found game. Only if
    /// still unconnected does this device host, receiving and broadcasting again so others can find
    /// and rank it.
    /// </summary>
    IEnumerator SearchLANGames() {
        lanDiscovery.StartReceiving(OnOpenGamesFound);

        yield return new WaitForSeconds(timeUntilServerstart);
        lanDiscovery.StopReceiving();
        yield return new WaitForSeconds(1);
        while(_tryingToConnect) {
            yield return null;
        }
        if(!WK_NetworkInfo.isConnected) {
            Debug.Log("Waited too long to find game, starting own server");
            handler.StartLocalServer();
            lanDiscovery.StartReceiving(OnOpenGamesFound);
            lanDiscovery.StartBroadcasting(lanStartTimestamp);
        }
    }

    private void OnOpenGamesFound(LanGameInfo[] games) {
        Debug.Log(games.Length > 1 ? "Found " + games.Length + " Open games" : "Found open game");
        WK_Debug.DetailLog(games.Length > 1 ? "Found " + games.Length + " Open games" : "Found open game");
        SortForIOSDeviceStrength(games);

        foreach(WK_NetworkInfo.Game ga in games) {
            Debug.Log("DeviceStrenth: " + ga.deviceStrength + "| Timestamp: " + ga.startTime + " | Host-IP: " + ga.networkAdress + " | Port: " + ga.networkPort + " | Player Count: " + ga.playerCount);
            WK_Debug.DetailLog(("DeviceStrenth: " + ga.deviceStrength + "| Timestamp: " + ga.startTime + " | Host-IP: " + ga.networkAdress + " | Port: " + ga.networkPort + " | Player Count: " + ga.playerCount));
        }

        // Joins the top-ranked game only if its strength beats DeviceFPS, or equals it with an
        // earlier start. For example, with equal strength 30 and stamps 100 and 120, the device
        // that started at 120 joins the game from 100, while the other stays, so two devices don't
        // join each other.
        if(DeviceInfo.DeviceFPS < games[0].deviceStrength || (DeviceInfo.DeviceFPS == games[0].deviceStrength && games[0].startTime < lanStartTimestamp)) {
            TryToConnect(games[0]);
        } else {
            Debug.Log("But Game(s) timestamp was bigger than own stamp by: " + (games[0].startTime - lanStartTimestamp));
            WK_Debug.Log("But Game(s) timestamp was bigger than own stamp by: " + (games[0].startTime - lanStartTimestamp));
        }
    }

    /// <summary>
    /// Sorts in place, strongest first, with ties going to the earliest startTime. For each i, j
    /// scans down from the end; a better games[j] is swapped into i and the same j is rechecked.
    /// For example, [20,40,30] becomes [30,40,20] and then [40,30,20].
    /// </summary>
    private void SortForIOSDeviceStrength(WK_NetworkInfo.Game[] games) {
        int i = 0;
        int j = games.Length - 1;
        for(i = 0; i < games.Length - 1; i++) {
            j = games.Length - 1;
            while(j > i) {
                if(games[i].deviceStrength < games[j].deviceStrength || (games[i].deviceStrength == games[j].deviceStrength && games[i].startTime > games[j].startTime)) {
                    WK_NetworkInfo.Game tmp = games[i];
                    games[i] = games[j];
                    games[j] = tmp;
                } else {
                    j--;
                }
            }
        }
    }


    #endregion

    #region LANConnection

    public void TryToConnect(LanGameInfo game) {
        if(_tryingToConnect) {
            Debug.Log("TryToConnect was called, but still trying to connect");
            WK_Debug.Log("TryToConnect was called, but still trying to connect");
            return;
        }
        // Discovery is stopped before connecting so further found games can't start a second
        // attempt.
        _tryingToConnect = true;
        WK_NetworkManager.Instance.OnClientStartingToConnect();
        lanDiscovery.StopBroadcasting();
        lanDiscovery.StopReceiving();
        StartCoroutine(TryToConnectCo(game));
    }

    /// <summary>
    /// The connect is deferred one frame after discovery is stopped.
    /// </summary>
    IEnumerator TryToConnectCo(LanGameInfo game) {
        yield return null;
        handler.ConnectToLocalServer(game);
    }


    private void OnConnectionFailed() {
        // Events not tied to an attempt started here are ignored.
        if(!_tryingToConnect) { return; }
        _tryingToConnect = false;
        Debug.Log("LAN failed to connnect");
        WK_Debug.Log("LAN failed to connnect");
    }

    private void OnConnectionSucceed(NetworkConnection conn) {
        if(!_tryingToConnect) { return; }
        _tryingToConnect = false;
        Debug.Log("LAN was connnected");
        WK_Debug.Log("LAN was connnected");
    }

    public void OnConnectionLost(NetworkConnection conn) {
        // Restarts only if a search was running. Clearing isSearching lets StartSearchingLANGames
        // pass its guard, which also takes a new timestamp.
        if(!isSearching) { return; }
        isSearching = false;
        StartSearchingLANGames();
        Debug.LogWarning("LAN connection was lost, resuming with polling");
        WK_Debug.LogImportant("LAN connection was lost, resuming with polling");
    }


    public void OnNetworkClose() {
        StopSearchingLANGames();
    }


    #endregion

}
