// Stand-in for the client's HotfixPanel component: the BasePanel at a module's root that hosts its hot-fix panel class.
using Dalnoro.Hotfix;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class HotfixPanel : BasePanel
    {
        public IGameHotFixItemInterface panel;
        public float subTweenDelay;
        private GameObject _closeButton;

        internal void Bind(IGameHotFixItemInterface item)
        {
            panel = item;
            HotfixItem.Attach(this, item);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (panel != null)
            {
                panel.Init(obj, isResume);
            }
        }

        public override void OnClose(GameObject go = null)
        {
            if (panel != null)
            {
                panel.OnClose(go);
            }
            base.OnClose(go);
        }

        private void OnEnable()
        {
            if (panel != null)
            {
                panel.OnEnable();
            }
        }

        private void Start()
        {
            if (panel != null)
            {
                panel.Start();
            }
        }

        private void OnDisable()
        {
            if (panel != null)
            {
                panel.OnDisable();
            }
        }

        private void OnDestroy()
        {
            if (panel != null)
            {
                panel.OnDestory();
            }
        }
    }
}
