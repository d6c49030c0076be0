/*
 * Builds and keeps up to date a panel of diamond fund levels. Init takes an activity and a row
 * prefab, loads the background and keeps the fund children whose "type" entry is "1" or empty. It
 * fills the grid with one ActivityDiamondFundItem per kept child and prices the buy button from
 * the first child's award. Refresh switches between the buy button and the activated label by join
 * state, then redraws every row. OnEnable and OnDisable attach and detach the buy click and two
 * ActivityManager events that call Refresh. Init must run before those events fire, because
 * Refresh reads _activityInfo.
 */
namespace Dalnoro.Module
{
    using Dalnoro.App.Activity;
    using Dalnoro.App.Cache;
    using Dalnoro.App.Guide;
    using Dalnoro.App.Loader;
    using Dalnoro.App.Misc;
    using Dalnoro.App.Net;
    using Dalnoro.App.TimeDate;
    using Dalnoro.App.UI;
    using Dalnoro.App.User;
    using Dalnoro.Defined;
    using Dalnoro.Enums;
    using Dalnoro.Hotfix;
    using Dalnoro.Mount;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;

    public class ActivityDiamondFundGroup : IGameHotFixItemInterface
    {
        private UILabel _title;
        private UIGrid _itemGrid;
        private UIScrollView _itemView;
        private UISprite _buyBtn;
        private UILabel _buyLabel;
        private UIDynamicLoader _bgLoader;
        private UILabel _timeLabel;
        /// <summary>
        /// Rows filled by the last non-empty Init, in grid order. Refresh walks only these, so grid
        /// children hidden at the end are never redrawn.
        /// </summary>
        private List<ActivityDiamondFundItem> _fundItemList = new List<ActivityDiamondFundItem>();
        private ActivityInfo _activityInfo;
        private GameObject _itemPrefab;
        private long _lastClickTime;
        /// <summary>
        /// Invoked by OnClickClose with a null argument when a listener is set.
        /// </summary>
        public Action<GameObject> OnCloseEvent;

        /// <summary>
        /// Caches child widgets by fixed names. The activated label gets its localized text here
        /// but stays hidden until Init or Refresh decides.
        /// </summary>
        public override void Awake()
        {
            this._itemView = base.transform.Find("ItemGroup").GetComponent<UIScrollView>();
            this._itemGrid = this._itemView.transform.Find("Grid").GetComponent<UIGrid>();
            this._buyBtn = base.transform.Find("BuyBtn").GetComponent<UISprite>();
            this._buyLabel = this._buyBtn.transform.Find("Num").GetComponent<UILabel>();
            // The loader is added rather than fetched and given the system language before Init
            // passes it the image id.
            this._bgLoader = base.transform.Find("Bg").AddComponent<UIDynamicLoader>();
            this._timeLabel = base.transform.Find("TimesLabel").GetComponent<UILabel>();
            this._timeLabel.text = LangDefined.GetText("已激活");
            this._timeLabel.gameObject.SetActive(false);
            this._bgLoader.lang = LangManager.systemLang;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removes exactly the handlers OnEnable adds. Delegates built from the same instance
            // method compare equal, so the new delegate objects still detach them.
            UIEventListener.Get(this._buyBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnClickBuy);
            ActivityManager.OnServicePushActivityChange -= new Action<uint, bool>(this.OnServicePushActivityChange);
            ActivityManager.OnGetActivityAwardEvent -= new Action<uint, uint, string>(this.OnActivityRewardEvent);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this._buyBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickBuy);
            ActivityManager.OnServicePushActivityChange += new Action<uint, bool>(this.OnServicePushActivityChange);
            ActivityManager.OnGetActivityAwardEvent += new Action<uint, uint, string>(this.OnActivityRewardEvent);
        }

        /// <summary>
        /// Every award event triggers a full Refresh, whatever its id.
        /// </summary>
        private void OnActivityRewardEvent(uint id, uint subId, string type)
        {
            this.Refresh();
        }

        public void Init(ActivityInfo activity, GameObject itemPrefab)
        {
            this._activityInfo = activity;
            this._bgLoader.Init(this._bgLoader.gameObject, base.transform.GetComponentInParent<UIPanel>(), "Dynamic/Activity", activity.definition.bgImgId, false, null);
            // The children are looked up in ActivityDefined by id, while the price below reads
            // activity.definition directly.
            List<BaseChildActivityDefinition> childList = ActivityDefined.GetInstance().GetActivityDefinition(activity.id).childList;
            List<ActivityFundLevelDefinition> fundList = new List<ActivityFundLevelDefinition>();
            for (int j = 0; j < childList.Count; j++)
            {
                // Every child must be an ActivityFundLevelDefinition, since the cast result is
                // used without a null check.
                ActivityFundLevelDefinition item = childList[j] as ActivityFundLevelDefinition;
                string str = null;
                item.passHotData.TryGetValue("type", out str);
                // Children with types "1", "" and "2" keep only the first two. Type "2" entries
                // are free tiers that each row finds for itself by level.
                if ((str == "1") || string.IsNullOrEmpty(str))
                {
                    fundList.Add(item);
                }
            }
            // The first child is used whatever its type. OnClickBuy sends the same award id.
            ActivityFundLevelDefinition definition2 = activity.definition.childList[0] as ActivityFundLevelDefinition;
            this._buyLabel.text = PayDefined.GetInstance().GetPayConvertShow(Dalnoro.Channel.ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(definition2.awarId));
            // With no kept children, everything is hidden and the method ends without clearing
            // _fundItemList or calling Refresh.
            if ((fundList == null) || (fundList.Count == 0))
            {
                this._itemGrid.gameObject.SetActive(false);
                this._buyBtn.gameObject.SetActive(false);
                this._timeLabel.gameObject.SetActive(false);
            }
            else
            {
                this._itemGrid.gameObject.SetActive(true);
                this._buyBtn.gameObject.SetActive(true);
                this._timeLabel.gameObject.SetActive(true);
                this._fundItemList.Clear();
                int firstAwardIndex = -1;
                bool isCanAward = false;
                // Rows reuse existing grid children first. With 3 children and 5 levels, rows 0 to
                // 2 are reused and 3 to 4 are created. With 5 children and 3 levels, the loop
                // below hides children 3 and 4.
                for (int i = 0; i < fundList.Count; i++)
                {
                    ActivityDiamondFundItem panel = null;
                    if (i < this._itemGrid.transform.childCount)
                    {
                        // Each grid child must carry a HotfixItem whose panel is an
                        // ActivityDiamondFundItem.
                        panel = this._itemGrid.transform.GetChild(i).GetComponent<HotfixItem>().panel as ActivityDiamondFundItem;
                        panel.gameObject.SetActive(true);
                    }
                    else
                    {
                        // InitAwake runs before the row's Init so the row has cached its widgets.
                        HotfixItem hotfixItem = NGUITools.AddChild(this._itemGrid.gameObject, itemPrefab).GetComponent<HotfixItem>();
                        hotfixItem.InitAwake();
                        panel = hotfixItem.panel as ActivityDiamondFundItem;
                    }
                    // isCanAward is passed by ref and stays true once a row sets it, so firstAwardIndex
                    // records only the first claimable row.
                    panel.Init(this._activityInfo, fundList[i], ref isCanAward);
                    this._fundItemList.Add(panel);
                    if ((firstAwardIndex == -1) && isCanAward)
                    {
                        firstAwardIndex = i;
                    }
                }
                for (int k = fundList.Count; k < this._itemGrid.transform.childCount; k++)
                {
                    this._itemGrid.transform.GetChild(k).gameObject.SetActive(false);
                }
                // Layout comes first, then the scroll view is reset, then it moves to the first
                // claimable row. firstAwardIndex is still -1 here when no row is claimable.
                this._itemGrid.Reposition();
                this._itemView.ResetPosition();
                UIUtil.SetScrollViewPosByIndex(this._itemView, firstAwardIndex);
                this.Refresh();
            }
        }

        /// <summary>
        /// Joined hides the buy button and shows the activated label; not joined does the reverse.
        /// Every row then redraws its own buttons and icons.
        /// </summary>
        public void Refresh()
        {
            if (ActivityManager.activityFundLevelHandler.IsJoin(this._activityInfo))
            {
                this._buyBtn.gameObject.SetActive(false);
                this._timeLabel.gameObject.SetActive(true);
            }
            else
            {
                this._buyBtn.gameObject.SetActive(true);
                this._timeLabel.gameObject.SetActive(false);
            }
            for (int i = 0; i < this._fundItemList.Count; i++)
            {
                this._fundItemList[i].RefreshUI();
            }
        }

        /// <summary>
        /// Checks run in order: already joined, then the activity's open state. Only when both pass
        /// are the click time stored and the payment sent. The panel itself is redrawn later by the
        /// push or award events.
        /// </summary>
        private void OnClickBuy(GameObject go)
        {
            if (ActivityManager.activityFundLevelHandler.IsJoin(this._activityInfo))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已购买该基金"), 1f);
            }
            else if(ActivityManager.GetActivityOpenState(this._activityInfo.id) != ActivityOpenState.OPEN)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动未开启"), 1f);
            }else{
                this._lastClickTime = TimeManager.serverLocalTimestamp;
                Dalnoro.Channel.ChannelManager.PaySend(((this._activityInfo.definition.childList[0] as ActivityFundLevelDefinition)).awarId);
             }
        }

         /// <summary>
         /// Only pushes for this activity refresh; the bool argument is ignored.
         /// </summary>
         private void OnServicePushActivityChange(uint uid, bool flag)
        {
            if (uid == this._activityInfo.id)
            {
                this.Refresh();
            }
        }

        private void OnClickClose(GameObject go)
        {
            if (this.OnCloseEvent != null)
            {
                this.OnCloseEvent(null);
            }
        }

        public override void Start()
        {
        }
    }
}
