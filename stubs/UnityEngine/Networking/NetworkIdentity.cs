// Stand-in for the Unity engine: UNet's NetworkIdentity, the network id and roles of a GameObject in the one in-process world.
namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        // Runtime state: private and unserialized, so a clone starts unspawned.
        NetworkInstanceId m_NetId;
        bool m_IsServer;
        bool m_IsClient;
        bool m_IsLocalPlayer;
        short m_PlayerId = -1;
        NetworkConnection m_ConnectionToClient;
        NetworkConnection m_ClientAuthorityOwner;

        public NetworkInstanceId netId
        {
            get { return m_NetId; }
        }

        public bool isServer
        {
            get { return m_IsServer && NetworkServer.active; }
        }

        public bool isClient
        {
            get { return m_IsClient; }
        }

        public bool isLocalPlayer
        {
            get { return m_IsLocalPlayer; }
        }

        // The world is the host's view: the host holds authority over its own players and over
        // objects no remote connection owns.
        public bool hasAuthority
        {
            get { return m_IsLocalPlayer || (m_ClientAuthorityOwner == null ? isServer : m_ClientAuthorityOwner == NetworkServer.localConnection); }
        }

        public short playerControllerId
        {
            get { return m_PlayerId; }
        }

        public NetworkConnection connectionToClient
        {
            get { return m_ConnectionToClient; }
        }

        public bool AssignClientAuthority(NetworkConnection conn)
        {
            if (!isServer)
            {
                Debug.LogError("AssignClientAuthority can only be called on the server for spawned objects.");
                return false;
            }
            if (conn == null)
            {
                Debug.LogError("AssignClientAuthority for " + gameObject + " owner cannot be null. Use RemoveClientAuthority() instead.");
                return false;
            }
            if (m_ClientAuthorityOwner != null && m_ClientAuthorityOwner != conn)
            {
                Debug.LogError("AssignClientAuthority for " + gameObject + " already has an owner. Use RemoveClientAuthority() first.");
                return false;
            }
            // Only the owner field changes here, and no client hears of it; UNet also tells the
            // new owner's client that it now has authority.
            m_ClientAuthorityOwner = conn;
            return true;
        }

        public bool RemoveClientAuthority(NetworkConnection conn)
        {
            if (!isServer)
            {
                Debug.LogError("RemoveClientAuthority can only be called on the server for spawned objects.");
                return false;
            }
            if (m_ClientAuthorityOwner == null || m_ClientAuthorityOwner != conn)
            {
                Debug.LogError("RemoveClientAuthority for " + gameObject + " has different owner.");
                return false;
            }
            m_ClientAuthorityOwner = null;
            return true;
        }

        internal void SetPlayer(NetworkConnection conn, short playerControllerId, bool local)
        {
            m_ConnectionToClient = conn;
            m_PlayerId = playerControllerId;
            m_IsLocalPlayer = local;
        }

        internal void StartServer(NetworkInstanceId id)
        {
            m_NetId = id;
            m_IsServer = true;
            foreach (NetworkBehaviour b in GetComponents<NetworkBehaviour>())
            {
                b.OnStartServer();
            }
        }

        internal void StartClient()
        {
            if (m_IsClient)
            {
                return;
            }
            m_IsClient = true;
            foreach (NetworkBehaviour b in GetComponents<NetworkBehaviour>())
            {
                b.OnStartClient();
            }
        }

        internal void Unspawn()
        {
            NetworkServer.objects.Remove(m_NetId);
            m_IsServer = false;
            m_IsClient = false;
        }

        void OnDestroy()
        {
            if (NetworkServer.objects.TryGetValue(m_NetId, out NetworkIdentity known) && (object)known == this)
            {
                NetworkServer.objects.Remove(m_NetId);
            }
        }
    }
}
