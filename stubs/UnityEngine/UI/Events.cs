// Stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates and UnityEvent with runtime listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Runtime listeners live in a non-serialized field, so a clone starts without them.
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> m_Listeners;

        protected void Add(Delegate d)
        {
            if (d == null)
            {
                return;
            }
            if (m_Listeners == null)
            {
                m_Listeners = new List<Delegate>();
            }
            m_Listeners.Add(d);
        }

        // A copy, so listeners may add or remove listeners while the event runs.
        protected Delegate[] Listeners()
        {
            return m_Listeners == null ? Array.Empty<Delegate>() : m_Listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void Invoke()
        {
            foreach (Delegate d in Listeners())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Listeners())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
