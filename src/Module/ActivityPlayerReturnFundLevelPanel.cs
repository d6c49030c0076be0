/*
 * Shows a level-fund activity: a looping scroll view of fund tiers, a description, and a buy
 * button priced from the pay definition of the first tier's award id. Refresh writes the
 * description, rebuilds the tier list and swaps the buy button for the time label once the player
 * has joined the fund. Pressing buy checks that the fund is not joined and the activity is open
 * before starting a channel payment. A pushed activity change for this id, or any award event,
 * runs Refresh again.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.Award;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityPlayerReturnFundLevelPanel : IGameHotFixActivityPanelInterface
    {
        PrefabMount _prefabMount;
        HotfixCurrencyLoopScrollView _scrollView;
        UILabel _desLabel;
        UISprite _buyBtn;
        UILabel _buyLabel;
        UILabel _timeLabel;
        private long _lastClickTime = 0;
        public override void Awake()
        {
            _timeLabel = transform.Find("TimesLabel").GetComponent<UILabel>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            // The scroll view builds its rows from the item prefab. That prefab gets a
            // HotfixCurrencyLoopBaseItem naming ActivityPlayerReturnFundLevelItem, so each row is
            // driven by that hotfix class.
            _scrollView = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _scrollView.immediatelyNum = 4;
            _scrollView.isImmediately = true;
            _scrollView.GetComponent<UIPanel>().addOrder = 1;

            _prefabMount.GetGameObject(typeof(ActivityPlayerReturnFundLevelItem).Name).AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(ActivityPlayerReturnFundLevelItem).Name;
            _scrollView.ConfigScrollView(_prefabMount.GetGameObject(typeof(ActivityPlayerReturnFundLevelItem).Name), ArrangeDirection.Left, 928, 112, 0, 1);
            // Hidden until Refresh finds that the player has joined.
            _timeLabel.gameObject.SetActive(false);
            _buyBtn = transform.Find("BuyBtn").GetComponent<UISprite>();
            _buyLabel = transform.Find("BuyBtn/Num").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimesLabel").GetComponent<UILabel>();
        }

        public override void ActivityListInfoToReset()
        {
            if (activityInfo != null)
            {
                ActivityInfo _nextInfo = Dalnoro.App.Activity.ActivityManager.GetActivityInfo(activityInfo.id);
                if (_nextInfo != null)
                {
                    Init(_nextInfo);
                }
            }
        }

        /// <summary>
        /// Reads the activityInfo field, not the argument; RefreshTime has an empty body.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            Refresh();
            RefreshItem();
            RefreshTime();
        }

        public void Refresh()
        {
            _desLabel.text = activityInfo.definition.des;
            RefreshItem();
            // Joined players see the time label instead of the buy button.
            if (Dalnoro.App.Activity.ActivityManager.activityFundLevelHandler.IsJoin(activityInfo))
            {
                _buyBtn.gameObject.SetActive(false);
                _timeLabel.gameObject.SetActive(true);
            }
            else
            {
                _buyBtn.gameObject.SetActive(true);
                _timeLabel.gameObject.SetActive(false);
            }
            
        }

        private void RefreshTime()
        {
        }

        private void RefreshItem()
        {
            // Tier definitions come from ActivityDefined by activity id, while the price below
            // uses the first child of activityInfo.definition.
            List<BaseChildActivityDefinition> activityDefinitionList = ActivityDefined.GetInstance().GetActivityDefinition(activityInfo.id).childList;
            List<ActivityFundLevelDefinition> activityDefinitionlist = new List<ActivityFundLevelDefinition>();
            for (int i = 0; i < activityDefinitionList.Count; i++)
            {
                ActivityFundLevelDefinition def = activityDefinitionList[i] as ActivityFundLevelDefinition;
                string passHotData_type = null;
                def.passHotData.TryGetValue("type", out passHotData_type);
                // Keeps tiers whose passHotData "type" is "1", absent or empty; any other type
                // value leaves the tier out of the list.
                if (passHotData_type == "1" || string.IsNullOrEmpty(passHotData_type))
                {
                    activityDefinitionlist.Add(def);
                }
            }
            List<HotfixCurrencyLoopBaseInfo> _list = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < activityDefinitionlist.Count; i++)
            {
                ActivityFundLevelDefinition def = activityDefinitionlist[i];
                HotfixCurrencyLoopBaseInfo _loopInfo = new HotfixCurrencyLoopBaseInfo();
                // Each row receives its tier definition under "def" and the activity under "info".
                _loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
                _loopInfo.hotfixExtendedDict["def"] = def;
                _loopInfo.hotfixExtendedDict["info"] = activityInfo;

                _list.Add(_loopInfo);
            }

            // The fund is priced through the first child's award id. Without a pay definition for
            // it, the label keeps its current text and an error is logged.
            ActivityFundLevelDefinition _fundDef_1 = activityInfo.definition.childList[0] as ActivityFundLevelDefinition;
            PayDefinition payDef = Dalnoro.Defined.PayDefined.GetInstance().GetPayDefinitionByAwardId(_fundDef_1.awarId);
            if (payDef != null)
            {
                // Price text converted for the channel's country code.
                _buyLabel.text = Dalnoro.Defined.PayDefined.GetInstance().GetPayConvertShow(Dalnoro.Channel.ChannelManager.GetCountryCode(), payDef);
            }      
            else
            {
                UnityEngine.Debug.LogError("没找到 Pay:" + _fundDef_1.awarId);
            }
  
            _scrollView.Init(_list);
        }

        public override void Start()
        {
            
        }

        public override void OnDestory()
        {
            
        }

        public override void CompleteBg(UnityEngine.GameObject go)
        {
            
        }

        public override void CompleteTitle(UnityEngine.GameObject go)
        {
            
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyBtn).onClick += OnClickBuy;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityAwardEvent += OnActivityRewardEvent;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_buyBtn).onClick -= OnClickBuy;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityAwardEvent -= OnActivityRewardEvent;
        }

        private void OnClickBuy(UnityEngine.GameObject go)
        {
            // If the fund is already joined or the activity is closed, only a floating tip appears
            // and no payment starts.
            if (Dalnoro.App.Activity.ActivityManager.activityFundLevelHandler.IsJoin(activityInfo))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已购买该基金"), 1f);
                return;
            }
            else if (ActivityManager.GetActivityOpenState(activityInfo.id) != ActivityOpenState.OPEN)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动未开启"), 1f);
                return;
            }
            // Records the server-local time before the payment is sent; nothing in this class
            // reads it.
            _lastClickTime = TimeManager.serverLocalTimestamp;
            Dalnoro.Channel.ChannelManager.PaySend((activityInfo.definition.childList[0] as ActivityFundLevelDefinition).awarId);
        }

        /// <summary>
        /// Only changes for this panel's activity id trigger a refresh.
        /// </summary>
        private void OnServicePushActivityChange(uint uid, bool flag)
        {
            if (uid == activityInfo.id)
            {           
                Refresh();
            }

        }

        /// <summary>
        /// Refreshes on any award event, whatever its activity id.
        /// </summary>
        private void OnActivityRewardEvent(uint id, uint subId, string type)
        {
            Refresh();
        }

    }
}
