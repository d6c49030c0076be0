/*
 * Single-icon variant of a carnival step panel: it shows the description, a mask, an optional
 * lock, and the step's first award as one pooled icon under the Icon child. Init stores the info
 * and definition and runs RefreshStep, which sets the state and _isGeted, before RefreshList,
 * which marks the icon with that flag. OnEnable subscribes to target updates and activity pushes;
 * OnDisable unsubscribes and returns the icon to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class ActivityCarnivalSubItem3 : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        /// <summary>
        /// 是否为优惠版
        /// </summary>
        public bool super;

        private UILabel _desLabel;
        /// <summary>
        /// The icon is taken from the pool when first needed in RefreshList and handed back in
        /// OnDisable, so the field stays null from then until the next RefreshList.
        /// </summary>
        private App.UI.CommonIcon _icon;

        private GameObject _mask;

        private GameObject _lock;

        //对应的任务信息
        private App.Activity.PilePrizeInfo _info;

        private Defined.ActivityCarnivalDefinition _def;

        //是否已领取
        private bool _isGeted;

        public override void Awake()
        {
            Transform desLabelTf = transform.Find("DesLabel");
            if (desLabelTf != null)
            {
                _desLabel = desLabelTf.GetComponent<UILabel>();
            }
            _mask = transform.Find("Mask").gameObject;

            Transform lockTf = transform.Find("Lock");
            if (lockTf != null)
            {
                _lock = lockTf.gameObject;
            }
        }

        public void Init(App.Activity.PilePrizeInfo info, Defined.ActivityCarnivalDefinition def)
        {
            _info = info;
            _def = def;
            RefreshStep();
            RefreshList();
        }

        /// <summary>
        /// 刷新，进度等的状态显示
        /// </summary>
        private void RefreshStep()
        {
            if (_desLabel != null)
            {
                // Unlike the scrolling variant, the label shows only des, with no progress count.
                _desLabel.text = _info.Definition.des;
            }
            if (!_info.IsStepComplete)
            {
                _mask.SetActive(true);
                _isGeted = false;
            }
            else
            {
                _mask.SetActive(false);
                _isGeted = _info.hasGetAward;
            }

            //优惠版
            if (super)
            {
                // Without the privilege, a super panel stays masked and locked even after its step
                // completes.
                if (App.Activity.ActivityManager.activityCarnival.IsOpenPrivilege(_def.id))
                {
                    if (_lock != null) _lock.SetActive(false);
                }
                else
                {
                    _mask.SetActive(true);
                    if (_lock != null) _lock.SetActive(true);
                }
            }
            else
            {
                if (_lock != null) _lock.SetActive(false);
            }
        }

        /// <summary>
        /// 刷新奖励列表
        /// </summary>
        private void RefreshList()
        {
            List<Defined.AwardInfoDefinition> infoList = _info.Definition.getList.list;
            // Only the first award is shown; a null or empty list leaves the icon as it was.
            if (infoList != null && infoList.Count > 0)
            {
                Defined.AwardInfoDefinition info = infoList[0];
                // An icon already held is reused, so at most one is fetched per enable cycle.
                if (_icon == null)
                {
                    _icon = App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
                }
                _icon.SetSize(65, 65);
                App.UI.UIUtil.UpdateIconShow(_icon, info.id, info.type, info.count, false, _icon.gameObject, Enums.TipsTriggerType.RELEASE);
                _icon.SetGetNum(info.count);
                // The drag component is added only once per icon.
                if (_icon.GetComponent<UIDragScrollView>() == null)
                {
                    _icon.AddComponent<UIDragScrollView>();
                }
                _icon.isSelect = _isGeted;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_icon != null)
            {
                // Returning the icon and clearing the field makes the next RefreshList fetch a
                // fresh one.
                App.Cache.GameObjectPoolManager.ManualDropToCache<App.UI.CommonIcon>(_icon);
                _icon = null;
            }
            App.Activity.ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            App.Activity.ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
        }

        public override void OnEnable()
        {
            App.Activity.ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            App.Activity.ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
        }

        private void OnTargetUpdate(Dalnoro.App.Activity.PilePrizeInfo info)
        {
            if (_info != null && _info.Id == info.Id && _info.subId == info.subId)
            {
                RefreshStep();
            }
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            // The check matches on the definition id or the info Id, then applies the new _isGeted
            // to the icon if one is held.
            if ((_def != null && _def.id == id) || (_info != null && _info.Id == id))
            {
                RefreshStep();
                if (_icon != null)
                {
                    _icon.isSelect = _isGeted;
                }
            }
        }

        public override void Start()
        {
        }
    }
}
