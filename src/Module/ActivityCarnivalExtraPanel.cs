/*
 * Shows a carnival privilege activity: a scrolling list of reward rows, a buy button or an
 * activated sign, and a countdown label refreshed once a second. Awake binds the child widgets and
 * sets up the looping list, and Init then fills everything from the inherited activityInfo. Each
 * row pairs a child definition of the current sequence with pile-prize progress taken from its
 * related activity. A purchase runs in two steps: the confirm alert sends a join request and sets
 * _isWaitBuy, and only the matching join callback sends the payment for the first child's award.
 * OnDisable removes the tick and every handler it added.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Qingame.Utils;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityCarnivalExtraPanel : IGameHotFixActivityPanelInterface
    {
        private UILabel _desLabel;
        private UILabel _timeLabel;
        private GameObject _buyButton;
        private UILabel _costLabel;
        private GameObject _activation;
        private HotfixCurrencyLoopScrollView _sv;
        private PrefabMount _prefabMount;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _buyButton = transform.Find("BuyButton").gameObject;
            _costLabel = _buyButton.transform.Find("Label").GetComponent<UILabel>();
            _activation = transform.Find("HasGetSign").gameObject;
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            GameObject item = _prefabMount.GetGameObject("ActivityCarnivalExtraItem");
            UIGrid grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // A grid with a nonzero maxPerLine supplies the cell size and column count; otherwise
            // the list falls back to one column of 240 by 130 cells.
            if (grid != null && grid.maxPerLine != 0)
            {
                _sv.ConfigScrollView(item, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine, false);
            }
            else
            {
                _sv.ConfigScrollView(item, ArrangeDirection.Vertical, 240, 130, 0, 1, false);
            }
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            // Clearing the flag here means a join callback left over from an earlier opening of
            // the panel cannot start a payment.
            _isWaitBuy = false;
            _desLabel.text = activityInfo.definition.des;
            RefreshList();
            RefreshStare();
            RefreshTime();
            // Removing the handler before adding it keeps repeated Init calls from ticking
            // SecondsInvoke twice per second.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        private void RefreshList()
        {
            // sInfoList is cached for the current relatedId, so consecutive children with the same
            // relatedId share one lookup: relatedIds 7, 7, 9 cost two lookups.
            List<PilePrizeInfo> sInfoList = null;
            uint relatedId = 0;
            List<BaseChildActivityDefinition> defList = activityInfo.definition.childList;
            string sequence = ActivityRewardShowUtil.GetSequence(activityInfo).ToString();
            // Only children whose passHotData matches the activity's current sequence become rows.
            defList = defList.FindAll(x => { return ActivityRewardShowUtil.IsEqualSequce(sequence, x.passHotData); });
            var list = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < defList.Count; i++)
            {
                var def = defList[i] as ActivityCarnivalDefinition;
                if (sInfoList == null || relatedId != def.relatedId)
                {
                    relatedId = def.relatedId;
                    var info = ActivityManager.GetActivityInfo(def.relatedId);
                    if (info == null)
                    {
                        // Each failed lookup ends the loop, and the rows collected so far are
                        // still passed to _sv.Init below.
                        break;
                    }

                    if(info.definition.type != "pilePrize")
                    {
                        break;
                    }

                    sInfoList = ActivityManager.activityPilePrizeHandler.GetListById(info);
                    if(sInfoList == null)
                    {
                        break;
                    }
                }

                // Each row stores its definition under "def". It stores pile-prize info under
                // "superInfo" only when an entry's subId equals the row's superSubId, so rows
                // without a match lack that key.
                var ii = new HotfixCurrencyLoopBaseInfo();
                ii.hotfixExtendedDict = new Dictionary<string, System.Object>();
                ii.hotfixExtendedDict["def"] = def;
                var sInfo = sInfoList.Find(p => { return p.subId == def.superSubId; });
                if (sInfo != null)
                {
                    ii.hotfixExtendedDict["superInfo"] = sInfo;
                }
                list.Add(ii);
            }
            _sv.Init(list);
        }

        private void RefreshStare()
        {
            // The first child is treated as the purchasable item, and its awardId keys both the
            // award and the pay definition. The three outcomes are: activated (sign shown),
            // buyable (button shown with a price for the country code), or no award definition
            // (both hidden).
            var child = activityInfo.definition.childList[0] as ActivityCarnivalDefinition;
            var def = AwardDefined.GetInstance().GetAwardDefinition(child.awardId);
            if (def != null)
            {
                if (ActivityManager.activityCarnival.IsOpenPrivilege(activityInfo.id))
                {
                    _buyButton.SetActive(false);
                    _activation.SetActive(true);
                }
                else
                {
                    _buyButton.SetActive(true);
                    _activation.SetActive(false);
                    _costLabel.text = PayDefined.GetInstance().GetPayConvertShow(Channel.ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(child.awardId));
                }
            }
            else
            {
                _buyButton.SetActive(false);
                _activation.SetActive(false);
            }
        }

        private void SecondsInvoke()
        {
            RefreshTime();
        }

        private void RefreshTime()
        {
            // When the returned flag is false the standard activity time text is shown; when it is
            // true, a countdown to the returned time is shown.
            var e = HotActivityCarnivalHandler.GetEndTime(activityInfo, out var c);
            if (!c)
            {
                ActivityManager.GetActivityTimeDes(out var s, activityInfo, true);
                _timeLabel.text = s;
            }
            else
            {
                var span = e - App.TimeDate.TimeManager.GetServerLocalDateTime();
                // The cast truncates, so 0.9 seconds left already shows the ended text. A span of
                // 1 day 2 h 30 min 59 s displays as 1, 2, 30.
                if ((int)span.TotalSeconds > 0)
                {
                    _timeLabel.text = string.Format(LangDefined.GetText("重置时时间:{0}天{1}小时{2}分"), span.Days, span.Hours, span.Minutes);
                }
                else
                {
                    _timeLabel.text = LangDefined.GetText("活动已结束");
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            // OnJoinActivity is subscribed in the confirm callback rather than in OnEnable, so it
            // has to be removed here as well.
            UIEventListener.Get(_buyButton).onClick -= OnBuyClick;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyButton).onClick += OnBuyClick;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            if (activityInfo.id == id)
            {
                RefreshStare();
                _sv.UpdateAllItem();
            }
        }

        /// <summary>
        /// Starting at MinValue lets the first click pass the 5-second throttle. The value is
        /// stamped only when the alert is confirmed, so cancelling the alert does not start the
        /// throttle.
        /// </summary>
        private DateTime _lastClickTime = DateTime.MinValue;
        private void OnBuyClick(GameObject go)
        {
            if(ActivityManager.activityCarnival.IsOpenPrivilege(activityInfo.id))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已激活"),1);
                return;
            }

            double interval = (App.TimeDate.TimeManager.GetServerLocalDateTime() - _lastClickTime).TotalSeconds;
            if (interval < 5)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("购买过于频繁"),1);
                return;
            }


            // The confirm text counts days to the reset when the flag is set, days to the end when
            // the end time is bounded, and gives the plain question when it is MinValue or
            // MaxValue. Days truncates, so 2 days 20 hours reads as 2.
            DateTime endTime = HotActivityCarnivalHandler.GetEndTime(activityInfo, out var isReset);
            string text = null;
            if(isReset)
            {
                TimeSpan span = endTime - App.TimeDate.TimeManager.GetServerLocalDateTime();
                text = string.Format(LangDefined.GetText("距离活动重置还剩{0}天，是否确认购买"),span.Days);
            }
            else
            {
                if(endTime != DateTime.MinValue && endTime != DateTime.MaxValue)
                {
                    TimeSpan span = endTime - App.TimeDate.TimeManager.GetServerLocalDateTime();
                    text = string.Format(LangDefined.GetText("距离活动结束还剩{0}天，是否确认购买"), span.Days);
                }
                else
                {
                    text = LangDefined.GetText("是否确认购买");
                }
            }
            UIManager.ShowAlert(
                 "DefaultConfirmAlertPanel", 
                 text,
                 (q) => {
                     _lastClickTime = App.TimeDate.TimeManager.GetServerLocalDateTime();

                     var child = activityInfo.definition.childList[0] as ActivityCarnivalDefinition;
                     _isWaitBuy = true;
                     // Removing before adding keeps two confirmations in a row from leaving two
                     // subscriptions, which would each call PaySend.
                     ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
                     ActivityManager.OnJoinActivityEvent += OnJoinActivity;
                     ActivityManager.ReqJoinActivity(activityInfo.id, child.subId, (int)child.awardId);
                 },
                 null
            );
        }

        private bool _isWaitBuy = false;
        private void OnJoinActivity(uint activityId, uint arg2, string arg3, int? arg4)
        {
            // Events for other activities, or arriving with no purchase pending, are ignored.
            // Unsubscribing and clearing the flag limits each confirmation to a single PaySend.
            if (activityId == activityInfo.id && _isWaitBuy)
            {
                ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
                _isWaitBuy = false;
                var child = activityInfo.definition.childList[0] as ActivityCarnivalDefinition;
                Channel.ChannelManager.PaySend(child.awardId);
            }
        }

        public override void Start()
        {
        }
    }
}
