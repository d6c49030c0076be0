// Stand-in for UnityEngine.Object: engine objects whose == and bool mean "not destroyed"; Destroy and Instantiate.
// Left empty: DontDestroyOnLoad (no scene is unloaded here; only stand-ins call it, no src job reaches it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceId;
        private static readonly List<Object> s_PendingDestroy = new List<Object>();

        [NonSerialized]
        private readonly int m_InstanceId = --s_NextInstanceId;
        [NonSerialized]
        internal bool m_Destroyed;
        [NonSerialized]
        private string m_Name = string.Empty;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value ?? string.Empty; }
        }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        internal bool IsAlive
        {
            get { return !m_Destroyed; }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
            bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists.m_Destroyed;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // As in the engine, the object goes at the end of the frame (the next EngineLoop.Step frees it).
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.m_Destroyed && !s_PendingDestroy.Contains(obj))
            {
                s_PendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
            {
                return;
            }
            obj.DestroyNow();
        }

        // There is one scene here and nothing unloads it, so every object already outlives a load.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal static void FlushDestroyed()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] due = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in due)
                {
                    if (!obj.m_Destroyed)
                    {
                        obj.DestroyNow();
                    }
                }
            }
        }

        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        public static Object Instantiate(Object original)
        {
            return CloneObject(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return CloneObject(original, parent, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return CloneObject(original, parent, instantiateInWorldSpace);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = CloneObject(original, null, false);
            PlaceClone(clone, position, rotation);
            return clone;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Object clone = CloneObject(original, parent, false);
            PlaceClone(clone, position, rotation);
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)CloneObject(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)CloneObject(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)CloneObject(original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        private static void PlaceClone(Object clone, Vector3 position, Quaternion rotation)
        {
            Transform t = clone is GameObject go ? go.transform : (clone as Component)?.transform;
            if (!ReferenceEquals(t, null))
            {
                t.position = position;
                t.rotation = rotation;
            }
        }

        private static Object CloneObject(Object original, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                sourceGo = sourceComponent.gameObject;
            }
            if (ReferenceEquals(sourceGo, null))
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Dictionary<Object, Object> none = new Dictionary<Object, Object>();
                CopyFields(original, copy, original.GetType(), typeof(Object), none);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> copies = new List<Component>();
            GameObject root = CloneTree(sourceGo, map, copies);
            root.name = sourceGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component src && !(src is Transform))
                {
                    CopyFields(src, pair.Value, src.GetType(), typeof(Component), map);
                    if (src is Behaviour b)
                    {
                        ((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
                    }
                }
            }
            if (!ReferenceEquals(parent, null))
            {
                if (worldPositionStays)
                {
                    root.transform.position = sourceGo.transform.position;
                    root.transform.rotation = sourceGo.transform.rotation;
                }
                root.transform.SetParent(parent, worldPositionStays);
            }
            root.AwakeTree();
            return sourceComponent != null ? map[sourceComponent] : root;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> copies)
        {
            GameObject copy = new GameObject(source.name, 0);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.m_Placeholder = source.m_Placeholder;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            Transform st = source.transform;
            Transform ct = copy.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            map[st] = ct;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || !c.IsAlive)
                {
                    continue;
                }
                Component cc = copy.AttachComponent(c.GetType(), false);
                map[c] = cc;
                copies.Add(cc);
            }
            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = CloneTree(st.GetChild(i).gameObject, map, copies);
                child.transform.AttachToParent(ct, -1);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Type type, Type stopAt, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !IsCopiedType(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
                }
            }
        }

        private static bool IsCopiedType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsPointer)
            {
                return false;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsCopiedType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsCopiedType(type.GetGenericArguments()[0]);
            }
            if (type.IsValueType)
            {
                // Any struct that is not generic is copied here, even one without [Serializable].
                // Unity's serializer skips custom structs that lack that attribute, so in a Unity
                // clone such a field keeps its default value.
                return !type.IsGenericType || type.IsDefined(typeof(SerializableAttribute), false);
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && !typeof(IEnumerable).IsAssignableFrom(type) && !type.IsAbstract;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                // Here a null reference to a plain [Serializable] class stays null in the copy.
                // Unity's serializer does not keep null for such fields, so its clone holds a new
                // default instance instead.
                return null;
            }
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = value.GetType();
            // Struct values come back whole, as they are. So an Object reference inside a struct
            // still points at the source's object, not at its copy. Unity remaps such references
            // to the copies as well.
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType)
            {
                return value;
            }
            if (depth > 8)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            object clone;
            try
            {
                clone = Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return value;
            }
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && IsCopiedType(f.FieldType))
                    {
                        f.SetValue(clone, CopyValue(f.GetValue(value), map, depth + 1));
                    }
                }
            }
            return clone;
        }
    }
}
