/*
 * Shows the player's top-arena challenge area: the challenge cooldown, time until the challenge
 * list refreshes, and up to six opponents from HotfixArenaManager.topArenaHandler.personalInfo.
 * RefreshTime runs every second while enabled, updates both timers and requests personal data
 * again when the list timer runs out, and OnPersonInfoBack rebuilds the list when that data
 * arrives. Two buttons let the player pay, after a confirmation alert, to refresh the list or
 * clear the cooldown. Opponent rows are pooled and reused between rebuilds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Qingame.Sproto;
using Dalnoro.App.TimeDate;
using Qingame.Utils;
using Dalnoro.Utils;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.App.Award;
using Dalnoro.App.Rank;


namespace Dalnoro.Module
{
    class TopScoreGroup : IGameHotFixItemInterface
    {
        UILabel _fightCdLabel;
        GameObject _refreshCDBtn;
        GameObject _refreshListBtn;
        UIScrollView _fightListSv;
        UIGrid _fightListGrid;
        /// <summary>
        /// Pool of row components; rows past the current opponent count are hidden instead of
        /// destroyed.
        /// </summary>
        List<TopAreaFightListItem> _topAreaFightListItems = new List<TopAreaFightListItem>();
        public GameObject FightListItemPerfab;
        UILabel _refreshTimeLabel;
        AwardExchangeInfo _exchangeInfo;

        /// <summary>
        /// Allows one automatic personal-data request per expiry of the list timer in RefreshTime.
        /// </summary>
        bool refreshFlag = true;

        public override void Awake()
        {
            _fightCdLabel = transform.Find("FightCD/Num").GetComponent<UILabel>();
            _refreshCDBtn = transform.Find("FightCD/RefreshBtn").gameObject;
            _refreshListBtn = transform.Find("FightList/RefreshBtn").gameObject;
            _refreshTimeLabel = _refreshListBtn.transform.Find("Label").GetComponent<UILabel>();

            _fightListSv = transform.Find("FightList/Scroll View").GetComponent<UIScrollView>();
            _fightListGrid = transform.Find("FightList/Scroll View/Grid").GetComponent<UIGrid>();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Starting false means a list timer that is already expired at Init does not trigger a
            // request on the very next tick.
            refreshFlag = false;
            if (!RankManager.HasRankListData(RankType.SingleTopArenaWin))
            {
                RankManager.RequestRankList(RankType.SingleTopArenaWin, true, true, null);
            }
            RefreshTime();
        }

        public void RefreshAllInfo()
        {
            ShowFightList();
            RefreshTime();
        }

        public override void OnDisable()
        {
            HotfixArenaManager.topArenaHandler.OnPersonalDataBack -= OnPersonInfoBack;
            UIEventListener.Get(_refreshListBtn).onClick -= OnClickRefresh;
            UIEventListener.Get(_refreshCDBtn).onClick -= OnClickRefreshCD;
            Tick.RemoveSecondsInvoke(RefreshTime);

            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        public override void OnEnable()
        {
            HotfixArenaManager.topArenaHandler.OnPersonalDataBack += OnPersonInfoBack;
            Tick.AddSecondsInvoke(RefreshTime);
            UIEventListener.Get(_refreshListBtn).onClick += OnClickRefresh;
            UIEventListener.Get(_refreshCDBtn).onClick += OnClickRefreshCD;
            TimeManager.AddTimeResetListener(OnTimeReset);
        }
        void RefreshTime()
        {
            // The clear-cooldown button is hidden first and shown again below only while cooling,
            // so it stays hidden when the arena is closed or no personal data exists.
            _refreshCDBtn.SetActive(false);
            if (!HotfixArenaManager.topArenaHandler.IsOpen(false)) return;
            if (HotfixArenaManager.topArenaHandler.personalInfo != null)
            {
                double cd = HotfixArenaManager.topArenaHandler.GetShowColdingTime();
                if (HotfixArenaManager.topArenaHandler.IsColding())
                {
                    _refreshCDBtn.SetActive(true);
                    _fightCdLabel.text = "[c]" + TextColorUtil.GetRed(TimeUtil.Format((uint)cd, false, true)) + "[/c]";
                }
                else
                {
                    _fightCdLabel.text = "[c]" + TextColorUtil.GetYellowGreen(TimeUtil.Format((uint)cd, false, true)) + "[/c]";
                }

                long refreshTime = HotfixArenaManager.topArenaHandler.GetLeftFightListTime();
                // A negative time left is clamped to 0 before the uint cast.
                if (refreshTime < 0)
                    refreshTime = 0;
                string timeStr = TimeUtil.Format((uint)refreshTime, false, true);
                _refreshTimeLabel.text = timeStr;
            }

            // Trace with a stale list: at −1 a request is sent and the flag cleared; at −2 the
            // value is below −1 so the flag is set again; at −3 another request goes out. While
            // new data does not arrive, requests repeat every second tick; a value of 0 or more
            // re-arms the flag.
            if (HotfixArenaManager.topArenaHandler.GetLeftFightListTime() < 0)
            {
                if (refreshFlag)
                {
                    HotfixArenaManager.topArenaHandler.ReqPersonalData(false);
                    refreshFlag = false;
                }
                else if (HotfixArenaManager.topArenaHandler.GetLeftFightListTime() < -1)
                {
                    refreshFlag = true;
                }
            }
            else
            {
                refreshFlag = true;
            }
        }

        /// <summary>
        /// Fills at most six rows; the break leaves i at 6, so after the loop i equals the number
        /// of rows shown. Example: with 4 user ids and 6 pooled rows, rows 0–3 are initialized and
        /// rows 4–5 hidden; with no personal info i stays 0 and every pooled row is hidden.
        /// </summary>
        void ShowFightList()
        {
            TopArenaPersonalInfo info = HotfixArenaManager.topArenaHandler.personalInfo;
            int i = 0;
            if (info != null && info.UserId != null)
            {
                for (i = 0; i < info.UserId.Length; i++)
                {
                    if (i < 6)
                    {
                        uint openUserId = info.UserId[i];
                        uint score = info.GetOtherScore(i);
                        TopAreaFightListItem item;
                        if (i < _topAreaFightListItems.Count)
                        {
                            item = _topAreaFightListItems[i];
                        }
                        else
                        {
                            // A new row is instantiated from the prefab under the grid and bound
                            // to the TopAreaFightListItem hotfix type by name through a HotfixItem
                            // component, added if the prefab lacks one.
                            GameObject itemObj = GameObject.Instantiate(FightListItemPerfab, _fightListGrid.transform);
                            var hotfixItem = itemObj.GetComponent<HotfixItem>();
                            if (hotfixItem == null)
                                hotfixItem = itemObj.AddComponent<HotfixItem>();

                            hotfixItem.InitWithHotfixName(typeof(TopAreaFightListItem).Name);
                            item = hotfixItem.panel as TopAreaFightListItem;
                            _topAreaFightListItems.Add(item);
                        }
                        item.gameObject.SetActive(true);
                        item.Init(openUserId, score);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            for (; i < _topAreaFightListItems.Count; i++)
            {
                _topAreaFightListItems[i].gameObject.SetActive(false);
            }

            // Resetting the scroll view and repositioning the grid lay out the rows after their
            // active states changed.
            _fightListSv.ResetPosition();
            _fightListGrid.Reposition();
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public void OnPersonInfoBack()
        {
            // The rank list is requested when none is cached, in the same way Init does.
            if (!RankManager.HasRankListData(RankType.SingleTopArenaWin))
            {
                //请求一次排行榜
                RankManager.RequestRankList(RankType.SingleTopArenaWin, true, true, null);
            }
            ShowFightList();
            RefreshTime();
        }

        void OnTimeReset(TimeResetType type)
        {
            if (type == TimeResetType.Zero)
            {
                //若处于轮数第一天 则重新加载顶部信息
                if (HotfixArenaManager.topArenaHandler.GetCurStep() == 1)
                {
                    HotfixArenaManager.topArenaHandler.ReqPersonalData(false);
                }
            }
        }

        public  void OnClickRefresh(GameObject btn)
        {
            // Checks that the player holds at least the configured count of the refresh cost item
            // before asking; the manual refresh calls ReqPersonalData(true), while the automatic
            // one in RefreshTime passes false.
            if (ItemManager.GetItemCount(HotProjectDefined.topArena_refreshCostId) >= HotProjectDefined.topArena_refreshCostCount)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}{1}刷新挑战列表"), HotProjectDefined.topArena_refreshCostCount, ItemDefined.GetInstance().GetItemName(HotProjectDefined.topArena_refreshCostId)),
                    (o) =>
                    {
                        HotfixArenaManager.topArenaHandler.ReqPersonalData(true);
                    });
            }
            else
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(HotProjectDefined.topArena_refreshCostId)));
            }
        }

        public  void OnClickRefreshCD(GameObject btn)
        {
            // The diamond cost comes from the award table entry for topArena_ClearCostId, and the
            // request is sent only after the balance check passes and the player confirms.
            uint diamondCost = (uint)AwardManager.GetAwardDiamondCost(HotProjectDefined.topArena_ClearCostId);
            if (CostManager.VerifyBlueDiamond(diamondCost))
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}勾玉清除挑战冷却时间"), diamondCost), (o) =>
                {
                    HotfixArenaManager.topArenaHandler.ReqClearFightCD();
                });
            }
            else
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("勾玉不足")));
            }
        }
    }
}
