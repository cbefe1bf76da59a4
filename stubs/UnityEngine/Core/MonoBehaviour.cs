// Stand-in for the Unity engine: MonoBehaviour (coroutines and Invoke by method name).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's MonoBehaviour, this stub has no InvokeRepeating, CancelInvoke, IsInvoking or
    /// single-argument StartCoroutine(string), even though Invokes can hold repeating entries and
    /// cancel them.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = value != null ? Messages.Find(GetType(), methodName, 1) : Messages.Find(GetType(), methodName, 0);
            m = m ?? Messages.Find(GetType(), methodName, value != null ? 0 : 1);
            if (m == null)
            {
                System.Console.Error.WriteLine("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, co => co == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, co => co.m_Method == methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.Stop(this, co => true);
        }

        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time, -1f);
        }
    }

    internal static class Invokes
    {
        internal sealed class Entry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float rate;
        }

        internal static readonly List<Entry> list = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
        {
            list.Add(new Entry { owner = owner, method = method, due = Time.time + time, rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            list.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static void Tick()
        {
            foreach (Entry e in list.ToArray())
            {
                if (!list.Contains(e) || Time.time < e.due)
                {
                    continue;
                }
                if (e.rate > 0f)
                {
                    e.due += e.rate;
                }
                else
                {
                    list.Remove(e);
                }
                if (e.owner.m_Destroyed)
                {
                    list.Remove(e);
                    continue;
                }
                MethodInfo m = Messages.Find(e.owner.GetType(), e.method, 0);
                if (m == null)
                {
                    System.Console.Error.WriteLine("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                }
                else
                {
                    Messages.Invoke(e.owner, m, null);
                }
            }
        }
    }
}
