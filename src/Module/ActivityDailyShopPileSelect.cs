/*
 * Draws one choice of a pick-one pile as a pooled icon showing the first award of its definition.
 * Clicks on the icon or on the root object go to OnSelect with this view's root GameObject, which
 * the owning panel turns back into this view.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;
using System;

namespace Dalnoro.Module
{
    public class ActivityDailyShopPileSelect : IGameHotFixItemInterface
    {
        /// <summary>
        /// Set by the owning panel and called with this view's GameObject on a click.
        /// </summary>
        public Action<object> OnSelect;

        private CommonIcon _icon;
        public ActivityDailyShopDefinition def;

        public override void Awake()
        {
        }

        public void Init(ActivityDailyShopDefinition def, bool isGray, uint lastSubId)
        {
            this.def = def;
            // A definition without awards gets no icon, and RefreshUI then returns early.
            if (def.getAwards.list.Count > 0)
            {
                if (_icon == null)
                {
                    // The icon is taken from the pool on first use. OnDisable gives it back, so
                    // the next Init takes a new one.
                    _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
                }

                var temp = def.getAwards.list[0];
                _icon.SetSize(100,100);
                UIEventListener.Get(_icon.gameObject).onClick -= OnIconClick;
                UIEventListener.Get(_icon.gameObject).onClick += OnIconClick;
                UIUtil.UpdateIconShow(_icon, temp.id, temp.type, temp.count, false, _icon.gameObject, TipsTriggerType.FromArsenal, (byte)COMMON_ICON_SLOT.DEFAULT);
                RefreshUI(isGray, lastSubId, null);
            }
        }
        public void RefreshUI(bool isGray, uint lastSubId, ActivityDailyShopDefinition select)
        {
            if (_icon == null)
            {
                return;
            }

            // The icon is grayed and marked only when the pile is claimed and this is the last
            // claimed subId. Otherwise the mark follows select by reference, so a null select
            // clears it.
            if (isGray && lastSubId == def.subId)  //领取过了
            {
                _icon.SetGray(true);
                _icon.isSelect = true;
            }
            else
            {
                _icon.SetGray(false);
                if (select == def)
                {
                    _icon.isSelect = true;
                }
                else
                {
                    _icon.isSelect = false;
                }
            }
        }
        private void OnIconClick(GameObject go)
        {
            if (OnSelect != null)
            {
                OnSelect(gameObject);
            }
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Returns the icon to the pool and clears the field, so Init must run again before
        /// RefreshUI can draw.
        /// </summary>
        public override void OnDisable()
        {
            if (_icon != null)
            {
                UIEventListener.Get(_icon.gameObject).onClick -= OnIconClick;
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
            UIEventListener.Get(gameObject).onClick -= OnIconClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnIconClick;
        }

        public override void Start()
        {
        }
    }
}
