// Stand-in for the Unity engine: the scene's object registry and the object lifecycle (Awake/OnEnable/OnDisable/OnDestroy).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object obj, float time)>();

        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillSerialized(c, type, 0);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (go.m_Live)
            {
                components.Add(c);
            }
            return c;
        }

        internal static void Register(GameObject go)
        {
            go.m_Live = true;
            objects.Add(go);
            components.AddRange(go.m_Components);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed || type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Console.Error.WriteLine("AddComponent failed: " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform))
                {
                    ReplaceTransform(go);
                }
                return go.m_Transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null)
                    {
                        AddComponent(go, req);
                    }
                }
            }
            Component c = CreateComponent(go, type);
            if (go.m_Live && go.activeInHierarchy)
            {
                Wake(c);
            }
            return c;
        }

        static void ReplaceTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform { m_GameObject = go, m_Parent = old.m_Parent };
            rt.CopyFrom(old);
            if (old.m_Parent != null)
            {
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            }
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rt.m_Children)
            {
                child.m_Parent = rt;
            }
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            int i = components.IndexOf(old);
            if (i >= 0)
            {
                components[i] = rt;
            }
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        static bool Enabled(Component c)
        {
            return !(c is Behaviour b) || b.m_Enabled;
        }

        static void Wake(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.Call(c, "Awake");
            }
            if (!c.m_Destroyed && !c.m_EnabledCalled && Enabled(c) && c.m_GameObject.activeInHierarchy)
            {
                c.m_EnabledCalled = true;
                Messages.Call(c, "OnEnable");
            }
        }

        static void Sleep(Component c)
        {
            if (c.m_EnabledCalled)
            {
                c.m_EnabledCalled = false;
                Messages.Call(c, "OnDisable");
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, co => true);
            }
        }

        /// <summary>Runs Awake/OnEnable on a live object that has just become active in the hierarchy, then on its active children.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (!c.m_Destroyed)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.m_Active && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        /// <summary>Runs OnDisable (and stops coroutines) on an object that has just left the active hierarchy, and on its children.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Sleep(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.m_Active)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_GameObject == null || !b.m_GameObject.m_Live || !b.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (b.m_Enabled)
            {
                Wake(b);
            }
            else if (b.m_EnabledCalled)
            {
                b.m_EnabledCalled = false;
                Messages.Call(b, "OnDisable");
            }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (!go.m_Live)
            {
                return;
            }
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive)
            {
                Activate(go);
            }
            else if (wasActive && !isActive)
            {
                Deactivate(go);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj != null)
            {
                pendingDestroy.Add((obj, t > 0f ? Time.time + t : float.MinValue));
            }
        }

        internal static void ProcessDestroys()
        {
            foreach (var entry in pendingDestroy.ToArray())
            {
                if (entry.time <= Time.time)
                {
                    pendingDestroy.Remove(entry);
                    DestroyNow(entry.obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.m_Live && go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                CallOnDestroy(go);
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Console.Error.WriteLine("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c.m_GameObject.m_Live && c.m_GameObject.activeInHierarchy)
                {
                    Sleep(c);
                }
                if (c.m_Awoken)
                {
                    Messages.Call(c, "OnDestroy");
                }
                c.m_GameObject.m_Components.Remove(c);
                Forget(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Awoken && !c.m_Destroyed)
                {
                    Messages.Call(c, "OnDestroy");
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                CallOnDestroy(child.gameObject);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.m_Components)
            {
                Forget(c);
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            components.Remove(c);
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, co => true);
                Invokes.Cancel(mb, null);
            }
        }

        internal static void Reset()
        {
            // An OnDisable/OnDestroy may make objects (a lazy singleton such as SoundManager.instance): they go as well.
            for (int pass = 0; pass < 10 && objects.Count > 0; pass++)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.m_Transform.m_Parent == null)
                    {
                        DestroyNow(go);
                    }
                }
            }
            objects.Clear();
            components.Clear();
            pendingDestroy.Clear();
        }
    }
}
