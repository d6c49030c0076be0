/*
 * Shows one item icon with a count in the break panel's list of returned items. The icon component
 * is fetched from the pool in OnEnable and dropped back in OnDisable, so Init must be called while
 * the object is enabled.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class HomeworldBreakGetIcon : IGameHotFixItemInterface
    {
        public CommonIcon _itemIcon;

        public override void Awake()
        {
           
        }

        public void Init(uint id, int count) {
            // Draws the item id as an Item entity with the given count, with a tip that opens on
            // press.
            UIUtil.UpdateIcon(_itemIcon, id, (byte)EntityType.Item, count, false, true, 0, _itemIcon.gameObject, TipsTriggerType.OnPress, 2);
        }


        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // The null check stops the same icon from being released twice if OnDisable runs
            // again.
            if (_itemIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_itemIcon);
                _itemIcon = null;
            }
        }

        public override void OnEnable()
        {
            if (_itemIcon == null)
            {
                _itemIcon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("_Icon").gameObject);
            }
        }

        public override void Start()
        {
        }
    }
}
