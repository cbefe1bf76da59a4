// Stand-in for the Unity engine: finding and calling script messages (Awake, Update, OnEnable, ...) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    internal static class Messages
    {
        internal static readonly string[] Loop = { "Start", "FixedUpdate", "Update", "LateUpdate" };
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, MethodInfo[]> loopCache = new Dictionary<Type, MethodInfo[]>();

        /// <summary>The most derived instance method of that name and parameter count, any visibility.</summary>
        internal static MethodInfo Find(Type type, string name, int argc)
        {
            if (cache.TryGetValue((type, name, argc), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = Array.Find(t.GetMethods(flags), m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc);
            }
            cache[(type, name, argc)] = found;
            return found;
        }

        internal static MethodInfo[] LoopMethods(Type type)
        {
            if (!loopCache.TryGetValue(type, out MethodInfo[] methods))
            {
                methods = Array.ConvertAll(Loop, n => Find(type, n, 0));
                loopCache[type] = methods;
            }
            return methods;
        }

        internal static void Call(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name, 0);
            if (m != null)
            {
                Invoke(c, m, null);
            }
        }

        /// <summary>Calls a message; an IEnumerator result runs as a coroutine; exceptions are reported and the loop goes on.</summary>
        internal static void Invoke(Component c, MethodInfo m, object[] args)
        {
            object result;
            try
            {
                result = m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e.InnerException);
                return;
            }
            catch (ArgumentException e)
            {
                Engine.Report(e);
                return;
            }
            if (result is IEnumerator routine && c is MonoBehaviour mb)
            {
                Coroutines.Start(mb, routine, m.Name);
            }
        }

        internal static void SendTo(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in new List<GameObject>(targets))
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    Type t = c.GetType();
                    MethodInfo m = value != null ? Find(t, name, 1) ?? Find(t, name, 0) : Find(t, name, 0) ?? Find(t, name, 1);
                    if (m != null && !c.m_Destroyed)
                    {
                        received = true;
                        Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Console.Error.WriteLine("SendMessage " + name + " has no receiver!");
            }
        }
    }
}
