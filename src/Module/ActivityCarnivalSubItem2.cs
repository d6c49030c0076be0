/*
 * Shows one pile-prize step of a carnival row: a description with capped progress, a mask, an
 * optional lock, and a scrollable grid of award icons. Init stores the info and definition.
 * RefreshStep then sets the state and _isGeted, and RefreshList, which builds the icons, reads
 * that flag. While the panel is enabled, matching pile-prize target updates and activity pushes
 * redraw the state.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class ActivityCarnivalSubItem2 : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        /// <summary>
        /// 是否为优惠版
        /// </summary>
        public bool super;

        private UILabel _desLabel;
        private UIScrollView _sv;
        private UIGrid _grid;

        private GameObject _mask;
        private GameObject _lock;

        //对应的任务信息
        private App.Activity.PilePrizeInfo _info;

        private App.Cache.ListCache<App.UI.CommonIcon> _iconList = new App.Cache.ListCache<App.UI.CommonIcon>();
        private Defined.ActivityCarnivalDefinition _def;
        /// <summary>
        /// This default is kept when Awake finds no parent UIPanel; otherwise it becomes the number
        /// of whole grid cells that fit across the scroll view.
        /// </summary>
        private int _maxCount = 3;

        //是否已领取
        private bool _isGeted;

        public override void Awake()
        {
            Transform desLabelTf = transform.Find("DesLabel");
            if (desLabelTf != null)
            {
                _desLabel = desLabelTf.GetComponent<UILabel>();
            }
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _mask = transform.Find("Mask").gameObject;

            Transform lockTf = transform.Find("Lock");
            if (lockTf != null)
            {
                _lock = lockTf.gameObject;
            }

            UIPanel up = transform.GetComponentInParent<UIPanel>();
            if (up != null)
            {
                UIPanel pan = _sv.GetComponent<UIPanel>();
                pan.addOrder = 3;
                // The inner scroll panel takes the parent's sorting order and a depth one higher,
                // so in NGUI it draws above the row it sits in.
                pan.sortingOrder = up.sortingOrder;
                pan.depth = up.depth + 1;

                // The cast truncates: a view 300 wide with cells 80 wide gives 3.75, and so 3.
                _maxCount = (int)(pan.GetViewSize().x / _grid.cellWidth);
            }
        }

        public void Init(App.Activity.PilePrizeInfo info, Defined.ActivityCarnivalDefinition def)
        {
            _info = info;
            _def = def;
            // RefreshStep must run first, because RefreshList marks each icon with the _isGeted
            // value it computes.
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
                long curValue = _info.CurrentStep;
                // The shown progress is capped at stepMax: a current step of 12 with stepMax 10
                // shows des(10).
                if (curValue > _info.Definition.stepMax)
                {
                    curValue = _info.Definition.stepMax;
                }
                _desLabel.text = string.Format("{0}({1})", _info.Definition.des, curValue);
            }
            // An incomplete step is masked and never counts as claimed; a complete step is
            // unmasked and counts as claimed only if hasGetAward is set.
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
                // A super panel without the privilege for _def.id stays masked even when its step
                // is complete, and _isGeted keeps its value, so super panels need a non-null
                // definition.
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
                // A normal panel never shows the lock.
                if (_lock != null) _lock.SetActive(false);
            }
        }

        /// <summary>
        /// 刷新奖励列表
        /// </summary>
        private void RefreshList()
        {
            int iconCount = 0;
            List<Defined.AwardInfoDefinition> infoList = _info.Definition.getList.list;
            UIScrollView group = transform.GetComponentInParent<UIScrollView>();
            if (infoList != null)
            {
                for (int i = 0; i < infoList.Count; ++i)
                {
                    Defined.AwardInfoDefinition info = infoList[i];
                    // The cache only grows: icons are created when this list is longer than any
                    // earlier one, and reused otherwise.
                    if (iconCount >= _iconList.Count)
                    {
                        App.UI.CommonIcon icon = App.Cache.GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(icon);
                    }
                    App.UI.CommonIcon scroll = _iconList[iconCount];
                    scroll.gameObject.SetActive(true);
                    UIDragScrollView _uiDrag = scroll.GetComponent<UIDragScrollView>();
                    if (_uiDrag == null)
                    {
                        _uiDrag = scroll.AddComponent<UIDragScrollView>();
                    }
                    // When every award fits in the view, drags go to the outer scroll view so the
                    // row moves with the list. With _maxCount 3, two awards use the outer view and
                    // five use this item's own.
                    if (group != null && _maxCount >= infoList.Count)
                    {
                        _uiDrag.scrollView = group;
                    }
                    else
                    {
                        _uiDrag.scrollView = _sv;
                    }
                    scroll.SetSize(65, 65);
                    App.UI.UIUtil.UpdateIconShow(scroll, info.id, info.type, info.count, false, scroll.gameObject, Enums.TipsTriggerType.RELEASE);
                    scroll.SetGetNum(info.count);
                    ++iconCount;

                    scroll.isSelect = _isGeted;
                }
            }
            List<App.UI.CommonIcon> iconList = _iconList.GetList();
            // Icons left over from a longer earlier list are hidden rather than destroyed, so they
            // can be reused.
            for (int i = iconCount; i < iconList.Count; ++i)
            {
                App.UI.CommonIcon icon = iconList[i];
                if (icon != null && icon.gameObject != null)
                {
                    icon.gameObject.SetActive(false);
                }
            }
            // The grid is laid out again before the scroll view resets, so the reset sees the new
            // icon positions.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            _iconList.OnDisable();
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
            // Both Id and subId must match, so entries that share an Id but differ in subId are
            // told apart; only the mask, lock and label are redrawn here.
            if (_info != null && _info.Id == info.Id && _info.subId == info.subId)
            {
                RefreshStep();
            }
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            // The check matches either the definition id, which super panels also use for the
            // privilege check, or the info's Id. After the redraw, the selection of every visible
            // icon follows the new _isGeted.
            if ((_def != null && _def.id == id) || (_info != null && _info.Id == id))
            {
                RefreshStep();
                List<App.UI.CommonIcon> iconList = _iconList.GetList();
                for (int i = 0; i < iconList.Count; ++i)
                {
                    App.UI.CommonIcon icon = iconList[i];
                    if (icon != null && icon.gameObject != null && icon.gameObject.activeSelf)
                    {
                        icon.isSelect = _isGeted;
                    }
                }
            }
        }

        public override void Start()
        {
        }
    }
}
