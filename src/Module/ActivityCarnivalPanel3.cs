/*
 * Runs a carnival activity panel with a description, a countdown, a purchase section for the
 * privilege, and a looping scroll list of reward rows. Init clears per-open state, builds the
 * list, the purchase section and the time, then registers a once-per-second time refresh.
 * RefreshList groups child definitions by sequence and resolves each related pilePrize activity.
 * It keeps one ActivityCarnivalPanel3Info per activity, whose cached prize list the one-key claim
 * scans later. Buying joins the activity first and starts channel payment only on the join event.
 * One-key claim sends one request per activity that has claimable entries and, when there are
 * several, waits for every award event before showing the items.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityCarnivalPanel3 : IGameHotFixActivityPanelInterface
    {
        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _helpButton = transform.Find("HelpButton").gameObject;
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _buyButton = transform.Find("Icon/BuyButton").gameObject;
            _costOldLabel = _buyButton.transform.Find("CostOldLabel").GetComponent<UILabel>();
            _costLabel = _buyButton.transform.Find("CostLabel").GetComponent<UILabel>();
            _activation = transform.Find("Icon/Activation").gameObject;
            _lock = transform.Find("RewardGroup/Lock").gameObject;
            _sv = transform.Find("RewardGroup/RewardScroll").AddComponent<HotfixCurrencyLoopScrollView>();
            var prefab = _prefabMount.GetGameObject("ActivityCarnivalItem3");
            var gridTrans = _sv.transform.Find("Grid");
            var grid = gridTrans.GetComponent<UIGrid>();
            // Uses the prefab grid's cell size and column count when it has them. Otherwise it
            // falls back to 240×130 cells with one per line.
            if (grid != null && grid.maxPerLine != 0)
            {
                _sv.ConfigScrollView(prefab, ArrangeDirection.Right, grid.cellWidth,grid.cellHeight, 0, grid.maxPerLine, false);
            }
            else
            {
                _sv.ConfigScrollView(prefab, ArrangeDirection.Right, 240f, 130f, 0, 1, false);
            }
            _stepLabel = transform.Find("StepLabel").GetComponent<UILabel>();
            _oneKeyButton = transform.Find("OnKeyButton").gameObject;
        }

        /// <summary>
        /// Starts at MinValue so the first buy click always passes the 5-second throttle.
        /// </summary>
        private DateTime _lastClickTime = DateTime.MinValue;
        public override void CompleteBg(GameObject go)
        {

        }

        public override void CompleteTitle(GameObject go)
        {

        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <param name="info"></param>

        public override void Init(ActivityInfo info)
        {
            // Removing the tick before adding it keeps repeated Init calls from registering
            // SecondsInvoke twice.
            _getList.Clear();
            _infoList.Clear();
            _isWaitBuy = false;
            _desLabel.text = activityInfo.definition.des;
            RefreshList();
            RefreshStare();
            RefreshTime();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
        }
        List<ActivityCarnivalPanel3Info> _infoList = new List<ActivityCarnivalPanel3Info>();
        /// <summary>
        /// 刷新里程列表
        /// </summary>
        void RefreshList()
        {
            // The step label ends up showing the CurrentStep of the last row that has a normal
            // target, and stays 0 if no row has one.
            _infoList.Clear();
            var oneKeyShow = false;
            long step = 0;
            ActivityCarnivalPanel3Info activityInfoTemp = null;
            var definitions = activityInfo.definition.childList;
            // 按分组显示
            var name = ActivityRewardShowUtil.GetSequence(activityInfo).ToString();
            // Only child definitions whose passHotData matches the current sequence are listed.
            definitions = definitions.FindAll(x => ActivityRewardShowUtil.IsEqualSequce(name, x.passHotData));
            var infoList = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < definitions.Count; i++)
            {
                var def = definitions[i] as ActivityCarnivalDefinition;
                // A new activity entry is created whenever relatedId differs from the previous
                // definition's. Consecutive definitions with the same relatedId share one entry
                // and its prize list.
                if (activityInfoTemp == null || activityInfoTemp.activityInfo.id != def.relatedId)
                {
                    var ac = ActivityManager.GetActivityInfo(def.relatedId);
                    // A missing or non-pilePrize related activity, or a null prize list, stops the
                    // loop, and every later definition is left out of the list.
                    if (ac == null || ac.definition.type != "pilePrize") break;
                    var list = ActivityManager.activityPilePrizeHandler.GetListById(ac);
                    if (list == null) break;
                    activityInfoTemp = new ActivityCarnivalPanel3Info();
                    activityInfoTemp.activityInfo = ac;
                    activityInfoTemp.list.AddRange(list);
                    _infoList.Add(activityInfoTemp);
                }
                // Each row gets its normal and super targets by subId from the shared prize list.
                // Either key is omitted from the dictionary when no match is found.
                var target = activityInfoTemp.list.Find(p => p.subId == def.normalSubId);
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["def"] = def;
                if (target != null)
                {
                    info.hotfixExtendedDict["normalInfo"] = target;
                    step = target.CurrentStep;
                    // The one-key button appears if any normal or super target is not delivered by
                    // mail.
                    if (!target.Definition.isMail)
                    {
                        oneKeyShow = true;
                    }
                }
                target = activityInfoTemp.list.Find(p => p.subId == def.superSubId);
                if (target != null)
                {
                    info.hotfixExtendedDict["superInfo"] = target;
                    if (!target.Definition.isMail)
                    {
                        oneKeyShow = true;
                    }
                }
              
                infoList.Add(info);
            }
            _sv.Init(infoList, -1, false);
            _stepLabel.text = step.ToString();
            _oneKeyButton.SetActive(oneKeyShow);
            if (oneKeyShow)
            {
                // The notify tip is attached to the one-key button and shown only while that
                // button is visible.
                var info = new NotifyInfo();
                info.attachObject = _oneKeyButton;
                info.type = 10128;
                //显示气泡背景在派对UI上面，并且背景添加到Btn上面
                UIManager.ShowWidget("NotifyRoundTip", 10128.ToString() + "SnowZonePanel", info, "c", 0, 0);
            }
        }
        /// <summary>
        /// 购买部分
        /// </summary>
        void RefreshStare()
        {
            // Price and privilege state both come from the first child definition's awardId. If
            // that award definition is missing, the buy button, lock and activation marker are all
            // hidden.
            var def = activityInfo.definition.childList[0] as ActivityCarnivalDefinition;
            var award = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);
            if (award != null)
            {
                if (ActivityManager.activityCarnival.IsOpenPrivilege(activityInfo.id))
                {
                    _buyButton.SetActive(false);
                    _lock.SetActive(false);
                    _activation.SetActive(true);

                }
                else
                {
                    _buyButton.SetActive(true);
                    _lock.SetActive(true);
                    _activation.SetActive(false);
                    _costLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(def.awardId));
                    // An empty dis hides the old-price label, and a non-empty one shows it as
                    // text.
                    if (string.IsNullOrEmpty(award.dis))
                    {
                        _costOldLabel.gameObject.SetActive(false);
                    }
                    else
                    {
                        _costOldLabel.gameObject.SetActive(true);
                        _costOldLabel.text = award.dis;
                    }
                }
            }
            else
            {
                _buyButton.SetActive(false);
                _activation.SetActive(false);
                _lock.SetActive(false);
            }

        }
        // 秒级别刷新
        void SecondsInvoke()
        {
            RefreshTime();
        }
        /// <summary>
        /// 刷新时间显示
        /// </summary>
        void RefreshTime()
        {
            // Called once from Init and then every second through SecondsInvoke.
            string desValue;
            ActivityManager.GetActivityTimeDes(out desValue, activityInfo, true);
            _timeLabel.text = desValue;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // The join and award handlers are removed here as well, because they are added by
            // clicks rather than in OnEnable.
            _oneKeyButton.SetActive(false);
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_buyButton).onClick -= OnBuyClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            UIEventListener.Get(_oneKeyButton).onClick -= OnOneKeyClick;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyButton).onClick += OnBuyClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            UIEventListener.Get(_oneKeyButton).onClick += OnOneKeyClick;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        private void OnGetActivityAwardEvent(uint id, uint arg2, string type)
        {
            if (type == "pilePrize")
            {
                // Each award event for a pending activity removes it from the pending list. With 3
                // pending activities, the collected items are shown after the third event.
                var info = _getList.Find(p => p.activityInfo.id == id);
                if (info != null) {
                    _getList.Remove(info);
                    if (_getList.Count <= 0) {
                        PropertyManager.ShowItemList();
                    }
                }
            }
        }

        private void OnOneKeyClick(GameObject go)
        {
            _getList.Clear();
            // 过滤
            for (int j = 0; j < _infoList.Count; j++)
            {
                // 寻找下是否有可以领取的
                var info = _infoList[j];
                info.getSubList.Clear();
                for (int i = 0; i < info.list.Count; i++)
                {
                    var targetInfo = info.list[i];
                    // An entry counts as claimable when its award is not marked over and
                    // CanGetAward is true, and its subId is collected per activity.
                    if (!ActivityManager.IsGetAwardOver(info.activityInfo, targetInfo.Definition) && targetInfo.CanGetAward)
                    {
                        info.getSubList.Add(targetInfo.subId);
                    }
                }
                if (info.getSubList.Count > 0)
                {
                    _getList.Add(info);
                }
            }
            // 没有提示
            if (_getList.Count <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("没有奖励可以领取"));
                return;
            }
            // With a single activity the request is sent directly, without opening the collection
            // view or listening for award events.
            if (_getList.Count == 1)
            {
                var info = _getList[0];
                var sublist = StringUtil.UintArrayToString(info.getSubList.ToArray());
                HotActivityManager.HotfixReqGetActivityAward(info.activityInfo.id, info.getSubList[0], true, sublist);
                return;
            }
            // Remove-then-add keeps one subscription across repeated clicks. The collection view
            // is opened before the requests go out, and each request passes the first subId plus
            // the whole subId list as a string.
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            //打开气泡UI
            PropertyManager.OpenGet();
            for (int i = 0; i < _getList.Count; i++)
            {
                var info = _getList[i];
                var sublist = StringUtil.UintArrayToString(info.getSubList.ToArray());
                HotActivityManager.HotfixReqGetActivityAward(info.activityInfo.id, info.getSubList[0], true, sublist);
            }
        }
        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            if (activityInfo.id == id)
            {
                // Only the purchase section is refreshed, so an activation pushed by the server
                // updates the buy button, lock and activation marker.
                RefreshStare();
            }
        }
        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", new string[] { activityInfo.definition.name, activityInfo.definition.des });
        }
        private void OnBuyClick(GameObject go)
        {
            if (ActivityManager.activityCarnival.IsOpenPrivilege(activityInfo.id))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已激活"));
                return;
            }
            // Uses server time for the throttle. Clicks at t=0s and t=3s give 3 < 5, so the second
            // click is rejected.
            if ((TimeManager.GetServerLocalDateTime() - _lastClickTime).TotalSeconds < 5)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("购买过于频繁"));
                return;
            }
            _lastClickTime = TimeManager.GetServerLocalDateTime();
            var def = activityInfo.definition.childList[0] as ActivityCarnivalDefinition;
            // Marks a pending purchase so that OnJoinActivity starts payment only for a join
            // caused by this click.
            _isWaitBuy = true;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            ActivityManager.ReqJoinActivity(activityInfo.id, def.subId, (int)def.awardId);
        }

        private void OnJoinActivity(uint activityId, uint arg2, string arg3, int? arg4)
        {
            // Unsubscribing and clearing the flag makes payment start at most once per accepted
            // buy click.
            if (activityId == activityInfo.id && _isWaitBuy)
            {
                ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
                _isWaitBuy = false;
                var def = activityInfo.definition.childList[0] as ActivityCarnivalDefinition;
                ChannelManager.PaySend(def.awardId);
            }
        }

        public override void Start()
        {

        }
        private PrefabMount _prefabMount;
        private GameObject _helpButton;
        private UILabel _desLabel;
        private UILabel _timeLabel;
        private GameObject _buyButton;
        private UILabel _costLabel;
        private UILabel _costOldLabel;
        /// <summary>
        /// Activities still waiting for an award reply during a multi-activity one-key claim,
        /// filled in OnOneKeyClick and drained by OnGetActivityAwardEvent.
        /// </summary>
        private List<ActivityCarnivalPanel3Info> _getList = new List<ActivityCarnivalPanel3Info>();
        private GameObject _activation;
        private GameObject _lock;

        private HotfixCurrencyLoopScrollView _sv;

        private UILabel _stepLabel;

        private GameObject _oneKeyButton;
  

        private bool _isWaitBuy = false;
    }
}
