// Stand-in for the Unity engine: UNet's small types (NetworkInstanceId, NetworkError, NetworkTransport, NetworkCRC, PlayerController, attributes).
using System;

namespace UnityEngine.Networking
{
    [Serializable]
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        public static readonly NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);

        [SerializeField]
        uint m_Value;

        public NetworkInstanceId(uint value)
        {
            m_Value = value;
        }

        public uint Value
        {
            get { return m_Value; }
        }

        public bool Equals(NetworkInstanceId other)
        {
            return m_Value == other.m_Value;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkInstanceId && Equals((NetworkInstanceId)obj);
        }

        public override int GetHashCode()
        {
            return (int)m_Value;
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }

        public static bool operator ==(NetworkInstanceId c1, NetworkInstanceId c2)
        {
            return c1.m_Value == c2.m_Value;
        }

        public static bool operator !=(NetworkInstanceId c1, NetworkInstanceId c2)
        {
            return c1.m_Value != c2.m_Value;
        }
    }

    public enum NetworkError
    {
        Ok = 0,
        Timeout = 6
    }

    // There is no transport: everything runs in this process.
    public static class NetworkTransport
    {
        // A message is handed over in the call that sends it: the round trip takes no time.
        public static int GetCurrentRTT(int hostId, int connectionId, out byte error)
        {
            error = (byte)NetworkError.Ok;
            return 0;
        }

        public static void Init()
        {
        }

        public static void Shutdown()
        {
        }
    }

    public static class NetworkCRC
    {
        // Script checksums only guard a real wire protocol; there is none here.
        public static void RegisterBehaviour(string name, int channel)
        {
        }
    }

    public class PlayerController
    {
        public short playerControllerId = -1;
        public GameObject gameObject;

        public PlayerController(GameObject go, short playerControllerId)
        {
            gameObject = go;
            this.playerControllerId = playerControllerId;
        }

        public bool IsValid
        {
            get { return playerControllerId != -1; }
        }
    }

    // Markers only: the commands and RPCs they tag are called through hand-written CallCmd_/CallRpc_ code or directly.
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }
}
