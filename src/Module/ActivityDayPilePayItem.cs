/*
 * One entry in a day-by-day payment list. It draws the entry's rewards and shows at most one of
 * three controls: a claim button, a go-to-pay button, or a claimed/issued marker. RefreshUI,
 * called after Init binds the data, runs RefreshBtns and RefreshList; award, push and award-value
 * events re-run only RefreshBtns. Clicking the pay button sets a wait flag, and activity pushes
 * refresh this entry's buttons only while that flag is set and the id matches.
 */
using Qingame.Utils;
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityDayPilePayItem : IGameHotFixListItemInterface
    {
        UIGrid _iconGrid;
        UIScrollView _uiSv;
        // 奖励格子列表
        ListCache<CommonIcon> _iconList;

        UISprite goBtn;
        GameObject awardBtn;
        GameObject _getedButton;
        /// <summary>
        /// Set when the player leaves to pay; only while it is set do activity pushes refresh this
        /// entry.
        /// </summary>
        bool _isWaitPay;
        UILabel _desLabel;
        UILabel _getedabel;


        public override void Awake()
        {
            Transform tip = transform.Find("TipsGroup");
            _uiSv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _iconGrid = _uiSv.transform.Find("Grid").GetComponent<UIGrid>();

            // When the item sits under any UIPanel, its reward scroller gets an added sort order
            // of 3 so it draws above that panel.
            if (NGUITools.FindInParents<UIPanel>(this.gameObject) != null)
            {
                _uiSv.GetComponent<UIPanel>().addOrder = 3;
            }

            _iconList = new ListCache<CommonIcon>();


            awardBtn = transform.Find("AwardButton").gameObject;

            goBtn = transform.Find("GoButton").GetComponent<UISprite>();

            _desLabel = transform.Find("Name/Label").GetComponent<UILabel>();


            _getedButton = transform.Find("GetedButton").gameObject;
            _getedabel = _getedButton.transform.Find("Label").GetComponent<UILabel>();
        }

        /// <summary>
        /// Typed view of the bound data; it is null when the bound object is not an
        /// ActivityDayPilePayItemInfo.
        /// </summary>
        public ActivityDayPilePayItemInfo Info { get { return info as ActivityDayPilePayItemInfo; } }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UIEventListener.Get(awardBtn).onClick -= OnClickAwardBtn;
            UIEventListener.Get(goBtn).onClick -= OnClickGoBtn;
            ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;


            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            UIEventListener.Get(awardBtn).onClick += OnClickAwardBtn;
            UIEventListener.Get(goBtn).onClick += OnClickGoBtn;
            ActivityManager.OnServicePushActivityChange += OnActivityPushChange;
            AwardManager.OnAwardValueChanged += OnAwardValueChanged;
        }

        private void OnAwardValueChanged(AwardTimesInfo info)
        {

            RefreshBtns();

        }

        public override void Init(object data)
        {
            base.Init(data);
            // Items are reused for different data, so the wait flag is cleared on every bind.
            _isWaitPay = false;
        }

        public override void RefreshUI()
        {
            if (Info != null)
            {
                RefreshBtns();
                RefreshList();

                _desLabel.text = Info.definion.des;
            }
        }

        void RefreshBtns()
        {
            ActivityDayPilePayInfo dayPilePayInfo = HotfixActivityManager.activityDayPilePayHandler.GetDayPilePayInfo(Info.definion.id);
            // With no state for this definition id, the buttons keep whatever they showed before.
            if (dayPilePayInfo == null)
            {
                return;
            }

            if (ActivityManager.IsGetAwardOver(Info.definion))
            {
                awardBtn.SetActive(false);
                goBtn.gameObject.SetActive(false);
                _getedButton.SetActive(true);
                // Entries with a mailId are marked as issued instead of claimed.
                _getedabel.text = Info.definion.mailId == 0 ? LangDefined.GetText("已领取") : LangDefined.GetText("已发放");
            }
            else
            {
                _getedButton.SetActive(false);

                if (CanGetAward())
                {
                    // Rewards with a mailId get no claim button, so a claimable mailed entry shows
                    // none of the three controls.
                    awardBtn.SetActive(Info.definion.mailId == 0);
                    goBtn.gameObject.SetActive(false);
                }
                else
                {
                    awardBtn.SetActive(false);
                    // An unmet entry offers the pay button only when IsToday holds; otherwise no
                    // control is shown.
                    goBtn.gameObject.SetActive(IsToday());
                }
            }
        }

        public bool CanGetAward()
        {
            return HotfixActivityManager.activityDayPilePayHandler.CanGetAward(Info.definion);
        }

        public bool IsToday()
        {
            return HotfixActivityManager.activityDayPilePayHandler.ActivityIsToDay(Info.definion);
        }

        /// <summary>
        /// Checks in order that the activity is still open, that claims are not used up, and that
        /// the entry is claimable. Only the last check sends the request, and the buttons refresh
        /// later through OnGetActivityAwardEvent.
        /// </summary>
        void OnClickAwardBtn(GameObject go)
        {
            ActivityOpenState openState = ActivityManager.GetActivityOpenState(Info.definion.id);
            if (openState != ActivityOpenState.Openning)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1f);
                return;
            }
            if (ActivityManager.IsGetAwardOver(Info.definion))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"), 1f);
                return;
            }
            if (CanGetAward())
            {
                ActivityManager.ReqGetActivityAward(Info.definion.id, Info.definion.subId);
            }
        }

        void OnClickGoBtn(GameObject go)
        {

            // The flag is set before leaving so the push that follows triggers a refresh.
            _isWaitPay = true;
            // A nonzero tran jumps to that destination; 0 opens the pay module instead.
            if (Info.definion.tran!=0)
            {
                PanelGoToUtil.GoTo(Info.definion.tran, null);
                return;
            }

            UIManager.ShowModule("PayPanel",0);
        }

        void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            // Matching both id and subId ignores award events for other entries.
            if (Info != null && Info.definion.id == id && Info.definion.subId == subId)
            {
                RefreshBtns();
            }
        }

        void RefreshList()
        {
            // Hiding all grid children first keeps pooled icons beyond the reward count hidden
            // without clearing them.
            NGUITools.SetActiveChildren(_iconGrid.gameObject, false);

            if (Info.definion.awards != null)
            {
                int iconCount = 0;

                for (int i = 0; i < Info.definion.awards.Count; i++)
                {
                    AwardInfoDefinition data = Info.definion.awards[i];

                    CommonIcon icon;


                    if (iconCount >= _iconList.Count)
                    {

                        CommonIcon item = GameObjectPoolManager.iconCache.AddComponent(_iconGrid.gameObject);
                        _iconList.Add(item);
                    }
                    icon = _iconList[iconCount];


                    icon.AddComponent<TwoDragScrollView>();
                    icon.isTrigger = true;
                    // A single reward is drawn at 100x100; two or more are drawn at 64x64.
                    if (Info.definion.awards.Count == 1)
                    {
                        icon.SetSize(100,100);
                    }
                    else
                    {
                        icon.SetSize(64, 64);
                    }
                    icon.gameObject.SetActive(true);
                    UIUtil.UpdateIconShow(icon, data.id, data.type, data.count, false, icon.gameObject, TipsTriggerType.Click, 2);
                    icon.SetGetNum(data.count);
                    iconCount++;
                }

                
              


                // Reposition runs before ResetPosition so the scroll view measures the new layout.
                _iconGrid.Reposition();
                _uiSv.ResetPosition();
            }
        }

        private void OnActivityPushChange(uint id, bool flag)
        {
            // A push refreshes the buttons only when a pay click is pending and the activity id
            // matches.
            if (_isWaitPay && Info.definion.id == id)
            {
                RefreshBtns();
            }
        }


        public override void Start()
        {

        }
    }
}
