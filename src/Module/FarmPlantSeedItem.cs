/*
 * Renders one owned seed type in the planting panel's scroll list and turns clicks into select and
 * remove requests. Its icon shows how many slots are assigned to the item in
 * FarmPlantPanel.selectDict over the owned count. The remove button appears once at least one slot
 * is assigned. Each click is checked against those counts here and then passed on through
 * FarmPlantPanel's static dispatch methods.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FarmPlantSeedItem : IGameHotFixLoopItemInterface
    {
        public CommonIcon icon;
        public ItemInfo itemInfo;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private GameObject _removeButton;

        public override void Awake()
        {
            _removeButton = gameObject.transform.Find("RemoveButton").gameObject;
        }

        /// <summary>
        /// 传仙灵背包的物品信息
        /// </summary>
        /// <param name="obj"></param>
        public override void Init(object obj)
        {
            // Reads the ItemInfo that the panel stored under "info"; if it is missing, itemInfo
            // stays null and clicks and RefreshUI do nothing.
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            itemInfo = null;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out object info))
            {
                itemInfo = info as ItemInfo;
            }
        }

        public override void OnDestory()
        {

            UIEventListener.Get(_removeButton).onClick -= OnRemoveClick;
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
        }

        public override void OnDisable()
        {
            // The pooled icon is returned to the cache when the entry is disabled, and RefreshUI
            // fetches a new one when it is needed.
            if (icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(icon);
                icon = null;
            }

            UIEventListener.Get(_removeButton).onClick -= OnRemoveClick;
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_removeButton).onClick += OnRemoveClick;
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        private void OnItemClick(GameObject go)
        {
            if (itemInfo != null)
            {
                // Selecting is allowed only while fewer slots hold this item than the player owns;
                // a missing entry reads as 0.
                FarmPlantPanel.selectDict.TryGetValue(itemInfo.itemId, out int num);
                if (num < itemInfo.count)
                {
                    FarmPlantPanel.DispatchSelectBack(this);
                    RefreshStare();
                }
            }
        }


        private void OnRemoveClick(GameObject go)
        {
            if (itemInfo != null)
            {
                FarmPlantPanel.selectDict.TryGetValue(itemInfo.itemId, out int num);
                // Removing requires at least one assigned slot.
                if (num > 0)
                {
                    FarmPlantPanel.DispatchRemoveBack(this);
                    RefreshStare();
                }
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
            if (itemInfo != null)
            {
                if (icon == null)
                {
                    icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, icon);
                }
                icon.Init(itemInfo);
                RefreshStare();
            }
        }

        /// <summary>
        /// Runs after the panel handler, so a select that was refused for lack of a free slot
        /// leaves the display unchanged. Example: 2 assigned out of 5 owned shows 2/5, marks the
        /// icon selected and shows the remove button.
        /// </summary>
        private void RefreshStare()
        {
            FarmPlantPanel.selectDict.TryGetValue(itemInfo.itemId, out int num);
            if (icon != null)
            {

                icon.numLabel = string.Format("{0}/{1}", num, itemInfo.count);
                icon.isSelect = num > 0;
            }
            _removeButton.SetActive(num > 0);
        }

        public override void Start()
        {
        }
    }
}
