// Stand-in for the Unity engine: the hidden player-loop hook that delivers UNet's deferred network events a few frames later.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    internal sealed class NetworkLoop : MonoBehaviour
    {
        static NetworkLoop s_Loop;
        static readonly List<KeyValuePair<int, Action>> s_Pending = new List<KeyValuePair<int, Action>>();

        static NetworkLoop()
        {
            StandIn.Engine.OnReset += () =>
            {
                s_Pending.Clear();
                s_Loop = null;
            };
        }

        internal static void Later(int frames, Action action)
        {
            if (s_Loop == null)
            {
                GameObject go = new GameObject("UNet Loop");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                s_Loop = go.AddComponent<NetworkLoop>();
            }
            s_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, action));
        }

        void Update()
        {
            List<Action> due = new List<Action>();
            s_Pending.RemoveAll(p =>
            {
                if (p.Key > Time.frameCount)
                {
                    return false;
                }
                due.Add(p.Value);
                return true;
            });
            foreach (Action action in due)
            {
                action();
            }
        }
    }
}
