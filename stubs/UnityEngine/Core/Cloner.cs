// Stand-in for the Unity engine: Object.Instantiate, copying fields the way Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? place)
        {
            if ((object)original == null || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                return original.CloneAsset();
            }
            Dictionary<object, Object> map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            GameObject root = CloneTree(src, null, map, made);
            foreach (KeyValuePair<object, Object> pair in new List<KeyValuePair<object, Object>>(map))
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, c.GetType(), map, 0);
                }
            }
            root.name = src.name + "(Clone)";
            Transform t = root.m_Transform;
            if (place == null && (parent == null || worldSpace))
            {
                t.m_LocalPosition = src.m_Transform.position;
                t.m_LocalRotation = src.m_Transform.rotation;
                t.m_LocalScale = src.m_Transform.lossyScale;
            }
            t.SetParent(parent, place == null && worldSpace);
            if (place != null)
            {
                t.position = place.Value.pos;
                t.rotation = place.Value.rot;
            }
            foreach (GameObject go in made)
            {
                World.Register(go);
            }
            if (root.activeInHierarchy)
            {
                World.Activate(root);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, Object> map, List<GameObject> made)
        {
            GameObject go = new GameObject(src.name, false, src.m_Transform.GetType());
            go.m_Active = src.m_Active;
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            go.m_Transform.CopyFrom(src.m_Transform);
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            made.Add(go);
            foreach (Component c in src.m_Components)
            {
                if (!(c is Transform))
                {
                    Component n = World.CreateComponent(go, c.GetType());
                    if (c is Behaviour b)
                    {
                        ((Behaviour)n).m_Enabled = b.m_Enabled;
                    }
                    n.hideFlags = c.hideFlags;
                    map[c] = n;
                }
            }
            if (parent != null)
            {
                go.m_Transform.m_Parent = parent.m_Transform;
                parent.m_Transform.m_Children.Add(go.m_Transform);
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                CloneTree(child.gameObject, go, map, made);
            }
            return go;
        }

        /// <summary>Public and [SerializeField] fields, declared below the engine's base classes.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        yield return f;
                    }
                }
            }
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (Copy(f.GetValue(src), f.FieldType, map, depth, out object value))
                {
                    f.SetValue(dst, value);
                }
            }
        }

        /// <summary>As the engine's serializer does for a new component: null strings become "", null lists, arrays and [Serializable] classes empty instances.</summary>
        internal static void FillSerialized(object obj, Type type, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                Type ft = f.FieldType;
                if (f.GetValue(obj) != null || depth > 6)
                {
                    continue;
                }
                if (ft == typeof(string))
                {
                    f.SetValue(obj, "");
                }
                else if (ft.IsArray && ft.GetArrayRank() == 1)
                {
                    f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (IsList(ft))
                {
                    f.SetValue(obj, Activator.CreateInstance(ft));
                }
                else if (IsSerializableClass(ft))
                {
                    object value = New(ft);
                    FillSerialized(value, ft, depth + 1);
                    f.SetValue(obj, value);
                }
            }
        }

        internal static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System");
        }

        internal static object New(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        static bool Copy(object value, Type type, Dictionary<object, Object> map, int depth, out object result)
        {
            result = value;
            if (typeof(Delegate).IsAssignableFrom(type) || depth > 10)
            {
                return false;
            }
            // Every value-type field is copied as it is, including structs without [Serializable],
            // which Unity's serializer does not copy.
            if (type.IsValueType || type == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value != null && map.TryGetValue(value, out Object mapped))
                {
                    result = mapped;
                }
                return true;
            }
            bool array = type.IsArray && type.GetArrayRank() == 1;
            if (!array && !IsList(type) && !IsSerializableClass(type))
            {
                return false;
            }
            if (value == null)
            {
                return true;
            }
            if (array || IsList(type))
            {
                Type elem = array ? type.GetElementType() : type.GetGenericArguments()[0];
                IList items = (IList)value;
                IList copy = array ? Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (!Copy(items[i], elem, map, depth + 1, out object item))
                    {
                        return false;
                    }
                    if (array)
                    {
                        copy[i] = item;
                    }
                    else
                    {
                        copy.Add(item);
                    }
                }
                result = copy;
                return true;
            }
            result = New(type);
            CopyFields(value, result, type, map, depth + 1);
            return true;
        }
    }
}
