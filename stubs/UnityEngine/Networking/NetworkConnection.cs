// Stand-in for the Unity engine: UNet's NetworkConnection, one end of an in-process link whose other end is the peer connection.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkConnection : IDisposable
    {
        // The transport host the connection runs on; -1 for the host's own connection, which has none.
        public int hostId = -1;
        public int connectionId = -1;
        public bool isReady;
        public string address;

        internal NetworkConnection peer;
        internal NetworkClient client;
        bool m_Connected;
        readonly List<PlayerController> m_PlayerControllers = new List<PlayerController>();

        public bool isConnected
        {
            get { return m_Connected; }
        }

        public List<PlayerController> playerControllers
        {
            get { return m_PlayerControllers; }
        }

        internal static void Link(NetworkConnection clientSide, NetworkConnection serverSide)
        {
            clientSide.peer = serverSide;
            serverSide.peer = clientSide;
            clientSide.connectionId = serverSide.connectionId;
            clientSide.hostId = serverSide.hostId;
            clientSide.m_Connected = serverSide.m_Connected = true;
        }

        // Hanging up raises nothing on this side; the other side learns of it on the next frame.
        public void Disconnect()
        {
            isReady = false;
            if (!m_Connected)
            {
                return;
            }
            m_Connected = false;
            if (client == null)
            {
                NetworkServer.RemoveConnection(this);
            }
            NetworkConnection other = peer;
            if (other != null && other.m_Connected)
            {
                other.m_Connected = false;
                other.isReady = false;
                NetworkLoop.Later(1, other.Lost);
            }
        }

        void Lost()
        {
            if (client != null)
            {
                client.Lost(this);
            }
            else
            {
                NetworkServer.Lost(this);
            }
        }

        public void Dispose()
        {
        }
    }
}
