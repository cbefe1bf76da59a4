// Stand-in for the Unity engine: UNet's NetworkClient and ClientScene; a client links to the server of this process or times out.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        // Frames a connect to an address no server here listens on waits before it fails.
        const int TimeoutFrames = 60;

        static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();

        static NetworkClient()
        {
            StandIn.Engine.OnReset += s_Clients.Clear;
        }

        internal NetworkManager manager;
        NetworkConnection m_Connection;
        int m_Attempt;

        public NetworkClient()
        {
            s_Clients.Add(this);
        }

        public static List<NetworkClient> allClients
        {
            get { return s_Clients; }
        }

        public static bool active
        {
            get { return s_Clients.Count > 0; }
        }

        public NetworkConnection connection
        {
            get { return m_Connection; }
        }

        public bool isConnected
        {
            get { return m_Connection != null && m_Connection.isConnected; }
        }

        // Milliseconds there and back to the server.
        public int GetRTT()
        {
            byte error;
            return m_Connection != null ? NetworkTransport.GetCurrentRTT(m_Connection.hostId, m_Connection.connectionId, out error) : 0;
        }

        NetworkManager Manager
        {
            get { return manager != null && s_Clients.Contains(this) ? manager : null; }
        }

        // The server accepts on the next frame; with no server at that address and port, OnClientError(Timeout) follows later.
        public void Connect(string serverIp, int serverPort)
        {
            Disconnect();
            m_Connection = new NetworkConnection();
            m_Connection.client = this;
            m_Connection.address = serverIp;
            int attempt = m_Attempt;
            NetworkLoop.Later(1, () =>
            {
                if (attempt != m_Attempt)
                {
                    return;
                }
                if (NetworkServer.Accepts(serverIp, serverPort))
                {
                    NetworkServer.AddConnection(m_Connection, false);
                    RaiseConnect(attempt);
                }
                else
                {
                    NetworkLoop.Later(TimeoutFrames, () =>
                    {
                        if (attempt == m_Attempt && Manager != null)
                        {
                            Manager.OnClientError(m_Connection, (int)NetworkError.Timeout);
                        }
                    });
                }
            });
        }

        // The host's own client: the server side connects at once, this side on the next frame.
        internal void ConnectLocal()
        {
            Disconnect();
            m_Connection = new NetworkConnection();
            m_Connection.client = this;
            m_Connection.address = "localServer";
            NetworkServer.AddConnection(m_Connection, true);
            int attempt = m_Attempt;
            NetworkLoop.Later(1, () => RaiseConnect(attempt));
        }

        void RaiseConnect(int attempt)
        {
            if (attempt == m_Attempt && isConnected && Manager != null)
            {
                Manager.OnClientConnect(m_Connection);
            }
        }

        // The server end hung up.
        internal void Lost(NetworkConnection conn)
        {
            if (conn == m_Connection && Manager != null)
            {
                Manager.OnClientDisconnect(conn);
            }
        }

        public void Disconnect()
        {
            m_Attempt++;
            if (m_Connection != null)
            {
                m_Connection.Disconnect();
            }
        }

        public void Shutdown()
        {
            Disconnect();
            s_Clients.Remove(this);
        }
    }

    public static class ClientScene
    {
        static NetworkConnection s_ReadyConnection;

        static ClientScene()
        {
            StandIn.Engine.OnReset += () => s_ReadyConnection = null;
        }

        public static bool ready
        {
            get { return s_ReadyConnection != null && s_ReadyConnection.isReady; }
        }

        // Every client's world is the host's.
        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            return NetworkServer.FindLocalObject(netId);
        }

        public static bool Ready(NetworkConnection conn)
        {
            if (conn == null || !conn.isConnected)
            {
                Debug.LogError("Ready() called with invalid connection object: conn=" + conn);
                return false;
            }
            // Here the server side learns of readiness inside this call; in UNet the client sends
            // a ready message that the server handles when it arrives.
            conn.isReady = true;
            s_ReadyConnection = conn;
            NetworkManager m = NetworkServer.manager;
            if (m != null)
            {
                m.OnServerReady(conn.peer);
            }
            else
            {
                NetworkServer.SetClientReady(conn.peer);
            }
            return true;
        }

        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId)
        {
            if (readyConn == null || !readyConn.isReady || !readyConn.isConnected)
            {
                Debug.LogError("Must call AddPlayer() with a ready, connected connection.");
                return false;
            }
            NetworkManager m = NetworkServer.manager;
            if (m != null)
            {
                // Called directly in this process, where UNet sends an add-player message to the
                // server.
                m.OnServerAddPlayer(readyConn.peer, playerControllerId);
            }
            return true;
        }
    }
}
