/*
 * Drives the daily gift pile activity panel: a paid daily award button, a free claim button, the
 * award contents, the remaining time and a purchase counter. Init binds the activity, initialises
 * the nested award panel and draws everything. RefreshButton re-reads the player's data from
 * HotfixActivityManager into _data, which the per-second timer then reads. A paid purchase runs in
 * order: OnAwardButtonClick asks to join, OnJoinActivityEvent starts the channel payment for the
 * current award, and the OnPayRmb callback redraws the panel. The free button requests the award
 * directly, and the award event redraws the buttons.
 */
using System;
using Qingame.Utils;
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.Channel;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class ActivityDailyGiftPilePanel : IGameHotFixActivityPanelInterface
    {
        private ActivityDailyGiftPileAwardPanel _awardPanel;
        private GameObject _awardButton;
        private GameObject _awardFinish;
        private AwardIconList _awardGrid;
        private GameObject _freeButton;
        private GameObject _freeFinish;
        private AwardIconList _freeGrid;
        private UILabel _valueLabel;
        private CommonIcon _valueIcon;
        private UILabel _timeLabel;
        private UILabel _dayLabel;
        private UILabel _centerLabel;
        private UILabel _targetCostLabel;
        private UILabel _leftBuyLabel;

        /// <summary>
        /// Null until RefreshButton or a click handler fetches it; the timer does nothing while it
        /// is null.
        /// </summary>
        private ActivityDailyGiftPileData _data;
        private ActivityInfo _activityInfo;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _awardPanel = transform.Find("ActivityDailyGiftPileAwardPanel").AddComponent<HotfixItem>().InitAwake().panel as ActivityDailyGiftPileAwardPanel;
            _awardButton = transform.Find("AwardButton").gameObject;
            _awardFinish = transform.Find("AwardFinishSign").gameObject;
            // A second HotfixItem is added to this panel's own object to host the AwardIconList,
            // which is then pointed at the AwardGrid child by name.
            HotfixItem hotfixItem = transform.AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(AwardIconList).Name);
            _awardGrid = hotfixItem.panel as AwardIconList;
            _awardGrid.InitWithGridName("AwardGrid");
            _freeButton = transform.Find("FreeButton").gameObject;
            _freeFinish = transform.Find("FreeFinishSign").gameObject;
            // The free finish sign starts hidden, and RefreshButton keeps it hidden in both of its
            // branches.
            _freeFinish.gameObject.SetActive(false);
            _awardButton.gameObject.AddComponent<TimeLimitClickButton>().duration = 1;
            _freeButton.gameObject.AddComponent<TimeLimitClickButton>().duration = 1;
            this._timeLabel = this.transform.Find("TimeLabel").GetComponent<UILabel>();
            _valueLabel = transform.Find("ValueLabel/NumLabel").GetComponent<UILabel>();
            _targetCostLabel = transform.Find("AwardButton/TargetCostLabel").GetComponent<UILabel>();
            _leftBuyLabel = transform.Find("BuyLabel/Label").GetComponent<UILabel>();
            _valueIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("ValueLabel/Icon"));
            _centerLabel = transform.Find("CenterLabel").GetComponent<UILabel>();

        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            _activityInfo = info;
            _awardPanel.Init(info);
            _centerLabel.text = _activityInfo.definition.des;
            // RefreshButton must run before OnTimeSecond because it is what assigns _data; in the
            // other order the time label would stay unset until the next tick.
            RefreshButton();
            OnTimeSecond();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            HotfixActivityManager.activityDailyGiftPileHandler.OnGetActivityListInfo -= ActivityManager_OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= ActivityManager_OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent -= ActivityManager_OnGetActivityAwardEvent;
            HotfixActivityManager.activityDailyGiftPileHandler.OnPayRmb -= OnPayRmb;
            UIEventListener.Get(_awardButton).onClick -= OnAwardButtonClick;
            UIEventListener.Get(_freeButton).onClick -= OnFreeButtonClick;
            // Removes the once-per-second callback so a hidden panel stops rewriting the time
            // label.
            Tick.RemoveSecondsInvoke(OnTimeSecond);

        }

        public override void OnEnable()
        {
            HotfixActivityManager.activityDailyGiftPileHandler.OnGetActivityListInfo += ActivityManager_OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent += ActivityManager_OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent += ActivityManager_OnGetActivityAwardEvent;
            HotfixActivityManager.activityDailyGiftPileHandler.OnPayRmb += OnPayRmb;
            UIEventListener.Get(_awardButton).onClick += OnAwardButtonClick;
            UIEventListener.Get(_freeButton).onClick += OnFreeButtonClick;
            Tick.AddSecondsInvoke(OnTimeSecond);
        }

        private void OnTimeSecond()
        {
            if (_data != null)
            {
                TimeSpan sp = _data.StillTime();
                // Once the remaining time goes negative the data is told to refresh. The label
                // below still uses the value that was read before that call.
                if (sp.TotalSeconds < 0)
                {
                    _data.RefreshData();
                }
                // The custom TimeSpan format prints days, hours and minutes as two digits each,
                // with escaped literal characters between them. For example, 1 day 2 hours 5
                // minutes prints 01, 02 and 05.
                _timeLabel.text = sp.ToString(LangDefined.GetText("dd\\天hh\\时mm\\分"));
            }
        }

        private void ActivityManager_OnGetActivityAwardEvent(uint id, uint arg2, string arg3)
        {
            // Any award event for this activity redraws the buttons, whatever subId it carries.
            if (id == activityInfo.id)
            {
                RefreshButton();
            }
        }
        private void OnAwardButtonClick(GameObject go)
        {
            // Data is re-read on click so the decision uses the current state rather than the
            // state from the last refresh.
            _data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(activityInfo.id);
            if (_data != null && _data.IsAllowGetBuy())
            {
                // This only asks to join. Payment starts later, in OnJoinActivityEvent, once the
                // join is answered.
                ActivityManager.ReqJoinActivity(_data.currentAwardDef.id, _data.currentAwardDef.subId);
            }
        }

        private void OnFreeButtonClick(GameObject go)
        {
            _data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(activityInfo.id);
            if (_data != null && _data.IsAllowGetFree())
            {
                // The free award is claimed directly for the current award entry, and no payment
                // step follows.
                ActivityManager.ReqGetActivityAward(_data.currentAwardDef.id, _data.currentAwardDef.subId);
            }
        }

        private void ActivityManager_OnJoinActivityEvent(uint id, uint subId, string arg3, int? arg4)
        {
            if (id == activityInfo.id)
            {
                _data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(activityInfo.id);
                // Payment starts only when the joined subId is still the current award's subId, so
                // a join event for another entry sends nothing.
                if (_data.currentAwardDef.subId == subId)
                {
                    // The payment uses the same awardId that RefreshButton uses to look up the
                    // displayed price.
                    ChannelManager.PaySend(_data.currentAwardDef.awardId);
                }
            }
        }
        private void OnPayRmb(uint arg1, uint arg2)
        {
            // A completed payment refreshes the award panel, the buttons and the time label
            // together.
            RefreshUI();
        }

        private void ActivityManager_OnGetActivityListInfo()
        {
            RefreshUI();
        }

        private void RefreshUI()
        {
            _awardPanel.RefreshUI();
            RefreshButton();
            OnTimeSecond();
        }

        private void RefreshButton()
        {
            _data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(activityInfo.id);


            if (_data != null)
            {
                // The value label is shown beside a diamond property icon sized 40 by 40.
                _valueIcon.Init((byte)ItemType.Property, (uint)PropertyType.DIAMOND);
                _valueIcon.SetSize(40, 40);
                if (_data.IsAllowGetFree())
                {
                    _freeButton.SetActive(true);
                    _freeFinish.SetActive(false);
                }
                else
                {
                    _freeButton.SetActive(false);
                    _freeFinish.SetActive(false);
                }

                _valueLabel.text = _data.currentAwardDef.value.ToString();
                var definition = AwardDefined.GetInstance().GetAwardDefinition(_data.currentAwardDef.awardId);
                if (definition != null)
                {
                    _awardGrid.Init(definition.reward);
                    // The price is the first cost entry's count, formatted by PayDefined; a null
                    // or empty cost list shows the free text instead. A missing award definition
                    // only logs, and the grid and price label keep their previous contents.
                    if (definition.cost != null && definition.cost.Count > 0)
                    {
                        int cost = definition.cost[0].count;
                        _targetCostLabel.text = PayDefined.GetInstance().GetPriceDesByNum(cost);
                    }
                    else
                    {
                        _targetCostLabel.text = LangDefined.GetText("免费");
                    }

                }
                else
                {
                    Debugger.Log("daily gift no award:" + _data.currentAwardDef.awardId);
                }

                // When buying is not allowed, the button is swapped for the finish sign, whereas
                // the free button simply disappears.
                if (_data.IsAllowGetBuy())
                {
                    _awardButton.SetActive(true);
                    _awardFinish.SetActive(false);
                }
                else
                {
                    _awardButton.SetActive(false);
                    _awardFinish.SetActive(true);
                }
                Debugger.Log("RefreshButton:当前奖励" + _data.currentAwardDef.subId + "星期几:" + _data.currentAwardDef.realDay + "|真实subid:" + _data.currentDayDef.subId + "|真实天:" + _data.currentDayDef.day + "|后台的数据" + _data.dataGroup + "|前端的计算" + _data.realGroup + "|步骤" + activityInfo.step);
                // Remaining purchases are realDay minus the activity step, clamped at zero. With
                // realDay 7, step 3 shows 4/7 and step 9 shows 0/7.
                int realRemain = Mathf.Max(0, _data.currentDayDef.realDay - (int)activityInfo.step);

                _leftBuyLabel.text = realRemain + "/" + _data.currentDayDef.realDay;
            }
        }

        public override void Start()
        {
        }
    }
}
