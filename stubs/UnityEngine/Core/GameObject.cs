// Stand-in for the Unity engine: GameObject (components, activation, tags and layers, scene queries).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true;
        internal bool m_Live;
        internal bool m_DontDestroy;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true, typeof(Transform))
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool live, Type transformType)
        {
            this.name = name;
            m_Transform = (Transform)World.CreateComponent(this, transformType);
            if (live)
            {
                World.Register(this);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// Any int is stored here, while Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = m_Transform.parent;
                return m_Active && !m_Destroyed && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_Active = value;
            if (!m_Live)
            {
                return;
            }
            if (value && activeInHierarchy)
            {
                World.Activate(this);
            }
            else if (!value && wasActive)
            {
                World.Deactivate(this);
            }
        }

        /// <summary>
        /// This is a plain string comparison, so an undefined tag gives false here, whereas Unity
        /// reports an error for it.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return World.AddComponent(this, componentType);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(list, true, true, false);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive, true, true);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        void Collect<T>(List<T> list, bool includeInactive, bool self, bool children)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            if (self)
            {
                foreach (Component c in m_Components)
                {
                    if (c is T t)
                    {
                        list.Add(t);
                    }
                }
            }
            if (children)
            {
                foreach (Transform child in m_Transform.m_Children)
                {
                    child.gameObject.Collect(list, includeInactive, true, true);
                }
            }
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.SendTo(new[] { this }, methodName, value, options);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                string rootName = cut < 0 ? path : path.Substring(0, cut);
                foreach (GameObject go in World.objects)
                {
                    if (go.m_Transform.parent == null && go.name == rootName && go.activeInHierarchy)
                    {
                        Transform t = cut < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(cut + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            return World.objects.Find(go => go.name == name && go.activeInHierarchy);
        }

        /// <summary>
        /// An undefined tag yields an empty array in this stub, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return World.objects.FindAll(go => go.m_Tag == tag && go.activeInHierarchy).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            string collider = type == PrimitiveType.Cube ? "BoxCollider" : type == PrimitiveType.Sphere ? "SphereCollider"
                : type == PrimitiveType.Plane || type == PrimitiveType.Quad ? "MeshCollider" : "CapsuleCollider";
            foreach (string typeName in new[] { "MeshFilter", "MeshRenderer", collider })
            {
                // A type not defined in this assembly is skipped silently, so the primitive may
                // lack components that Unity always adds.
                Type t = typeof(GameObject).Assembly.GetType("UnityEngine." + typeName);
                if (t != null)
                {
                    go.AddComponent(t);
                }
            }
            return go;
        }
    }
}
