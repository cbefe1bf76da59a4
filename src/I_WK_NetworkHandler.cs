/*
 * Starts or joins a local game and supplies the player-setup and server-callback prefabs.
 */
using UnityEngine;

public interface I_WK_NetworkHandler
{
    void StartLocalServer();

    void ConnectToLocalServer(WK_NetworkInfo.Game game);

    GameObject GetPlayerSetupPrefab();

    GameObject GetServerCallbackPrefab();
}
