/*
 * Draws the same gift tier icon as ActivityLoveGiftItem, but as a row of a loop list. Init only
 * pulls the gift and tier objects out of a HotfixCurrencyLoopBaseInfo's hotfixExtendedDict, under
 * the keys "giftInfo" and "subInfo". The icon is taken from the pool lazily in RefreshUI, so Init
 * must have run before the first refresh. A UIDragScrollView is attached so that dragging on the
 * icon still scrolls the list. OnDisable hands the icon back to the pool, and the next RefreshUI
 * fetches another.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityLoveGiftLoopItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon _icon;

        //获取礼物信息
        private ActivityLoveGiftInfo _giftInfo;
        private ActivityLoveGiftSubInfo _subInfo;

        public override void Awake()
        {

        }

        public override void Init(object obj)
        {
            // If obj is not a HotfixCurrencyLoopBaseInfo, the cast gives null and both fields keep
            // their previous values.
            var baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (baseInfo != null)
            {
                // A missing key leaves the field unchanged; a value of another type sets it to
                // null through the as cast.
                if (baseInfo.hotfixExtendedDict.TryGetValue("giftInfo", out var giftInfo))
                    _giftInfo = giftInfo as ActivityLoveGiftInfo;

                if (baseInfo.hotfixExtendedDict.TryGetValue("subInfo", out var subInfo))
                    _subInfo = subInfo as ActivityLoveGiftSubInfo;
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
        }

        public override void OnEnable()
        {

        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {
            // Creation happens here rather than in Init, because OnDisable clears the icon and the
            // list can refresh the row again afterwards.
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(gameObject.transform.Find("Icon").gameObject);
                _icon.SetSize(80, 80);
            }

            // The check keeps repeated refreshes of the same icon from stacking duplicate drag
            // components.
            if (_icon.GetComponent<UIDragScrollView>() == null)
            {
                _icon.AddComponent<UIDragScrollView>();
            }

            if (_subInfo.def.getList != null)
            {
                var getAwardInfos = _subInfo.def.getList.list;
                if (getAwardInfos.Count > 0)
                {
                    var award = getAwardInfos[0];
                    UIUtil.UpdateIconShow(_icon, award.id, award.type, award.count, false, _icon.gameObject, TipsTriggerType.CLICK, 2);
                    _icon.SetGetNum(award.count);
                }
            }
            // A tier counts as claimed when step is strictly greater than sort, e.g. step 2
            // selects sort 0 and 1.
            if (_giftInfo.step > _subInfo.sort)
            {
                _icon.isSelect = true;
            }
            else
            {
                _icon.isSelect = false;
            }
        }

        public override void Start()
        {

        }
    }
}
