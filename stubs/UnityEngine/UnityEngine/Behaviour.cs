// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled.
// Left empty: RefreshState (virtual: MonoBehaviour overrides it with its messages).
using System;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                RefreshState();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && gameObject.activeInHierarchy; }
        }

        internal virtual void RefreshState()
        {
        }
    }
}
