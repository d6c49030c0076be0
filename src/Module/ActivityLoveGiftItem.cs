/*
 * Shows one gift tier as a reward icon. Init stores the activity, gift and tier data, takes one
 * icon from the pool on first use, then calls RefreshUI. RefreshUI draws the tier's first reward
 * and marks the icon selected once the gift's step has gone past the tier's sort. OnDisable
 * returns the icon to the pool and clears the field, so the next Init fetches a new one.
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
    public class ActivityLoveGiftItem : IGameHotFixItemInterface
    {
        private ActivityInfo _activityInfo;
        //获取礼物信息
        private ActivityLoveGiftInfo _giftInfo;

        public ActivityLoveGiftSubInfo _subInfo;
        private CommonIcon _icon;

        public override void Awake()
        {
		}

        public void Init(ActivityInfo activityInfo,ActivityLoveGiftInfo giftInfo,ActivityLoveGiftSubInfo subInfo) 
        {
            _activityInfo = activityInfo;
            _giftInfo = giftInfo;
            _subInfo = subInfo;
            // The null check stops a repeated Init on a live object from taking a second pooled
            // icon.
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
                _icon.SetSize(80, 80);
            }

            RefreshUI();
        }

        public void RefreshUI()
        {
            // Only the first entry of getList is drawn; a missing or empty list leaves whatever
            // the icon showed before.
            if (_subInfo.def.getList != null)
            {
                var getAwardInfos = _subInfo.def.getList.list;
                if (getAwardInfos.Count > 0)
                {
                    var award = getAwardInfos[0];
                    UIUtil.UpdateIconShow(_icon, award.id, award.type, award.count, false, _icon.gameObject,TipsTriggerType.CLICK,2);
                    _icon.SetGetNum(award.count);
                }
            }
            
            //显示已领取的档位
            if (_giftInfo.step > _subInfo.sort)
            {
                // The comparison is strict: with step 3, tiers with sort 0 to 2 are selected and
                // the tier with sort 3 is not.
                _icon.isSelect = true;
            }
            else
            {
                _icon.isSelect = false;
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

        public override void Start()
        {
            
        }
    }
}
