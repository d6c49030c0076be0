/*
 * Runs the carnival activity panel: Awake finds the widgets and sets up a looping scroll view of
 * ActivityCarnivalItem2 rows. Init fills the rows, sets the buy, lock and activation state, and
 * registers a ticker that keeps the time label current. Buying takes two steps: OnBuyClick sends a
 * join request and sets _isWaitBuy, and OnJoinActivity, when the answer for this activity arrives,
 * calls ChannelManager.PaySend for the first child's award. The join handler lives only from a buy
 * click until its answer or OnDisable.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityCarnivalPanel2 : Dalnoro.Hotfix.IGameHotFixActivityPanelInterface
    {
        private UnityEngine.GameObject _helpButton;
        private UILabel _desLabel;
        private UILabel _timeLabel;

        private UnityEngine.GameObject _buyButton;
        private UILabel _costLabel;
        private UILabel _costOldLabel;

        private UnityEngine.GameObject _activation;
        private UnityEngine.GameObject _lock;

        private HotfixCurrencyLoopScrollView _sv;
        private PrefabMount _prefabMount;

        //等待服务器购买成功回调
        private bool _isWaitBuy = false;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _prefabMount = gameObject.GetComponent<PrefabMount>();

            _helpButton = transform.Find("HelpButton").gameObject;
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

            _buyButton = transform.Find("Icon/BuyButton").gameObject;
            _costOldLabel = _buyButton.transform.Find("CostOldLabel").GetComponent<UILabel>();
            _costLabel = _buyButton.transform.Find("CostLabel").GetComponent<UILabel>();

            _activation = transform.Find("Icon/Activation").gameObject;
            _lock = transform.Find("RewardGroup/Lock").gameObject;

            _sv = transform.Find("RewardGroup/RewardScroll").AddComponent<HotfixCurrencyLoopScrollView>();

            // The row prefab is fetched by name from the PrefabMount on this object, so Awake
            // needs that component and an entry named ActivityCarnivalItem2.
            UnityEngine.GameObject item = _prefabMount.GetGameObject("ActivityCarnivalItem2");

            _sv.ConfigScrollView(item, ArrangeDirection.LEFT, width: 240, height: 130, maxNum: 1);
        }

        public override void CompleteBg(UnityEngine.GameObject go)
        {
        }

        public override void CompleteTitle(UnityEngine.GameObject go)
        {
        }

        public override void Init(App.Activity.ActivityInfo info)
        {
            // Opening the panel drops any pending purchase wait, so a join answer that arrives
            // later no longer triggers payment.
            _isWaitBuy = false;
            RefreshList();
            RefreshStare();
            RefreshTime();

            // Removing before adding keeps a single ticker registration when Init runs again on
            // the same panel.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        private void RefreshList()
        {
            Dalnoro.App.Activity.ActivityInfo activityInfo = null;
            List<App.Activity.PilePrizeInfo> infos = null;
            // Only children whose passHotData matches the activity's current sequence, compared as
            // a string, become rows, and each kept child must be an ActivityCarnivalDefinition.
            List<Defined.BaseChildActivityDefinition> children = base.activityInfo.definition.childList;
            string sequence = ActivityRewardShowUtil.GetSequence(base.activityInfo).ToString();
            children = children.FindAll(x => ActivityRewardShowUtil.IsEqualSequce(sequence, x.passHotData));
            List<App.UI.HotfixCurrencyLoopBaseInfo> list = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < children.Count; ++i)
            {
                Defined.ActivityCarnivalDefinition child = children[i] as Defined.ActivityCarnivalDefinition;
                // The related activity and its pile-prize list are looked up again only when
                // relatedId changes from the previous child. For children related to 7, 7, 9 that
                // is two lookups, while 7, 9, 7 costs three.
                if (activityInfo == null || activityInfo.id != child.relatedId)
                {
                    activityInfo = ActivityManager.GetActivityInfo(child.relatedId);
                    infos = null;
                    if (activityInfo != null)
                    {
                        infos = ActivityManager.activityPilePrizeHandler.GetListById(activityInfo);
                    }
                }
                // A child whose related activity is not found adds no row, so the list can hold
                // fewer rows than there are children.
                if (infos != null)
                {
                    App.Activity.PilePrizeInfo pileInfo = infos.Find(p => p.subId == child.normalSubId);
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["def"] = child;
                    // A sub-id with no matching pile prize leaves its key out, and the row still
                    // carries the definition, so its item skips that panel.
                    if (pileInfo != null)
                    {
                        info.hotfixExtendedDict["normalInfo"] = pileInfo;
                    }
                    pileInfo = infos.Find(p => p.subId == child.superSubId);
                    if (pileInfo != null)
                    {
                        info.hotfixExtendedDict["superInfo"] = pileInfo;
                    }
                    list.Add(info);
                }
            }
            _sv.Init(list);
        }

        //刷新按钮状态
        private void RefreshStare()
        {
            // Price and state come from the first child only, so childList must be non-empty and
            // its first entry must be an ActivityCarnivalDefinition.
            Defined.ActivityCarnivalDefinition def = base.activityInfo.definition.childList[0] as Defined.ActivityCarnivalDefinition;
            Defined.AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);
            if (awardDef != null)
            {
                // With the privilege open, the buy button and lock are hidden and the activation
                // mark is shown. Otherwise the reverse holds, and the price is converted for the
                // channel's country code.
                if (ActivityManager.activityCarnival.IsOpenPrivilege(base.activityInfo.id))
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
                    // The second price label appears only when the award's dis text is non-empty,
                    // and then it shows that text as it stands.
                    if (string.IsNullOrEmpty(awardDef.dis))
                    {
                        _costOldLabel.gameObject.SetActive(false);
                    }
                    else
                    {
                        _costOldLabel.gameObject.SetActive(true);
                        _costOldLabel.text = awardDef.dis;
                    }
                }
            }
            else
            {
                // Without an award definition, none of the three state objects is shown, so there
                // is nothing to buy.
                _buyButton.SetActive(false);
                _activation.SetActive(false);
                _lock.SetActive(false);
            }
        }

        private void SecondsInvoke()
        {
            RefreshTime();
        }

        private void RefreshTime()
        {
            string timeDes;
            ActivityManager.GetActivityTimeDes(out timeDes, base.activityInfo, true);
            _timeLabel.text = timeDes;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // This removes everything OnEnable and Init add, and also the join handler that only
            // OnBuyClick subscribes, so a panel disabled mid-purchase stops listening for its
            // answer.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_buyButton).onClick -= OnBuyClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
        }

        public override void OnEnable()
        {
            // The join event is not subscribed here; OnBuyClick adds it just before sending a
            // request.
            UIEventListener.Get(_buyButton).onClick += OnBuyClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            // Pushes for other activities are ignored, and only the button state is redrawn, not
            // the rows.
            if (base.activityInfo.id == id)
            {
                RefreshStare();
            }
        }

        private void OnHelpClick(UnityEngine.GameObject go)
        {
            UIManager.ShowModule("DesPanel", new string[2] { base.activityInfo.definition.name, base.activityInfo.definition.des });
        }

        /// <summary>
        /// Starting at DateTime.MinValue lets the first click pass the five-second throttle.
        /// </summary>
        private DateTime _lastClickTime = DateTime.MinValue;

        private void OnBuyClick(UnityEngine.GameObject go)
        {
            if (ActivityManager.activityCarnival.IsOpenPrivilege(base.activityInfo.id))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已激活"), 1f);
                return;
            }
            // The stamp is updated only after a click passes. With clicks at 10 and 13 seconds the
            // second is rejected, and a third at 15 seconds is accepted, because it comes 5
            // seconds after the first.
            if ((TimeManager.GetServerLocalDateTime() - _lastClickTime).TotalSeconds < 5)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("购买过于频繁"), 1f);
                return;
            }
            _lastClickTime = TimeManager.GetServerLocalDateTime();

            Defined.ActivityCarnivalDefinition def = base.activityInfo.definition.childList[0] as Defined.ActivityCarnivalDefinition;
            _isWaitBuy = true;
            // Removing and then adding keeps exactly one join handler, however often the button is
            // clicked before an answer.
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            ActivityManager.ReqJoinActivity(base.activityInfo.id, def.subId, (int)def.awardId);
        }

        private void OnJoinActivity(uint activityId, uint arg2, string arg3, int? arg4)
        {
            // Answers for other activities, or answers arriving when no purchase is pending, are
            // ignored and leave the handler subscribed.
            if (activityId == base.activityInfo.id && _isWaitBuy)
            {
                ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
                _isWaitBuy = false;
                // Payment starts only after the join answer and uses the first child's award id.
                ChannelManager.PaySend((base.activityInfo.definition.childList[0] as Defined.ActivityCarnivalDefinition).awardId);
            }
        }

        public override void Start()
        {
        }
    }
}
