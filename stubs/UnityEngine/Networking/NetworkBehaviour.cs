// Stand-in for the Unity engine: UNet's NetworkBehaviour (roles, start callbacks, commands and RPCs dispatched in process) and NetworkTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        // Filled by static constructors, which run once per process: kept across Engine.Reset.
        static readonly Dictionary<int, KeyValuePair<Type, CmdDelegate>> s_Invokers = new Dictionary<int, KeyValuePair<Type, CmdDelegate>>();

        /// <summary>
        /// Bits only gather here: nothing serializes or clears them, whereas Unity's server sends
        /// the marked SyncVars to clients and then clears the bits.
        /// </summary>
        uint m_SyncVarDirtyBits;

        public NetworkIdentity netIdentity
        {
            get { return GetComponent<NetworkIdentity>(); }
        }

        public bool isServer { get { return netIdentity.isServer; } }
        public bool isClient { get { return netIdentity.isClient; } }
        public bool isLocalPlayer { get { return netIdentity.isLocalPlayer; } }
        public bool hasAuthority { get { return netIdentity.hasAuthority; } }
        public NetworkInstanceId netId { get { return netIdentity.netId; } }
        public short playerControllerId { get { return netIdentity.playerControllerId; } }

        public void SetDirtyBit(uint dirtyBit)
        {
            m_SyncVarDirtyBits |= dirtyBit;
        }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (!EqualityComparer<T>.Default.Equals(value, fieldValue))
            {
                SetDirtyBit(dirtyBit);
                fieldValue = value;
            }
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            s_Invokers[cmdHash] = new KeyValuePair<Type, CmdDelegate>(invokeClass, func);
        }

        protected static void RegisterRpcDelegate(Type invokeClass, int rpcHash, CmdDelegate func)
        {
            s_Invokers[rpcHash] = new KeyValuePair<Type, CmdDelegate>(invokeClass, func);
        }

        // A command reaches the server at once: the server runs in this process.
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            // channelId is ignored here, where UNet sends the command to the server on that
            // channel.
            Dispatch(writer, cmdName);
        }

        // An RPC runs once on the one in-process copy of the object, if some client is ready to see it.
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc " + rpcName + " called on un-spawned object " + name);
                return;
            }
            if (NetworkServer.AnyClientReady())
            {
                Dispatch(writer, rpcName);
            }
        }

        // The message reads: length (short), message type (short), packed hash, netId, arguments.
        static void Dispatch(NetworkWriter writer, string callName)
        {
            NetworkReader reader = new NetworkReader(writer);
            reader.ReadInt16();
            reader.ReadInt16();
            int hash = (int)reader.ReadPackedUInt32();
            NetworkInstanceId id = reader.ReadNetworkId();
            NetworkIdentity target;
            if (!NetworkServer.objects.TryGetValue(id, out target) || target == null)
            {
                Debug.LogWarning("Did not find target for " + callName + " with netId " + id);
                return;
            }
            KeyValuePair<Type, CmdDelegate> invoker;
            if (!s_Invokers.TryGetValue(hash, out invoker))
            {
                Debug.LogError("Found no registered handler for " + callName + " (hash " + hash + ")");
                return;
            }
            foreach (NetworkBehaviour b in target.GetComponents<NetworkBehaviour>())
            {
                if (invoker.Key.IsInstanceOfType(b))
                {
                    invoker.Value(b, reader);
                    return;
                }
            }
            Debug.LogWarning("Found no behaviour of type " + invoker.Key + " for " + callName + " on " + target.name);
        }
    }

    public class NetworkTransform : NetworkBehaviour
    {
    }
}
