/*
 * Shows one pile-prize reward row: an optional description, an optional progress bar, a scrollable
 * strip of award icons, a mask and an optional lock. Awake finds the children, places the scroll
 * view and lock panels just above the parent panel, and works out how many icons fit across the
 * view. Init stores the entry and carnival definition and then calls RefreshStep before
 * RefreshList, because RefreshStep sets the claimed flag that RefreshList puts on each icon. While
 * enabled, target updates and service pushes for this entry rerun RefreshStep; the icon list
 * itself is built only in Init.
 */
using System;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityTimeLimitBossSubItem3 : IGameHotFixItemInterface
    {
        /// <summary>
        /// Icons stay cached between Inits; the cache's OnDisable is called when this item is
        /// disabled.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);

        /// <summary>
        /// Number of icons that fit without scrolling. The default of 2 is replaced in Awake only
        /// when a parent UIPanel is found.
        /// </summary>
        private int _maxCount = 2;

        private UILabel _desLabel;

        private UIScrollView _sv;

        private UIGrid _grid;

        private UnityEngine.GameObject _mask;

        private UnityEngine.GameObject _lock;

        private UIProgressBar _bar;

        private UILabel _proLabel;

        private PilePrizeInfo _info;

        private ActivityCarnivalDefinition _def;

        /// <summary>
        /// Claimed state computed by IsGetAward in RefreshStep and copied to each icon's isSelect.
        /// </summary>
        private bool _isGeted;

        /// <summary>
        /// When set, the row is masked and locked unless the carnival privilege for _def.id is
        /// open.
        /// </summary>
        public bool super;

        public override void Awake()
        {
            // DesLabel, Lock and Bar are optional and null-checked; ScrollView, Grid and Mask are
            // required.
            UnityEngine.Transform transform = base.transform.Find("DesLabel");
            if (transform != null)
            {
                _desLabel = transform.GetComponent<UILabel>();
            }

            _sv = base.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _mask = base.transform.Find("Mask").gameObject;
            transform = base.transform.Find("Lock");
            if (transform != null)
            {
                _lock = transform.gameObject;
            }

            transform = base.transform.Find("Bar");
            if (transform != null)
            {
                _bar = transform.GetComponent<UIProgressBar>();
                _proLabel = transform.transform.Find("ProLabel").GetComponent<UILabel>();
            }

            // The scroll panel gets depth parent+1 and the lock panel parent+2, so the lock draws
            // over the icons. Both share the parent's sortingOrder.
            UIPanel parentPanel = base.transform.GetComponentInParent<UIPanel>();
            if (parentPanel != null)
            {
                UIPanel childPanel = _sv.GetComponent<UIPanel>();
                childPanel.addOrder = 4;
                childPanel.sortingOrder = parentPanel.sortingOrder;
                childPanel.depth = parentPanel.depth + 1;
                // The cast truncates: a 300-wide view with 70-wide cells gives 4.28, so 4.
                _maxCount = (int)(childPanel.GetViewSize().x / _grid.cellWidth);
                if (_lock != null)
                {
                    childPanel = _lock.GetComponent<UIPanel>();
                    if (childPanel != null)
                    {
                        childPanel.addOrder = 4;
                        childPanel.sortingOrder = parentPanel.sortingOrder;
                        childPanel.depth = parentPanel.depth + 2;
                    }
                }
            }
        }

        public void Init(PilePrizeInfo info, ActivityCarnivalDefinition def)
        {
            _info = info;
            _def = def;
            if (_desLabel != null)
            {
                _desLabel.text = _info.Definition.des;
            }

            RefreshStep();
            RefreshList();
        }

        /// <summary>
        /// GetLimit must return at least two values: a claim count and a flag that is 1 when the
        /// count is capped. A capped entry is claimed once getTimes reaches the cap. Otherwise, if
        /// additional is nonzero, the row counts as claimed when getTimes is at least CurrentStep /
        /// additional + 1 (integer division). Example: step 250 and additional 100 need 3 claims,
        /// so 3 counts as claimed and 2 does not. In all other cases it returns false.
        /// </summary>
        private bool IsGetAward()
        {
            int[] limit = _info.Definition.GetLimit();
            int limitTimes = limit[0];
            bool isLimited = limit[1] == 1;
            bool result = false;
            int getTimes = _info.getTimes;
            if (isLimited && getTimes >= limitTimes)
            {
                result = true;
            }
            else if (_info.Definition.additional != 0)
            {
                long needTimes = _info.CurrentStep / _info.Definition.additional + 1;
                if (getTimes >= needTimes)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        private void RefreshStep()
        {
            _isGeted = IsGetAward();
            if (_bar != null)
            {
                long current = 0L;
                long max = 0L;
                ActivityManager.activityPilePrizeHandler.GetActivityStep(_info, ref current, ref max);
                _proLabel.text = current.ToString() + "/" + max.ToString();
                _bar.value = (float)current / (float)max;
                // For repeating entries that are already claimed, the bar is shown full at
                // stepMax/stepMax instead of the handler's progress.
                if (_info.Definition.isRound && _info.Definition.additional != 0 && _isGeted)
                {
                    _proLabel.text = _info.Definition.stepMax.ToString() + "/" + _info.Definition.stepMax.ToString();
                    _bar.value = 1f;
                }
            }

            // The mask covers the row until its step is complete.
            if (!_info.IsStepComplete)
            {
                _mask.SetActive(value: true);
            }
            else
            {
                _mask.SetActive(value: false);
            }

            // In super mode a closed privilege forces the mask on and shows the lock, even for a
            // completed step.
            if (super)
            {
                if (ActivityManager.activityCarnival.IsOpenPrivilege(_def.id))
                {
                    if (_lock != null)
                    {
                        _lock.SetActive(value: false);
                    }
                }
                else
                {
                    _mask.SetActive(value: true);
                    if (_lock != null)
                    {
                        _lock.SetActive(value: true);
                    }
                }
            }
            else if (_lock != null)
            {
                _lock.SetActive(value: false);
            }
        }

        /// <summary>
        /// Grows the icon cache one icon per award and adds TwoDragScrollView only once per icon.
        /// Icons past the award count are hidden. When more icons than _maxCount are shown, the
        /// strip is left-aligned so it can scroll; otherwise it is centered.
        /// </summary>
        private void RefreshList()
        {
            int count = 0;
            System.Collections.Generic.List<AwardInfoDefinition> list = _info.Definition.getList.list;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    AwardInfoDefinition awardInfoDefinition = list[i];
                    CommonIcon commonIcon;
                    if (count >= _iconList.Count)
                    {
                        CommonIcon item = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(item);
                    }

                    commonIcon = _iconList[count];
                    commonIcon.gameObject.SetActive(value: true);
                    if (commonIcon.GetComponent<TwoDragScrollView>() == null)
                    {
                        commonIcon.AddComponent<TwoDragScrollView>();
                    }

                    commonIcon.SetSize(65, 65);
                    UIUtil.UpdateIconShow(commonIcon, awardInfoDefinition.id, awardInfoDefinition.type, awardInfoDefinition.count, isShowBetter: false, commonIcon.gameObject);
                    commonIcon.SetGetNum(awardInfoDefinition.count);
                    count++;
                    commonIcon.isSelect = _isGeted;
                }
            }

            if (count > _maxCount)
            {
                _sv.contentPivot = UIWidget.Pivot.Left;
            }
            else
            {
                _sv.contentPivot = UIWidget.Pivot.Center;
            }

            System.Collections.Generic.List<CommonIcon> icons = _iconList.GetList();
            for (int j = count; j < icons.Count; j++)
            {
                CommonIcon icon = icons[j];
                if (icon != null && icon.gameObject != null)
                {
                    icon.gameObject.SetActive(value: false);
                }
            }

            _grid.Reposition();
            _sv.ResetPosition();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            _iconList.OnDisable();
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
        }

        public override void OnEnable()
        {
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
        }

        /// <summary>
        /// Only updates addressed to this row's Id and subId trigger a refresh.
        /// </summary>
        private void OnTargetUpdate(PilePrizeInfo info)
        {
            if (_info != null && _info.Id == info.Id && _info.subId == info.subId)
            {
                RefreshStep();
            }
        }

        /// <summary>
        /// Reacts to pushes for either the carnival definition or the entry id. It refreshes the
        /// step state and re-marks only active icons, without rebuilding the icon list.
        /// </summary>
        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            if ((_def != null && _def.id == id) || (_info != null && _info.Id == id))
            {
                RefreshStep();
                System.Collections.Generic.List<CommonIcon> list = _iconList.GetList();
                for (int i = 0; i < list.Count; i++)
                {
                    CommonIcon commonIcon = list[i];
                    if (commonIcon != null && commonIcon.gameObject != null && commonIcon.gameObject.activeSelf)
                    {
                        commonIcon.isSelect = _isGeted;
                    }
                }
            }
        }

        public override void Start()
        {
        }
    }
}
