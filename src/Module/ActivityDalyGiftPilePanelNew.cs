/*
 * Scroll-list version of the daily gift pile panel, with one list row per day entry and a separate
 * big award box showing a purchase-step counter. Init fetches the player's data once into _data.
 * RefreshAll then splits the activity's child definitions into list rows (type 1) and the big
 * award definition (type 3), and fills the scroll view, time label and big award box. The box
 * redraws on list info, payment, award and push events. Clicking it either claims the award or
 * opens a preview. The fields are protected so a subclass's Awake can assign them.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityDalyGiftPilePanelNew : IGameHotFixActivityPanelInterface
    {
        protected PrefabMount _perfabMount;
        protected GameObject _activityDayGiftPileItemNew;
        protected HotfixCurrencyLoopScrollView _sv;
        protected UILabel _timeLabel;
        protected UILabel _desLabel;
        protected ToggleButton _boxShow;
        protected UILabel _stepLabel;
        protected GameObject helpBtn;
        protected ActivityDailyGiftPileData _data;
        protected ActivityDailyGiftPileDefinition _bigAwardDef;
        public override void Awake()
        {
            _perfabMount = transform.GetComponent<PrefabMount>();
            _activityDayGiftPileItemNew = _perfabMount.GetGameObject("ActivityDayGiftPileItemNew");
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            // Cell size and items per line are copied from the UIGrid under ScrollView, so the
            // loop scroll view follows the prefab's layout.
            _sv.ConfigScrollView(_activityDayGiftPileItemNew, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine, true);
            _stepLabel = transform.Find("Panel/bigAwardStepLabel").GetComponent<UILabel>();
            _boxShow = transform.Find("Panel/bigAwardStepLabel/BoxShow").GetComponent<ToggleButton>();
            helpBtn = transform.Find("HelpBtn").gameObject;
        }

        public override void Init(ActivityInfo info)
        {
            _desLabel.text = info.definition.des;
            _data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(info.id);
            RefreshAll(info);
        }
        void RefreshAll(ActivityInfo info)
        {
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            // Definitions of any other type are neither listed nor kept. If several type 3 entries
            // exist, the last one wins.
            foreach (var baseChildActivityDefinition in info.definition.childList)
            {
                ActivityDailyGiftPileDefinition definition = baseChildActivityDefinition as ActivityDailyGiftPileDefinition;
                if (definition.type == 1)
                {
                    HotfixCurrencyLoopBaseInfo hotfixInfo = new HotfixCurrencyLoopBaseInfo();
                    hotfixInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    // Each row receives its definition through the extended dictionary under the
                    // key "def".
                    hotfixInfo.hotfixExtendedDict["def"] = definition;
                    infos.Add(hotfixInfo);
                }
                else if (definition.type == 3)
                {
                    _bigAwardDef = definition;
                }
            }
            _sv.Init(infos);
            RefreshTime();
            RefreshBigAward();
        }
        public void RefreshBigAward()
        {
            // Shows step over required days; for example, step 5 with realDay 7 reads 5/7.
            _stepLabel.text = string.Format("{0}/{1}", activityInfo.step, _bigAwardDef.realDay);
            _boxShow.selected = _data.HasGetAward(_bigAwardDef.subId);
            // This local transform names the box's effect child and hides the component's own
            // transform for the rest of the method.
            var transform = _boxShow.transform.Find("box/Effect");
            if (transform != null)
            {
                // The effect and the box's tweeners switch on only once step reaches realDay.
                // GetComponentsInChildren without includeInactive skips tweeners on inactive
                // children.
                transform.gameObject.SetActive(activityInfo.step >= _bigAwardDef.realDay);
            }
            UITweener[] tweeners = _boxShow.transform.GetComponentsInChildren<UITweener>();
            if (tweeners != null && tweeners.Length > 0)
            {
                foreach (var tweener in tweeners)
                {
                    tweener.enabled = activityInfo.step >= _bigAwardDef.realDay;
                }
            }
        }
        public override void ActivityListInfoToReset()
        {
        }
        public void RefreshTime()
        {
            if (_data != null)
            {
                TimeSpan sp = _data.StillTime();
                // As in the per-second timer: a negative remaining time triggers a refresh, but
                // the label shows the value read before it.
                if (sp.TotalSeconds < 0)
                {
                    _data.RefreshData();
                }
                _timeLabel.text = sp.ToString(LangDefined.GetText("dd\\天hh\\时mm\\分"));
            }
        }

        public override void OnEnable()
        {
            HotfixActivityManager.activityDailyGiftPileHandler.OnGetActivityListInfo += ActivityManager_OnGetActivityListInfo;
            HotfixActivityManager.activityDailyGiftPileHandler.OnPayRmb += OnPayRmb;
            ActivityManager.OnGetActivityAwardEvent += ActivityManager_OnGetActivityAwardEvent;
            UIEventListener.Get(_boxShow).onClick += OnClickBigAward;
            UIEventListener.Get(helpBtn).onClick += OnClickHelp;
            // The listener is registered by this exact event name, and OnDisable must remove it
            // with the same name.
            HotfixEventUtil.AddEventListener("ActivitDailyGiftPilePush", OnActivityPush);
            Tick.AddSecondsInvoke(RefreshTime);
        }


        public override void OnDisable()
        {
            HotfixActivityManager.activityDailyGiftPileHandler.OnGetActivityListInfo -= ActivityManager_OnGetActivityListInfo;
            HotfixActivityManager.activityDailyGiftPileHandler.OnPayRmb -= OnPayRmb;
            HotfixEventUtil.RemoveEventListener("ActivitDailyGiftPilePush", OnActivityPush);
            ActivityManager.OnGetActivityAwardEvent -= ActivityManager_OnGetActivityAwardEvent;
            UIEventListener.Get(_boxShow).onClick -= OnClickBigAward;
            UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        private void OnClickHelp(GameObject go)
        {
            UIManager.ShowModule("DesPanel", new string[] { activityInfo.definition.name, activityInfo.definition.des });
        }

        private void OnActivityPush(object obj)
        {
            // This local holds the pushed object and shadows the panel's own activityInfo, which
            // is read as this.activityInfo. Pushes for other activities, or of other types, are
            // ignored.
            ActivityInfo activityInfo = obj as ActivityInfo;
            if (activityInfo != null && activityInfo.id == this.activityInfo.id)
            {
                RefreshBigAward();
            }
        }

        private void OnClickBigAward(GameObject go)
        {
            // Does nothing when no data exists; otherwise it claims directly when CanGetExtraAward
            // allows, or else opens a preview.
            ActivityDailyGiftPileData data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(_bigAwardDef.id);
            if (data != null)
            {
                bool hasGet = data.HasGetAward(_bigAwardDef.subId);
                AwardPreviewInfo info = new AwardPreviewInfo();
                if (hasGet)
                {
                    info.desText = LangDefined.GetText("奖励已领取");
                }
                else if (data.CanGetExtraAward(_bigAwardDef.subId))
                {
                    ActivityManager.ReqGetActivityAward(_bigAwardDef.id, _bigAwardDef.subId);
                    return;
                }
                else
                {
                    info.desText = string.Format(LangDefined.GetText("购买{0}天可领取奖励"), _bigAwardDef.realDay);
                }
                info.hasGetAward = hasGet;
                info.canGetAward = false;
                info.titleText = LangDefined.GetText("累计购买奖励");
                info.list = _bigAwardDef.getAwards.list;
                UIManager.ShowModule("AwardPreviewPanel", info);
            }
        }

        private void ActivityManager_OnGetActivityListInfo()
        {
            // RefreshBigAward first runs with the current _bigAwardDef. RefreshAll then rebuilds
            // the list, reassigns _bigAwardDef and redraws the box again. _data keeps the instance
            // fetched in Init.
            RefreshBigAward();
            RefreshAll(activityInfo);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }
        private void OnPayRmb(uint arg1, uint arg2)
        {
            RefreshBigAward();
        }

        private void ActivityManager_OnGetActivityAwardEvent(uint arg1, uint arg2, string arg3)
        {
            // Redraws on every award event without checking the id.
            RefreshBigAward();
        }
    }
}
