/*
 * One selectable cell in the faerie selection list. Init reads "info" and "openParm" from the loop
 * item. The icon is borrowed from the shared pool on enable and returned on disable. A click hands
 * selection to the caller through openParm.OnClickItem, redraws this cell, then fires RefreshEvent
 * so the panel's counter updates.
 */
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ShowFlareSelectItem : IGameHotFixLoopItemInterface
    {
        public CommonIcon icon;

        public Transform transform => gameObject.transform;
        public ShowFlareSelectInfo info;
        public ShowFlareSelectPanelOpenParm openParm;

        public override void Awake()
        {
        }

        public override void Init(object obj)
        {
            var info = obj as HotfixCurrencyLoopBaseInfo;
            this.info = info.hotfixExtendedDict["info"] as ShowFlareSelectInfo;
            this.openParm = info.hotfixExtendedDict["openParm"] as ShowFlareSelectPanelOpenParm;
            RefreshUI();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClickGameObject;
            if (icon != null)
            {
                // Returns the pooled icon so disabled cells hold none; OnEnable acquires a fresh
                // one.
                GameObjectPoolManager.ManualDropToCache(icon);
                icon = null;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClickGameObject;
            if (icon == null)
            {
                icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, icon);
            }
        }


        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            // Skips drawing for an inactive cell or one not yet given data.
            if (gameObject.activeSelf && info != null)
            {
                FaeriesInfo data = FaeriesManager.GetFaeriesByUid(info.uid);


                // Selected means selectIndex >= 0; the default -1 means unselected.
                icon.isSelect = info.selectIndex >= 0;
                HotCommonIcon.Init(icon, data);
            }
        }

        public override void Start()
        {
        }

        private void OnClickGameObject(GameObject go)
        {
            // The order matters: the callback changes selectIndex first, then the cell redraws
            // from it, then the panel recounts.
            openParm.OnClickItem?.Invoke(info);
            RefreshUI();
            openParm.RefreshEvent?.Invoke();
        }
    }
}
