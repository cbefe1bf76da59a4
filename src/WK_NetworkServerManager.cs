/*
 * Runs the server side of a networked session on UNet. Init subscribes its handlers to
 * WK_NetworkManager's static events, and OnShutdown unsubscribes them, stops the host and destroys
 * the component. Players reported through onServerAddPlayer are recorded in playerByConnection,
 * and disconnects remove and destroy them. StartGameround runs a coroutine that waits for
 * readiness, spawns a callbacks object, then steps through player setup, scene loading and
 * gameround setup, each gated by polling a flag on every player. EndGameround runs a matching
 * cleanup wait before invoking the caller's action.
 */
using UnityEngine;

using UnityEngine.Networking;

using System.Collections;

using System.Collections.Generic;

using System;



public class WK_NetworkServerManager : MonoBehaviour {



  protected static WK_NetworkServerManager instance;

  private I_WK_NetworkHandler handler;

  /// <summary>
  /// Static, so it is shared across instances and outlives this component. It stays null until
  /// StartServerCallbacks spawns it. EndGameround and GoBackToLobby call it directly, so a
  /// gameround must have reached that point first.
  /// </summary>
  private static WK_NetworkServerCallbacks callbacks;

  /// <summary>
  /// Set by BreakWaitingForPlayer and reset when the loading coroutine starts; only the first
  /// waiting loop reads it.
  /// </summary>
  private bool breakWaitingForPlayer;



  /// <summary>
  /// Replaced with a fresh dictionary whenever a host starts, and cleared on stop.
  /// </summary>
  protected Dictionary<NetworkConnection, WK_NetworkPlayer> playerByConnection = new Dictionary<NetworkConnection, WK_NetworkPlayer>();



  /// <summary>
  /// Default scene for LoadSceneInNetwork until SetSceneToLoad overrides it.
  /// </summary>
  string targetLevel = "Claire_03_Main";



  /// <summary>
  /// ANDs every player's IsReady flag, so an empty player list counts as all ready.
  /// </summary>
  public bool AllPlayersReady {

	  get {

		  bool areAllReady = true;

		  foreach (WK_NetworkPlayer player in WK_NetworkInfo.AllPlayers) {

			  areAllReady &= player.IsReady;

		  }

		  return areAllReady;

	  }

  }



  protected WK_NetworkPlayer[] allPlayers {

	  get {

		  return WK_NetworkInfo.AllPlayers;

	  }

  }



  public void Init(I_WK_NetworkHandler handler) {

	  instance = this;

	  this.handler = handler;

	  WK_NetworkManager.onNetworkShutdown += OnShutdown;

	  WK_NetworkManager.onServerConnected += OnPlayerConnect;

	  WK_NetworkManager.onServerDisconnect += OnPlayerDisconnect;

	  WK_NetworkManager.onStartServer += OnServerStarted;

	  WK_NetworkManager.onServerAddPlayer += OnServerAddPlayer;

  }



  /// <summary>
  /// StopLANServer stops the host, clears the player map and returns to the main menu if a
  /// gameround is running; Destroy(this) removes only this component, not its GameObject.
  /// </summary>
  private void OnShutdown() {

	  WK_NetworkManager.onNetworkShutdown -= OnShutdown;

	  WK_NetworkManager.onServerConnected -= OnPlayerConnect;

	  WK_NetworkManager.onServerDisconnect -= OnPlayerDisconnect;

	  StopLANServer();

	  WK_NetworkManager.onStartServer -= OnServerStarted;

	  WK_NetworkManager.onServerAddPlayer -= OnServerAddPlayer;

	  StopLANServer();

	  WK_Debug.LogImportant("Shutdown: NetworkServerModel");

	  Destroy(this);

  }



  /// <summary>
  /// The port is set before StartHost so the host listens on the LAN port. The loop only logs
  /// existing non-null connections. The client stored in WK_NetworkInfo.Client is what
  /// SpawnPlayerManually compares against to spot the host's own connection.
  /// </summary>
  public virtual void StartLANServer() {

	  WK_Debug.Log("Starting LAN-Server as Host");

	  if (WK_NetworkManager.Instance != null) {

		  WK_NetworkManager.Instance.networkPort = WK_NetworkInfo.lanServerPort;

		  foreach (NetworkConnection connections in NetworkServer.connections) {

			  if (connections == null) {
				  continue;
			  }

			  Debug.Log("Current connection entry: " + connections.connectionId + " " + connections.isReady + " " + connections.address);

		  }

		  WK_NetworkInfo.Client = WK_NetworkManager.Instance.StartHost();

		  playerByConnection = new Dictionary<NetworkConnection, WK_NetworkPlayer>();

	  }

  }



  public void StopLANServer() {

	  if (WK_NetworkManager.Instance != null) {

		  WK_NetworkManager.Instance.StopHost();

	  }

	  playerByConnection.Clear();

	  if (WK_NetworkInfo.isInGameround) {

		  MainMenuManager.Load(goBackToTrackSelect: false);

	  }

  }



  public void Debug_StartLocalHost() {

	  WK_NetworkManager.Debug_SetToLocalConnectSetup();

	  WK_NetworkInfo.Client = WK_NetworkManager.Instance.StartHost();

	  playerByConnection = new Dictionary<NetworkConnection, WK_NetworkPlayer>();

  }



  void OnServerStarted() {



  }



  void OnPlayerConnect(NetworkConnection conn) {

  }



  /// <summary>
  /// The connection is registered only if the controller with this id carries a WK_NetworkPlayer.
  /// Dictionary.Add throws if the same connection is added twice.
  /// </summary>
  void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) {

	  conn.isReady = true;

	  WK_NetworkPlayer networkPlayer = GetNetworkPlayerFromConnection(conn, playerControllerId);

	  if (networkPlayer != null) {

		  WK_NetworkInfo.AddConnection(conn);

		  playerByConnection.Add(conn, networkPlayer);

		  networkPlayer.connection = conn;

		  networkPlayer.CallRpc_Init(playerControlled: true);

		  WK_Debug.LogImportant("Player was added to Serverlist");

	  }

	  else {

		  WK_Debug.LogImportant("No WK_NetworkPlayer-Script was attached to Player");

	  }

  }



  /// <summary>
  /// Returns the first controller with a matching id, or null if none matches or the component is
  /// missing.
  /// </summary>
  WK_NetworkPlayer GetNetworkPlayerFromConnection(NetworkConnection conn, short playerControllerId) {

	  WK_NetworkPlayer networkPlayer = null;

	  foreach (PlayerController networkPlayerSetup in conn.playerControllers) {

		  if (networkPlayerSetup.playerControllerId == playerControllerId) {

			  networkPlayer = networkPlayerSetup.gameObject.GetComponent<WK_NetworkPlayer>();

			  break;

		  }

	  }

	  return networkPlayer;

  }



  /// <summary>
  /// The host's local connection is marked ready directly, while remote connections go through
  /// SetClientReady.
  /// </summary>
  void SpawnPlayerManually(NetworkConnection conn) {

	  WK_Debug.LogImportant("Spawning player for " + conn.address);

	  GameObject player = Instantiate(handler.GetPlayerSetupPrefab());

	  if (conn != WK_NetworkInfo.Client.connection) {

		  NetworkServer.SetClientReady(conn);

	  }

	  else {

		  conn.isReady = true;

	  }

	  NetworkServer.AddPlayerForConnection(conn, player, 0);

	  if (player == null) {

		  WK_Debug.LogImportant("Player could not be spawned for " + conn.address);

	  }

  }



  /// <summary>
  /// Linear search over the map; returns the first matching connection, or null if the player is
  /// not registered.
  /// </summary>
  NetworkConnection GetConnectionByPlayer(WK_NetworkPlayer player) {

	  foreach (KeyValuePair<NetworkConnection, WK_NetworkPlayer> entry in playerByConnection) {

		  if (entry.Value == player) {

			  return entry.Key;

		  }

	  }

	  return null;

  }



  /// <summary>
  /// An unregistered connection is only logged, and nothing is destroyed.
  /// </summary>
  void OnPlayerDisconnect(NetworkConnection conn) {

	  WK_NetworkPlayer networkPlayer = null;

	  if (playerByConnection.ContainsKey(conn)) {

		  networkPlayer = playerByConnection[conn];

	  }



	  if (networkPlayer == null) {

		  WK_Debug.LogError("Somehow for disconnecting connection " + conn.address + " no player was registered!");

		  return;

	  }

	  else {

		  playerByConnection.Remove(conn);

		  NetworkServer.Destroy(networkPlayer.gameObject);

		  WK_Debug.LogImportant(conn.address + " disconnected, playerSetup was destroyed");

	  }

  }



  public virtual void StartGameround(bool loadLevel, bool ignoreReady = false, bool fillEmptySlotsWithAI = false) {

	  WK_Debug.LogImportant("Starting Game");



	  if (fillEmptySlotsWithAI) {

		  FillEmptySlotsWithAI();

	  }

	  StartCoroutine(StartLoadingGameroundCo(ignoreReady, loadLevel));

  }



  /// <summary>
  /// freeSlotCount is read once; with 3 free slots this makes 3 AddNewPlayer(false) calls.
  /// </summary>
  protected void FillEmptySlotsWithAI() {

	  int emptySlots = WK_NetworkInfo.freeSlotCount;

	  WK_Debug.LogImportant("Server: Adding " + emptySlots + " AIs.");

	  for (int ii = 0; ii < emptySlots; ii++) {

		  AddNewPlayer(playerControlled: false);

	  }

  }



  /// <summary>
  /// Spawn runs before CallRpc_Init because UNet RPCs target objects that are already spawned on
  /// clients.
  /// </summary>
  public virtual WK_NetworkPlayer AddNewPlayer(bool playerControlled) {

	  GameObject player = Instantiate(WK_NetworkManager.Instance.playerPrefab);

	  NetworkServer.Spawn(player);

	  WK_NetworkPlayer networkPlayer = player.GetComponent<WK_NetworkPlayer>();

	  networkPlayer.CallRpc_Init(playerControlled);

	  return networkPlayer;

  }



  public void SetSceneToLoad(string scene) {

	  WK_Debug.LogImportant("Server: Set Scene to load: " + scene);

	  targetLevel = scene;

	  if (callbacks != null) {

		  callbacks.CallRpc_OnTargetSceneChange(scene);

	  }

  }



  void StartServerCallbacks() {

	  GameObject player = Instantiate(handler.GetServerCallbackPrefab());

	  callbacks = player.GetComponent<WK_NetworkServerCallbacks>();

	  NetworkServer.Spawn(player);

  }



  public void BreakWaitingForPlayer() {

	  breakWaitingForPlayer = true;

  }



  IEnumerator StartLoadingGameroundCo(bool ignoreReady, bool loadScene = true) {

	  breakWaitingForPlayer = false;

	  // Example: with ignoreReady false and one player not ready, this keeps waiting. In a network
	  // game with connectedPlayerCount 1 it also waits, even if ignoreReady is true. Calling
	  // BreakWaitingForPlayer ends the coroutine without starting anything.
	  while ((!ignoreReady && !AllPlayersReady) || (WK_NetworkInfo.isNetworkGame && WK_NetworkInfo.connectedPlayerCount <= 1)) {

		  if (breakWaitingForPlayer) {

			  yield break;

		  }

		  yield return null;

	  }



	  // Callbacks exist only from here on, so a SetSceneToLoad call made earlier only stores
	  // targetLevel without sending the RPC.
	  StartServerCallbacks();



	  yield return null;

	  yield return null;

	  

	  WK_Debug.LogImportant("Server: Setting up players");

	  // Empty here and virtual, so subclasses can prepare players at this step.
	  SetupPlayersBeforeGamestart();



	  yield return null;



	  bool _playerSetupFinished = false;
	  // Each pass yields before checking, so at least one frame passes even if every flag is
	  // already set. With no players the loop ends after that one frame.
	  while (!_playerSetupFinished) {

		  yield return null;

		  _playerSetupFinished = true;

		  foreach (WK_NetworkPlayer _p in allPlayers) {

			  _playerSetupFinished &= _p.FinishedSetupPlayer;

		  }

	  }

	  // When loadScene is false, both the load and its wait are skipped.
	  if (loadScene) {

		  WK_Debug.LogImportant("Server: Loading Level");

		  callbacks.LoadSceneInNetwork(targetLevel, loadingFromBackend: false);



		  bool _playerLoadingFinished = false;
		  while (!_playerLoadingFinished) {

			  yield return null;

			  _playerLoadingFinished = true;

			  foreach (WK_NetworkPlayer _p in allPlayers) {

				  _playerLoadingFinished &= _p.FinishedSceneloadGameround;

			  }



		  }

	  }

	  else {

		  WK_Debug.LogImportant("Server: No Level will be loaded");

	  }

	  WK_Debug.LogImportant("Server: Setting up gameround");

	  callbacks.OnStartSetupGameround();





	  bool _playerSettingUpSceneFinished = false;
	  while (!_playerSettingUpSceneFinished) {

		  yield return null;

		  _playerSettingUpSceneFinished = true;

		  foreach (WK_NetworkPlayer _p in allPlayers) {

			  _playerSettingUpSceneFinished &= _p.FinishedSetupGameround;

		  }



	  }

	  WK_Debug.LogImportant("Server: Everything finished, GO!");

	  callbacks.OnClientEveryoneFinishedSetupGameround();

	  yield return null;

  }



  protected virtual void SetupPlayersBeforeGamestart() {



  }





  public void EndGameround(Action gameroundEnded) {

	  // The state changes before the coroutine starts, so it reads loadingMainMenu during the
	  // whole cleanup.
	  WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.loadingMainMenu;

	  StartCoroutine(EndGameroundCo(gameroundEnded));

  }



  IEnumerator EndGameroundCo(Action gameroundEnded) {

	  callbacks.OnGameroundCleanup();

	  yield return StartCoroutine(WaitUntilCleanupCo());

	  WK_Debug.LogImportant("Server: Everyone cleaned up!");

	  gameroundEnded();

  }



  /// <summary>
  /// Checks before yielding, unlike the setup loops, so it finishes in the same frame if every
  /// player has already cleaned up.
  /// </summary>
  IEnumerator WaitUntilCleanupCo() {

	  bool _playerCleanupFinished = false;
	  while (!_playerCleanupFinished) {

		  _playerCleanupFinished = true;

		  foreach (WK_NetworkPlayer _p in WK_NetworkInfo.AllPlayers) {

			  _playerCleanupFinished &= _p.FinishedCleanupGameround;



		  }

		  if (!_playerCleanupFinished) {

			  yield return null;

		  }

	  }

  }



  public void GoBackToLobby() {

	  // Needs callbacks to have been spawned by an earlier StartGameround.
	  callbacks.GoBackToLobby();

  }





}
