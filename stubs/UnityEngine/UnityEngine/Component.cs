// Stand-in for UnityEngine.Component: something attached to a GameObject.
// Left empty: OnDestroyed (virtual: MonoBehaviour overrides it with its messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Forwards name, tag, transform and every component lookup to the owning GameObject. Unity
    /// does not allow a component to be made with new, but here such a component is given a fresh
    /// GameObject named after its type the first time it is used. Destroying a component runs
    /// OnDestroyed, marks it destroyed and drops it from its owner's list, but a Transform refuses
    /// and logs an error.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized]
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get
            {
                if (ReferenceEquals(m_GameObject, null))
                {
                    // A component made with `new` rather than AddComponent gets a node of its own.
                    GameObject go = new GameObject(GetType().Name);
                    m_GameObject = go;
                    go.m_Components.Add(this);
                }
                return m_GameObject;
            }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>()
        {
            return gameObject.GetComponentsInParent<T>();
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (this is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + name + "'. Destroy the GameObject instead.");
                return;
            }
            OnDestroyed();
            m_Destroyed = true;
            if (!ReferenceEquals(m_GameObject, null))
            {
                m_GameObject.m_Components.Remove(this);
            }
        }

        internal virtual void OnDestroyed()
        {
        }
    }
}
