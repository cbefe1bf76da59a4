// Stand-in for the Unity engine: UNet's NetworkManager, starting and stopping host, server and client in this process and raising their callbacks.
namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;

        public NetworkClient client { get; private set; }

        // The manager that woke last.
        public static NetworkManager singleton;

        void Awake()
        {
            // A later manager always replaces the singleton here; with dontDestroyOnLoad set, UNet
            // keeps the first manager and destroys the newcomer.
            singleton = this;
        }

        public bool StartServer()
        {
            if (!NetworkServer.Listen(this, networkAddress, networkPort))
            {
                return false;
            }
            OnStartServer();
            return true;
        }

        // The server and OnServerConnect for the host's own connection come at once, OnClientConnect on the next frame.
        public NetworkClient StartHost()
        {
            if (!StartServer())
            {
                return null;
            }
            client = new NetworkClient();
            client.manager = this;
            OnStartHost();
            OnStartClient(client);
            client.ConnectLocal();
            return client;
        }

        public NetworkClient StartClient()
        {
            client = new NetworkClient();
            client.manager = this;
            OnStartClient(client);
            client.Connect(networkAddress, networkPort);
            return client;
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active)
            {
                return;
            }
            NetworkServer.Shutdown();
        }

        public void StopClient()
        {
            if (client != null)
            {
                client.Shutdown();
                client = null;
            }
        }

        public virtual void OnStartHost()
        {
        }

        public virtual void OnStopHost()
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient(NetworkClient client)
        {
        }

        public virtual void OnServerConnect(NetworkConnection conn)
        {
        }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayersForConnection(conn);
        }

        public virtual void OnServerReady(NetworkConnection conn)
        {
            NetworkServer.SetClientReady(conn);
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            if (playerPrefab.GetComponent<NetworkIdentity>() == null)
            {
                Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab.");
                return;
            }
            // The player keeps the prefab's own position here; UNet's version places it at a
            // registered NetworkStartPosition when there is one.
            NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab), playerControllerId);
        }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            // This always readies the connection and adds player 0; UNet's version adds the player
            // only when autoCreatePlayer is set.
            ClientScene.Ready(conn);
            ClientScene.AddPlayer(conn, 0);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        public virtual void OnClientError(NetworkConnection conn, int errorCode)
        {
        }
    }
}
