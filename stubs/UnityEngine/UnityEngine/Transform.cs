// Stand-in for UnityEngine.Transform: position, rotation and scale in a parent/children hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private static readonly List<Transform> s_Roots = new List<Transform>();

        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        protected internal Transform()
        {
        }

        internal static void AddRoot(Transform t)
        {
            if (!s_Roots.Contains(t))
            {
                s_Roots.Add(t);
            }
        }

        internal static List<Transform> Roots
        {
            get { return s_Roots; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.m_Parent, null))
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(m_Parent, null) ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = ReferenceEquals(m_Parent, null) ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(m_Parent, null) ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = ReferenceEquals(m_Parent, null) ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(m_Parent, null) ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        // The object's red axis in world space; setting it turns the object the shortest way onto the direction.
        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set
            {
                Vector3 from = Vector3.right;
                Vector3 to = value.normalized;
                float dot = from.x * to.x + from.y * to.y + from.z * to.z;
                Vector3 axis = new Vector3(from.y * to.z - from.z * to.y, from.z * to.x - from.x * to.z, from.x * to.y - from.y * to.x);
                if (to.sqrMagnitude == 0f)
                {
                    return;
                }
                if (axis.sqrMagnitude < 1e-12f)
                {
                    rotation = dot > 0f ? Quaternion.identity : Quaternion.AngleAxis(180f, Vector3.up);
                    return;
                }
                float angle = (float)Math.Acos(Mathf.Clamp(dot, -1f, 1f)) * Mathf.Rad2Deg;
                rotation = Quaternion.AngleAxis(angle, axis);
            }
        }

        public void Rotate(Vector3 eulers)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return ReferenceEquals(m_Parent, null) ? v : m_Parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 v = ReferenceEquals(m_Parent, null) ? position : m_Parent.InverseTransformPoint(position);
            v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
            return new Vector3(Divide(v.x, m_LocalScale.x), Divide(v.y, m_LocalScale.y), Divide(v.z, m_LocalScale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent) || m_Destroyed)
            {
                return;
            }
            for (Transform t = p; !ReferenceEquals(t, null); t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a transform a child of itself or of one of its children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            AttachToParent(p, -1);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            gameObject.RefreshTree();
        }

        // Moves this node under p (the scene's roots when p is null) at index (the end when -1).
        internal void AttachToParent(Transform p, int index)
        {
            Detach();
            List<Transform> siblings = ReferenceEquals(p, null) ? s_Roots : p.m_Children;
            m_Parent = p;
            if (index < 0 || index > siblings.Count)
            {
                siblings.Add(this);
            }
            else
            {
                siblings.Insert(index, this);
            }
        }

        internal void Detach()
        {
            if (ReferenceEquals(m_Parent, null))
            {
                s_Roots.Remove(this);
            }
            else
            {
                m_Parent.m_Children.Remove(this);
                m_Parent = null;
            }
        }

        private List<Transform> Siblings
        {
            get { return ReferenceEquals(m_Parent, null) ? s_Roots : m_Parent.m_Children; }
        }

        // On a placeholder the children up to index are made as placeholder children.
        public Transform GetChild(int index)
        {
            while (index >= m_Children.Count && gameObject.m_Placeholder && !m_Destroyed)
            {
                // Only a placeholder object grows children to reach the index. Unity never creates
                // children here and throws for any index out of range.
                MakePlaceholderChild("GameObject");
            }
            if (index < 0 || index >= m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }

        public int GetSiblingIndex()
        {
            return Math.Max(0, Siblings.IndexOf(this));
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            siblings.Remove(this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > siblings.Count)
            {
                index = siblings.Count;
            }
            siblings.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        // Finds a direct child by name, or a descendant by an "a/b/c" path; on a placeholder the missing
        // steps are made as placeholder children.
        public Transform Find(string n)
        {
            if (n == null)
            {
                throw new ArgumentNullException("n");
            }
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (ReferenceEquals(next, null))
                {
                    if (!current.gameObject.m_Placeholder || current.m_Destroyed)
                    {
                        return null;
                    }
                    // Unity's Find returns null as soon as a step is missing. Here a placeholder
                    // parent makes the child instead.
                    next = current.MakePlaceholderChild(part);
                }
                current = next;
            }
            return current;
        }

        private Transform MakePlaceholderChild(string name)
        {
            GameObject made = new GameObject(name, 0);
            made.m_Placeholder = true;
            made.transform.AttachToParent(this, -1);
            made.RefreshTree();
            return made.transform;
        }

        public IEnumerator GetEnumerator()
        {
            // The loop walks a copy of the child list taken at the start. So children that are
            // re-parented or detached during it are still visited. Unity's enumerator reads the
            // live list by index, so there such changes during a foreach skip children.
            return m_Children.ToArray().GetEnumerator();
        }
    }
}
