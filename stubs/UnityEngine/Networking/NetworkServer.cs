// Stand-in for the Unity engine: UNet's NetworkServer, the one server of this process (spawned objects, connections, players).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        static NetworkManager s_Manager;
        static string s_Address;
        static int s_Port = -1;
        static uint s_NextNetId = 1;
        static int s_NextConnectionId = 1;

        static NetworkServer()
        {
            StandIn.Engine.OnReset += () =>
            {
                s_Connections.Clear();
                s_Objects.Clear();
                s_Manager = null;
                s_Port = -1;
                s_NextNetId = 1;
                s_NextConnectionId = 1;
                active = false;
                localConnection = null;
            };
        }

        public static bool active { get; private set; }

        // The server-side end of the host's own client.
        public static NetworkConnection localConnection { get; private set; }

        // The live connections, as a snapshot: disconnecting while iterating is safe.
        public static ReadOnlyCollection<NetworkConnection> connections
        {
            get { return s_Connections.ToArray().AsReadOnly(); }
        }

        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects
        {
            get { return s_Objects; }
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity identity;
            return s_Objects.TryGetValue(netId, out identity) && identity != null ? identity.gameObject : null;
        }

        internal static NetworkManager manager
        {
            get { return s_Manager != null ? s_Manager : null; }
        }

        internal static bool Listen(NetworkManager owner, string address, int port)
        {
            if (active)
            {
                Debug.LogError("NetworkServer is already active; one server per process.");
                return false;
            }
            active = true;
            s_Manager = owner;
            s_Address = address;
            s_Port = port;
            return true;
        }

        internal static bool Accepts(string address, int port)
        {
            return active && port == s_Port
                && (address == s_Address || address == "localhost" || address == "127.0.0.1" || address == Network.player.ipAddress);
        }

        // Links a client's connection to a new server-side one; the host's own client gets id 0.
        internal static NetworkConnection AddConnection(NetworkConnection clientSide, bool local)
        {
            NetworkConnection conn = new NetworkConnection();
            conn.connectionId = local ? 0 : s_NextConnectionId++;
            conn.hostId = local ? -1 : 0;
            conn.address = local ? "localClient" : "127.0.0.1";
            NetworkConnection.Link(clientSide, conn);
            s_Connections.Add(conn);
            if (local)
            {
                localConnection = conn;
            }
            NetworkManager m = manager;
            if (m != null)
            {
                m.OnServerConnect(conn);
            }
            return conn;
        }

        internal static void RemoveConnection(NetworkConnection conn)
        {
            s_Connections.Remove(conn);
        }

        // The client end hung up.
        internal static void Lost(NetworkConnection conn)
        {
            if (!s_Connections.Remove(conn))
            {
                return;
            }
            NetworkManager m = manager;
            if (m != null)
            {
                m.OnServerDisconnect(conn);
            }
            else
            {
                DestroyPlayersForConnection(conn);
            }
        }

        internal static bool AnyClientReady()
        {
            return s_Connections.Exists(c => c.isReady);
        }

        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            if (identity.isServer)
            {
                return;
            }
            NetworkInstanceId netId = new NetworkInstanceId(s_NextNetId++);
            s_Objects[netId] = identity;
            identity.StartServer(netId);
            // One ready connection is enough to make the object a client object at once, with no
            // message sent; UNet instead sends the object to each ready connection that observes
            // it.
            if (AnyClientReady())
            {
                identity.StartClient();
            }
        }

        public static void Destroy(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null)
            {
                if (identity.isServer)
                {
                    identity.Unspawn();
                }
                NetworkConnection owner = identity.connectionToClient;
                if (owner != null)
                {
                    owner.playerControllers.RemoveAll(p => p.gameObject == obj);
                    if (owner.peer != null)
                    {
                        owner.peer.playerControllers.RemoveAll(p => p.gameObject == obj);
                    }
                }
            }
            Object.Destroy(obj);
        }

        public static void SetClientReady(NetworkConnection conn)
        {
            conn.isReady = true;
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(s_Objects.Values))
            {
                if (identity != null)
                {
                    identity.StartClient();
                }
            }
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
                return false;
            }
            // There is no check for a player already added under this playerControllerId, unlike
            // UNet, which logs an error and returns false for such a duplicate.
            PlayerController pc = new PlayerController(player, playerControllerId);
            conn.playerControllers.Add(pc);
            if (conn.peer != null)
            {
                conn.peer.playerControllers.Add(pc);
            }
            // Only the host's own players are local: the world is the host's view.
            identity.SetPlayer(conn, playerControllerId, conn == localConnection);
            Spawn(player);
            return true;
        }

        public static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            foreach (PlayerController pc in conn.playerControllers.ToArray())
            {
                Destroy(pc.gameObject);
            }
            conn.playerControllers.Clear();
        }

        // Hangs up on every client and destroys everything spawned.
        public static void Shutdown()
        {
            foreach (NetworkConnection conn in s_Connections.ToArray())
            {
                conn.Disconnect();
            }
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(s_Objects.Values))
            {
                if (identity != null)
                {
                    identity.Unspawn();
                    Object.Destroy(identity.gameObject);
                }
            }
            s_Objects.Clear();
            s_Connections.Clear();
            active = false;
            localConnection = null;
            s_Manager = null;
            s_Port = -1;
        }
    }
}
