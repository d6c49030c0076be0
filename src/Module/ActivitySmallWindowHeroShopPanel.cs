/*
 * Hosts the hero-shop small window. Awake disables mask-click closing and attaches a
 * HotfixActivityUsualPanel to the ActivitySmallWindowHeroShopSubPanel child. Init forwards its
 * argument to that panel.
 */
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivitySmallWindowHeroShopPanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {
        private HotfixActivityUsualPanel subPanel;

        #region 方法
        public override void Awake()
        {
            maskClickClose = false;
            subPanel = transform.Find("ActivitySmallWindowHeroShopSubPanel").AddComponent<HotfixActivityUsualPanel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Any argument that is not an ActivityInfo, including null, leaves the sub-panel
            // uninitialized.
            if (obj is App.Activity.ActivityInfo activity)
            {
                subPanel.Init(obj as App.Activity.ActivityInfo);
            }


        }
        public override void OnClose(GameObject button = null) { }

        public override void OnDestory() { }

        public override void Start() { }

        public override void OnEnable() { }
        public override void OnDisable() { }
        #endregion
    }
}
