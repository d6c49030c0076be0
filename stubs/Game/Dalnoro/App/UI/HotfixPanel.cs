// Stand-in for the client's HotfixPanel component: the BasePanel at a module's root that hosts its hot-fix panel class.
// A panel's mask (_mask: src names none, so the stand-in's own) closes it when the panel's maskClickClose says so.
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
            if (item is IGameHotFixPanelInterface)
            {
                GameObject mask = transform.Find("_mask").gameObject;
                UIEventListener.Get(mask).onClick = go => { if (item.maskClickClose) OnClose(go); };
            }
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
