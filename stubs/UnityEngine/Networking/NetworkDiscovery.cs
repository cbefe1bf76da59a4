// Stand-in for the Unity engine: UNet's NetworkDiscovery, LAN broadcasts between the discovery objects of this process (this machine's address): a server sends its data every broadcastInterval to each client listening on its port.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        static readonly List<NetworkDiscovery> s_Running = new List<NetworkDiscovery>();

        static NetworkDiscovery()
        {
            StandIn.Engine.OnReset += s_Running.Clear;
        }

        public int broadcastPort = 47777;
        public int broadcastInterval = 1000;
        public string broadcastData = "HELLO";
        public bool showGUI = true;

        // The data Initialize took; null until then and again after StopBroadcast.
        string m_Data;
        float m_NextBroadcast;

        public bool running { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }

        public bool Initialize()
        {
            m_Data = broadcastData;
            return true;
        }

        public bool StartAsServer()
        {
            return Begin(true);
        }

        public bool StartAsClient()
        {
            return Begin(false);
        }

        bool Begin(bool server)
        {
            if (running)
            {
                Debug.LogWarning("NetworkDiscovery already started");
                return false;
            }
            if (m_Data == null)
            {
                Debug.LogError("NetworkDiscovery is not initialized");
                return false;
            }
            running = true;
            isServer = server;
            isClient = !server;
            m_NextBroadcast = Time.time;
            s_Running.Add(this);
            return true;
        }

        public void StopBroadcast()
        {
            if (!running)
            {
                Debug.LogWarning("NetworkDiscovery StopBroadcast not started");
                return;
            }
            running = isServer = isClient = false;
            m_Data = null;
            s_Running.Remove(this);
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data)
        {
        }

        void Update()
        {
            if (!isServer || Time.time < m_NextBroadcast)
            {
                return;
            }
            m_NextBroadcast = Time.time + broadcastInterval / 1000f;
            // Delivery is a direct call to matching listeners in this process, unlike UNet, which
            // sends UDP broadcasts that other machines on the LAN also receive.
            foreach (NetworkDiscovery listener in s_Running.ToArray())
            {
                if (listener.isClient && listener.broadcastPort == broadcastPort)
                {
                    listener.OnReceivedBroadcast(Network.player.ipAddress, m_Data);
                }
            }
        }

        void OnDestroy()
        {
            s_Running.Remove(this);
        }
    }
}
