/*
 * Renders one reward tier: an optional description, an optional progress bar, a row of reward
 * icons, a mask and an optional lock. Awake finds the children and layers the scroll view's panel,
 * and the lock's panel, above the enclosing UIPanel. It also works out how many icons fit across
 * the view. Init stores the prize info and definition and runs RefreshStep before RefreshList,
 * because RefreshList marks icons with the claimed state that RefreshStep computes. While enabled,
 * target updates and server activity pushes for the matching IDs re-run RefreshStep. OnDisable
 * removes both handlers and releases the pooled icons.
 */
#region using

using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

#endregion

namespace Dalnoro.Module {
    public class ActivityTimeLimitBossSubItem2 : Hotfix.IGameHotFixItemInterface {
        /// <summary>
        /// Pooled icons are reused across refreshes; entries beyond the current reward count are
        /// hidden rather than destroyed.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();


        UILabel _desLabel;
        UIScrollView _sv;
        UIGrid _grid;
        GameObject _mask;
        GameObject _lock;

        UIProgressBar _bar;
        UILabel _proLabel;


        PilePrizeInfo _info;
        ActivityCarnivalDefinition _def;

        public bool super = false;

        /// <summary>
        /// Number of icons that fit in the viewport. It stays at 2 unless Awake finds an enclosing
        /// UIPanel, and it decides how the row is pivoted.
        /// </summary>
        private int _maxCount = 2;
        /// <summary>
        /// Cached result of IsGetAward, shared by RefreshList and the push handler so the icons
        /// show the same claimed state as the step display.
        /// </summary>
        private bool _isGeted = false;

        public override void Awake() {
            var _t = transform.Find("DesLabel");
            if (_t != null)
                _desLabel = _t.GetComponent<UILabel>();
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _mask = transform.Find("Mask").gameObject;
            _t = transform.Find("Lock");
            if (_t != null)
                _lock = _t.gameObject;
            _t = transform.Find("Bar");
            if (_t != null) {
                _bar = _t.GetComponent<UIProgressBar>();
                _proLabel = _t.transform.Find("ProLabel").GetComponent<UILabel>();
            }

            // The scroll view panel gets depth +1 and the lock panel +2, with the same sorting
            // order, so the lock draws over the icons and both draw over the parent.
            var tmpPanel = transform.GetComponentInParent<UIPanel>();
            if (tmpPanel != null) {
                var panel = _sv.GetComponent<UIPanel>();
                panel.addOrder = 4;
                panel.sortingOrder = tmpPanel.sortingOrder;
                panel.depth = tmpPanel.depth + 1;
                // Integer truncation of view width over cell width, e.g. a 300-wide view with
                // 80-wide cells gives 3.
                _maxCount = (int)(panel.GetViewSize().x / _grid.cellWidth);
                if (_lock != null) {
                    panel = _lock.GetComponent<UIPanel>();
                    if (panel != null) {
                        panel.addOrder = 4;
                        panel.sortingOrder = tmpPanel.sortingOrder;
                        panel.depth = tmpPanel.depth + 2;
                    }
                }
            }
        }

        public void Init(PilePrizeInfo info, ActivityCarnivalDefinition def) {
            _info = info;
            _def = def;
            if (_desLabel != null)
                _desLabel.text = _info.Definition.des;
            RefreshStep();
            RefreshList();
        }

        /// <summary>
        /// Returns true when the reward counts as claimed. limitInfo[0] is a claim cap that applies
        /// only when limitInfo[1] is 1. Otherwise a nonzero additional allows one claim per
        /// additional steps plus one. For example, additional 100 and step 250 give 250/100+1 = 3
        /// claims, so getTimes 3 returns true. A zero additional with the cap unmet returns false.
        /// </summary>
        private bool IsGetAward() {
            var limitInfo = _info.Definition.GetLimit();
            var limit_limit = limitInfo[0];
            var limit_is_count = limitInfo[1] == 1;
            var bub = false;
            int count = _info.getTimes;
            if (limit_is_count && count >= limit_limit) //限制领取量满足
            {
                bub = true;
            } else {
                if (_info.Definition.additional != 0) {
                    //可循环領獎
                    var step = _info.CurrentStep;
                    long canTimes = step / _info.Definition.additional + 1;
                    if (count >= canTimes) //領取資格
                    {
                        bub = true;
                    } else {
                        bub = false;
                    }
                }
            }

            return bub;
        }

        /// <summary>
        /// Updates _isGeted, the progress text and bar, the mask, and the lock, in that order.
        /// </summary>
        private void RefreshStep() {
            _isGeted = IsGetAward();
            if (_bar != null) {
                long current = 0;
                long max = 0;
                // The handler fills current and max by reference; e.g. 30 and 120 give "30/120"
                // and a bar value of 0.25.
                ActivityManager.activityPilePrizeHandler.GetActivityStep(_info, ref current, ref max);
                _proLabel.text = current.ToString() + "/" + max.ToString();
                _bar.value = current / (float)max;

                // For round-based tiers with a repeat interval, a claimed state overrides the live
                // values with a full stepMax/stepMax bar.
                if (_info.Definition.isRound && _info.Definition.additional != 0 && _isGeted) {
                    _proLabel.text = _info.Definition.stepMax.ToString() + "/" + _info.Definition.stepMax.ToString();
                    _bar.value = 1;
                }
            }

            // The mask covers the row until the step is complete.
            if (!_info.IsStepComplete) {
                _mask.SetActive(true);
            } else {
                _mask.SetActive(false);
            }

            // A super row without the open privilege is masked and locked even when its step is
            // complete; a normal row never shows the lock.
            if (super) {
                if (ActivityManager.activityCarnival.IsOpenPrivilege(_def.id)) {
                    if (_lock != null)
                        _lock.SetActive(false);
                } else {
                    _mask.SetActive(true);
                    if (_lock != null)
                        _lock.SetActive(true);
                }
            } else {
                if (_lock != null)
                    _lock.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the icon row from the definition's reward list, growing the pool as needed, then
        /// re-lays out the grid.
        /// </summary>
        private void RefreshList() {
            var _count = 0;
            var infoList = _info.Definition.getList.list;


            if (infoList != null)
                for (int i = 0; i < infoList.Count; i++) {
                    var award = infoList[i];
                    CommonIcon icon;
                    // The pool grows by one only when every existing icon is already in use for
                    // this pass.
                    if (_count >= _iconList.Count) {
                        var tmp_iconItem = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(tmp_iconItem);
                    }

                    icon = _iconList[_count];
                    icon.gameObject.SetActive(true);
                    // Adds the drag forwarding component only once per pooled icon.
                    if (icon.GetComponent<TwoDragScrollView>() == null)
                        icon.AddComponent<TwoDragScrollView>();
                    icon.SetSize(65, 65);
                    App.UI.UIUtil.UpdateIconShow(icon, award.id, award.type, award.count, false, icon.gameObject,
                        TipsTriggerType.Click, 2);
                    icon.SetGetNum(award.count);
                    _count++;
                    // Each icon shows the claimed state computed by the preceding RefreshStep.
                    icon.isSelect = _isGeted;
                }

            // More icons than fit are anchored to the left so the row scrolls from its start;
            // fewer are centered.
            if (_count > _maxCount) {
                _sv.contentPivot = UIWidget.Pivot.Left;
            } else {
                _sv.contentPivot = UIWidget.Pivot.Center;
            }

            var icons = _iconList.GetList();
            // Hides the pooled icons left over from a previous, longer reward list.
            for (int i = _count; i < icons.Count; i++) {
                var icon = icons[i];
                if (icon != null) {
                    if (icon.gameObject != null) {
                        icon.gameObject.SetActive(false);
                    }
                }
            }

            // The grid must be repositioned before the scroll view reset so the reset measures the
            // new layout.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        public override void OnDestory() { }

        /// <summary>
        /// Unsubscribing here pairs with OnEnable so a disabled row receives no updates.
        /// </summary>
        public override void OnDisable() {
            _iconList.OnDisable();
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
        }

        public override void OnEnable() {
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
        }

        /// <summary>
        /// Matches on both Id and subId, since several tiers can share an activity Id. Only the
        /// step display is refreshed, not the icons.
        /// </summary>
        private void OnTargetUpdate(PilePrizeInfo info) {
            if (_info != null && _info.Id == info.Id && _info.subId == info.subId) {
                RefreshStep();
            }
        }

        /// <summary>
        /// _def is read before any null check, so Init must have run before this handler fires.
        /// </summary>
        private void OnServicePushActivityChange(uint id, bool arg2) {
            if (_def.id == id || (_info != null && _info.Id == id)) {
                RefreshStep();
                // Only active icons are updated; hidden pool entries keep their stale flag until
                // RefreshList reuses them.
                var icons = _iconList.GetList();
                for (int i = 0; i < icons.Count; i++) {
                    var icon = icons[i];
                    if (icon != null) {
                        if (icon.gameObject != null && icon.gameObject.activeSelf) {
                            icon.isSelect = _isGeted;
                        }
                    }
                }
            }
        }

        public override void Start() { }
    }
}
