// Stand-in for the client's ActivityPanel: a UI panel; its parts are filled on Awake. A tab chosen in its centre group
// (SelectItem) shows that activity's child panel, made once per panel name from the panel's prefabs (ChildPanelOper): the prefab of
// a panel name carries the client's activity panel of that name (ActivityShopPanel, ActivityPayPrizePanel, ...).
// Left empty: Init (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityPanel : BasePanel
    {
        private UIDynamicLoader _bgDynamic;
        private ActivityCenterGroup _activityCenterGroup;
        private readonly Dictionary<string, GameObject> _childPanelList = new Dictionary<string, GameObject>();
        // The child panel shown (a data field: not one of the prefab's parts).
        private object _lastPanel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // The activity's child panel (its definition's panel name, else its type's), made on first use.
        public BaseActivityPanel ChildPanelOper(ActivityInfo info)
        {
            string name = string.IsNullOrEmpty(info.definition.panelName) ? ActivityType.GetTypePanelName(info.definition.type) : info.definition.panelName;
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            GameObject child;
            if (!_childPanelList.TryGetValue(name, out child))
            {
                GameObject prefab = GetComponent<PrefabMount>().GetGameObject(name);
                if (prefab == null)
                {
                    return null;
                }
                child = NGUITools.AddChild(gameObject, prefab);
                _childPanelList.Add(name, child);
            }
            Type type = typeof(BaseActivityPanel).Assembly.GetType(typeof(BaseActivityPanel).Namespace + "." + name);
            if (type == null || !typeof(BaseActivityPanel).IsAssignableFrom(type))
            {
                type = typeof(BaseActivityPanel);
            }
            return (BaseActivityPanel)child.GetComponent(type);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        // Hides the last child panel and shows the chosen activity's.
        private void SelectItem(ActivityTabItem arg0)
        {
            if (_lastPanel != null)
            {
                ((BaseActivityPanel)_lastPanel).gameObject.SetActive(false);
            }
            BaseActivityPanel panel = ChildPanelOper(arg0.Info);
            _lastPanel = panel;
            if (panel != null)
            {
                panel.basePanel = this;
                panel.gameObject.SetActive(true);
                panel.Init(arg0.Info);
            }
        }
    }
}
