/*
 * Moves this device's client from one game to another on the same network. If this device is
 * hosting, it first hands its players over to the target game and stops its own server. It then
 * shuts down the current client, waits until that client is gone or no longer connected, and
 * starts and connects a fresh client. Init must run first: it subscribes to the network manager's
 * events, and those events clear the single in-progress flag. A loss during a round returns to the
 * main menu, and a network shutdown unsubscribes everything and destroys the component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class WK_NetworkClientManager:MonoBehaviour {

    private WK_NetworkHandler handler;
    private bool _tryingToConnect;

    public void Init(WK_NetworkHandler handler) {
        this.handler = handler;

        WK_NetworkManager.onClientConnected += OnConnectionSucceeded;
        WK_NetworkManager.onClientDisconnect += onConnectionLost;
        WK_NetworkManager.onFailedToConnect += OnConnectionFailed;
        WK_NetworkManager.onNetworkShutdown += OnShutdown;
    }

    private void OnShutdown() {
        WK_NetworkManager.onClientConnected -= OnConnectionSucceeded;
        WK_NetworkManager.onClientDisconnect -= onConnectionLost;
        WK_NetworkManager.onFailedToConnect -= OnConnectionFailed;
        WK_NetworkManager.onNetworkShutdown -= OnShutdown;

        // Unsubscribing before Destroy keeps the static events from calling back into a destroyed
        // component.
        Destroy(this);
    }

    public void ConnectLocallyTo(WK_NetworkInfo.Game game) {
        // Ignores repeat calls until the connection succeeds, fails or is lost, so only one move runs
        // at a time.
        if(_tryingToConnect) { return; }
        _tryingToConnect = true;
        if(WK_NetworkInfo.isServer) {
            handler.ReconnectAllPlayersToOtherGame(game);
            handler.StopLocalServer();
        }
        WK_NetworkManager.Instance.networkAddress = WK_NetworkInfo.LocalIPAddress;
        WK_NetworkManager.Instance.networkPort = game.networkPort;

        if(WK_NetworkInfo.Client != null) {
            WK_NetworkInfo.Client.Shutdown();
        }

        StartCoroutine(WaitForServerShutdownCo(game));
    }

    /// <summary>
    /// The first frame's delay lets the Shutdown call take effect, and the loop then polls once per
    /// frame. Only one more frame after the old client is gone does the new client connect to the
    /// game's address and port.
    /// </summary>
    IEnumerator WaitForServerShutdownCo(WK_NetworkInfo.Game game) {
        yield return null;

        while(WK_NetworkInfo.Client != null && WK_NetworkInfo.Client.isConnected) {
            yield return null;
        }

        WK_NetworkInfo.Client = WK_NetworkManager.Instance.StartClient();
        yield return null;
        WK_NetworkInfo.Client.Connect(game.networkAdress, game.networkPort);
    }

    private void OnConnectionSucceeded(NetworkConnection conn) {
        _tryingToConnect = false;
    }

    private void OnConnectionFailed() {
        _tryingToConnect = false;
    }

    private void onConnectionLost(NetworkConnection conn) {
        _tryingToConnect = false;
        // Only a loss while loading, playing or finishing a round leaves the match; in any other
        // state it just clears the flag.
        if(WK_NetworkInfo.currentState == WK_NetworkInfo.NetworkStates.inGameround 
           || WK_NetworkInfo.currentState == WK_NetworkInfo.NetworkStates.finishedGameround
           || WK_NetworkInfo.currentState == WK_NetworkInfo.NetworkStates.loadingGameround) {

            MainMenuManager.Load(false);
            handler.ShutDownNetwork(false);
        }
    }



    /// <summary>
    /// Connects straight to localhost on port 7777, without the in-progress flag or the player
    /// handover.
    /// </summary>
    public void Debug_ConnectToLocalHost() {
        WK_NetworkManager.Debug_SetToLocalConnectSetup();
        WK_NetworkInfo.Client = WK_NetworkManager.Instance.StartClient();
        WK_NetworkInfo.Client.Connect("localhost", 7777);
    }
}
