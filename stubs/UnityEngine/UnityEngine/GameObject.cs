// Stand-in for UnityEngine.GameObject: a named, activatable node holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every scene object in one static list, each with its Transform as its first component.
    /// Find scans that list, and SetActive walks the subtree so Behaviours get Awake, OnEnable and
    /// OnDisable. Lookups skip destroyed components. Destroying an object takes its other
    /// components last-added first, then its children, then unparents it. A placeholder answers
    /// GetComponent for an absent concrete Component type by adding it, where Unity gives null. The
    /// tag setter takes any string, unlike Unity, which throws for an undefined tag. The layer
    /// setter takes any int without the range check Unity makes.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Placeholder;
        internal bool m_IsAsset;
        private readonly Transform m_Transform;
        private string m_Tag = "Untagged";

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, 0)
        {
            Transform.AddRoot(m_Transform);
        }

        public GameObject(string name, params Type[] components)
            : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        // A node that is not yet in the scene's roots (the clones Instantiate builds).
        internal GameObject(string name, int unrooted)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            s_All.Add(this);
        }

        // The stand-in's blank placeholder for a prefab that is not here: transform.Find makes the named
        // child on first lookup, and GetComponent<T> adds T when it is absent, unless T is a hot-fix host.
        public static GameObject CreatePlaceholder(string name)
        {
            GameObject go = new GameObject(name);
            go.m_Placeholder = true;
            return go;
        }

        // A placeholder prefab asset: outside the scene (never awake, not found by Find), for Instantiate to copy.
        internal static GameObject CreatePlaceholderAsset(string name)
        {
            GameObject go = new GameObject(name, 0);
            s_All.Remove(go);
            go.m_IsAsset = true;
            go.m_Placeholder = true;
            return go;
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed)
                {
                    return false;
                }
                Transform p = m_Transform.m_Parent;
                return ReferenceEquals(p, null) ? !m_IsAsset : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            RefreshTree();
        }

        // Brings Awake/OnEnable/OnDisable of this node and its children in line with their active state.
        internal void RefreshTree()
        {
            if (m_Destroyed)
            {
                return;
            }
            Component[] list = m_Components.ToArray();
            foreach (Component c in list)
            {
                if (c is Behaviour b)
                {
                    b.RefreshState();
                }
            }
            Transform[] children = m_Transform.m_Children.ToArray();
            foreach (Transform child in children)
            {
                child.gameObject.RefreshTree();
            }
        }

        internal void AwakeTree()
        {
            if (ReferenceEquals(m_Transform.m_Parent, null))
            {
                Transform.AddRoot(m_Transform);
            }
            RefreshTree();
        }

        internal Component AttachComponent(Type type, bool wake)
        {
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
            c.m_GameObject = this;
            m_Components.Add(c);
            if (wake && c is Behaviour b)
            {
                b.RefreshState();
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            return AttachComponent(componentType, true);
        }

        private static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters
                && !IsHotfixHost(type);
        }

        // The client's hot-fix hosts (HotfixItem and its kinds, HotfixPanel, HotfixList, HotfixListItem,
        // HotfixCurrencyLoopScrollView) are added and set up by the code that uses them, never made up by a placeholder.
        private static bool IsHotfixHost(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Name.StartsWith("Hotfix", StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            if (m_Placeholder && !m_Destroyed && CanAdd(type))
            {
                return AttachComponent(type, true);
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        private Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                Component found = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(includeInactive, result);
            return result.ToArray();
        }

        private void CollectInChildren<T>(bool includeInactive, List<T> results)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    results.Add(t);
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.CollectInChildren(includeInactive, results);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t.gameObject.m_Components)
                {
                    if (c is T found && !c.m_Destroyed)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            List<T> result = new List<T>();
            for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t.gameObject.m_Components)
                {
                    if (c is T found && !c.m_Destroyed)
                    {
                        result.Add(found);
                    }
                }
            }
            return result.ToArray();
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (name.IndexOf('/') >= 0)
            {
                bool rootOnly = name[0] == '/';
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in s_All.ToArray())
                {
                    if (go.name != first || !go.activeInHierarchy || (rootOnly && !ReferenceEquals(go.transform.m_Parent, null)))
                    {
                        continue;
                    }
                    Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                    if (!ReferenceEquals(t, null) && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in s_All)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            // The object's own components first (their OnDisable runs while its children still stand), then its children.
            Component[] list = m_Components.ToArray();
            for (int i = list.Length - 1; i >= 0; i--)
            {
                if (!(list[i] is Transform))
                {
                    list[i].DestroyNow();
                }
            }
            Transform[] children = m_Transform.m_Children.ToArray();
            foreach (Transform child in children)
            {
                child.gameObject.DestroyNow();
            }
            m_Transform.Detach();
            m_Transform.m_Destroyed = true;
            m_Destroyed = true;
            s_All.Remove(this);
        }
    }
}
