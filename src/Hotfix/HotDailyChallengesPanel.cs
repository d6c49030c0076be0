/*
 * Adds one-tap batch sweeping to the daily challenges panel and reworks several of its methods,
 * each taking the panel as its first argument. Private panel state is read and written through
 * ClassPrivateTool. The panel's own versions are run through the __Hotfix_ fields. A sweep click
 * builds two static queues: item exchanges (buying extra tries) and mop-up requests. After
 * confirmation, CheckAllSweep sends the head of one queue. OnExchanged and OnMopUpEvent remove
 * that head when its reply arrives and call CheckAllSweep again, until both queues are empty.
 * _source links the static sweep code to the enabled panel. It is set in OnEnable and cleared in
 * OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App;
using Dalnoro.App.Duplicate;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.Award;
using Dalnoro.App.Version;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// One queued mop-up: the section, the id of its highest passed level, and the run count, which
    /// for an all-sweep adds purchasable tries to the free ones.
    /// </summary>
    public class DailyChallengesReqInfo
    {
        public int sectionId;
        public int levelId;
        public int times;
    }

    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.DailyChallengesPanel))]
    public static class HotDailyChallengesPanel
    {
        /// <summary>
        /// Pending requests, sent from the head. A non-empty queue makes both click handlers return
        /// at once, so a second sweep cannot start while one is pending or awaiting confirmation.
        /// </summary>
        public static List<DailyChallengesReqInfo> sweepReqList = new List<DailyChallengesReqInfo>();
        /// <summary>
        /// Purchases queued by OnClickAllSweep. Each entry's limit holds the number of tries to
        /// buy. CheckAllSweep sends all of these before any mop-up.
        /// </summary>
        public static List<AwardExchangeInfo> exchangeSweepReqList = new List<AwardExchangeInfo>();

        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_SetDesInfo;
        private static wxb.Hotfix __Hotfix_OnHelpBtnClick;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        /// <summary>
        /// Time of the latest burst start. OnMopUpEvent pairs it with ReqCount to limit how fast
        /// requests are sent.
        /// </summary>
        public static float lastReqTime;
        public static int ReqCount;

        //局部函数替换 SetList
        [wxb.ReplaceFunction]
        public static void SetList(Dalnoro.Module.DailyChallengesPanel panel)
        {
            // Panel fields are fetched by name, so these strings must match the panel's field
            // names exactly.
            List<DailyChallengeItemInfo> _itemInfoList = ClassPrivateTool.GetPrivateField(panel, "_itemInfoList") as List<DailyChallengeItemInfo>;
            List<LevelDefinition> _levelDefList = ClassPrivateTool.GetPrivateField(panel, "_levelDefList") as List<LevelDefinition>;
            DailyChallengeType _type = (DailyChallengeType)ClassPrivateTool.GetPrivateField(panel, "_type");
            List<DailyChallengesItem> _itemList = ClassPrivateTool.GetPrivateField(panel, "_itemList") as List<DailyChallengesItem>;
            UIScrollView _scrollView = ClassPrivateTool.GetPrivateField(panel, "_scrollView") as UIScrollView;
            UIGrid _grid = ClassPrivateTool.GetPrivateField(panel, "_grid") as UIGrid;
            GameObject _itemObject = ClassPrivateTool.GetPrivateField(panel, "_itemObject") as GameObject;

            // Cleared even when the section has no levels, so the list never keeps entries from
            // the previously selected tab.
            _itemInfoList.Clear();
            _levelDefList = DuplicateDefined.GetInstance().GetLevelDefinitionList((uint)_type);
            // Written back because the local only holds the new list reference and the panel field
            // would otherwise keep the old one.
            ClassPrivateTool.SetPrivateField(panel, "_levelDefList", _levelDefList);
            if (_levelDefList != null && _levelDefList.Count > 0)
            {
                List<DailyChallengeItemInfo> openList = new List<DailyChallengeItemInfo>();
                List<DailyChallengeItemInfo> unOpenList = new List<DailyChallengeItemInfo>();

                for (int i = 0; i < _levelDefList.Count; i++)
                {
                    LevelDefinition levelDef = _levelDefList[i];

                    DailyChallengeItemInfo info = new DailyChallengeItemInfo();
                    info.sectionId = (uint)_type;
                    info.levelId = levelDef.id;
                    info.openLevel = levelDef.openLevel;

                    // The isOpen value of each new info decides its bucket. Levels are sorted into
                    // open and unopened, keeping definition order within each bucket.
                    if (info.isOpen)
                    {
                        openList.Add(info);
                    }
                    else
                    {
                        unOpenList.Add(info);
                    }
                }

                // Open levels are shown newest-first, then unopened ones in definition order; e.g.
                // open A,B,C and closed D give C,B,A,D.
                openList.Reverse();
                _itemInfoList.AddRange(openList);
                _itemInfoList.AddRange(unOpenList);
                UIUtil.CreateChildForGrid<DailyChallengeItemInfo, DailyChallengesItem>(_itemInfoList, _itemList, _grid, _scrollView, _itemObject, true);

                UIManager.depthHandler.SetSubSortingOrder(panel, _grid.transform);
                // Children are renamed by grid index, giving them stable names such as
                // DailyChallengesItem0.
                for (int i = 0; i < _grid.transform.childCount; i++)
                {
                    _grid.transform.GetChild(i).gameObject.name = "DailyChallengesItem" + i;
                }
            }

            // Runs even without levels so the sweep buttons reflect the current counts; it does
            // nothing while _source is null.
            RefreshSweepBtnState();
        }

        //局部函数替换 SetTimesInfo
        [wxb.ReplaceFunction]
        public static void SetTimesInfo(Dalnoro.Module.DailyChallengesPanel panel)
        {
            DailyChallengeType _type = (DailyChallengeType)ClassPrivateTool.GetPrivateField(panel, "_type");
            UILabel _timesLabel = ClassPrivateTool.GetPrivateField(panel, "_timesLabel") as UILabel;

            int maxTimes;
            int maxTimesFree = 0;
            // The return value is the tries left and goes before the slash; the out value goes
            // after it.
            maxTimes = SubscribeManager.GetDailyChallengesLeftTime((uint)_type, out maxTimesFree);
            _timesLabel.text = string.Format("{0}/{1}", maxTimes, maxTimesFree);
        }

        //局部函数替换 Init
        [wxb.ReplaceFunction]
        public static void Init(Dalnoro.Module.DailyChallengesPanel panel, object obj = null, bool isResume = false)
        {
            // The panel's own Init runs first, so the loading mask looked up next already exists
            // under the panel.
            __Hotfix_Init.Invoke(panel, obj, isResume);
            var mask = panel.transform.Find("LoadingPanelCopy").GetComponent<UIPanel>();
            // The mask is raised two steps in panel order and starts hidden; the sweep start
            // methods show it while requests run.
            UIUtil.UpdatePanelOrder(mask, 2);
            mask.gameObject.SetActive(false);
            if (VersionManager.isCloseVip) (ClassPrivateTool.GetPrivateField(panel, "_addBtn") as GameObject).SetActive(false);
        }

        public static Dalnoro.Module.DailyChallengesPanel _source;

        //局部函数替换 SetRedPoint
        [wxb.ReplaceFunction]
        public static void SetRedPoint(Dalnoro.Module.DailyChallengesPanel panel, Transform tagItem, DailyChallengeDefinition def)
        {
            // IsOpen is a private panel method called by name, with tips suppressed. The red point
            // shows only for an open section with tries left.
            if ((bool)ClassPrivateTool.CallPrivateMethod(panel, "IsOpen", (int)def.sectionId, false))
            {
                int maxTimesFree = 0;
                if (SubscribeManager.GetDailyChallengesLeftTime(def.sectionId, out maxTimesFree) > 0)
                {
                    tagItem.transform.Find("RedPoint").gameObject.SetActive(true);
                }
                else
                {
                    tagItem.transform.Find("RedPoint").gameObject.SetActive(false);
                }
            }
            else
            {
                tagItem.transform.Find("RedPoint").gameObject.SetActive(false);
            }
        }

        //局部函数替换 OnAddBtnClick
        [wxb.ReplaceFunction]
        private static void OnAddBtnClick(Dalnoro.Module.DailyChallengesPanel panel, GameObject go)
        {
            DailyChallengeType _type = (DailyChallengeType)ClassPrivateTool.GetPrivateField(panel, "_type");
            // Nothing happens if the section has no challenge definition.
            DailyChallengeDefinition def = DailyChallengeDefined.GetInstance().GetDefinition((uint)_type);
            if (def != null)
            {
                var award = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);
                // Buying is offered only when the award is not at its client limit and has a
                // non-zero limit; otherwise a tip explains why.
                if (!AwardManager.IsToLimitClient(award.id) && AwardManager.GetAwardLimit(award.id) != 0)
                {
                    var info = AwardExchangeInfo.GetAwardExchangeInfo(award);
                    info.get = new AwardInfoDefinition();
                    info.title = LangDefined.GetText("购买次数");
                    if (info.def != null)
                    {
                        bool _isLimit = false;
                        // GetAwardIsLimit returns the cap and reports through _isLimit whether it
                        // applies. A capped award shows cap minus times used (e.g. 5 − 3 = 2); an
                        // uncapped one gets a null limit.
                        int limit = AwardManager.GetAwardIsLimit(info.def, ref _isLimit);

                        if (_isLimit)
                        {
                            info.limit = limit - AwardManager.GetTimes(award.id);
                        }
                        else
                        {
                            info.limit = null;
                        }

                        UIManager.ShowModule("AwardExchangePanel", info);
                    }
                }
                else
                {
                    // At full VIP level, the tip says the daily cap is reached; below that, the
                    // tip suggests raising VIP.
                    if (VIPDefined.GetInstance().IsFullLevel(UserManager.vipLevel))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("当天可购买次数已达上限"), 1f);
                        return;
                    }

                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当天可购买次数已用完，可提升{0}增加购买次数"), FuncFixedName.Vip), 1f);
                }
            }
        }

        //局部函数替换 SetDesInfo
        [wxb.ReplaceFunction]
        public static void SetDesInfo(Dalnoro.Module.DailyChallengesPanel panel, string title)
        {
            DailyChallengeType _type = (DailyChallengeType)ClassPrivateTool.GetPrivateField(panel, "_type");

            // Only this section gets the custom effect color. It is set before the panel's own
            // SetDesInfo runs.
            if (_type == DailyChallengeType.DRAGON_TREASURES)
            {
                (ClassPrivateTool.GetPrivateField(panel, "_desLabel") as UILabel).effectColor = new Color(0.92f, 0.35f, 0.24f);
            }

            __Hotfix_SetDesInfo.Invoke(panel, title);
        }

        //局部函数替换 OnHelpBtnClick
        [wxb.ReplaceFunction]
        public static void OnHelpBtnClick(Dalnoro.Module.DailyChallengesPanel panel, GameObject go)
        {
            DailyChallengeType _type = (DailyChallengeType)ClassPrivateTool.GetPrivateField(panel, "_type");

            // This section uses the "DailyChallengeGemHelp" text; every other section keeps the
            // panel's own help behavior.
            if (_type == DailyChallengeType.DRAGON_TREASURES)
            {
                UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("DailyChallengeGemHelp"));
            }
            else
            {
                __Hotfix_OnHelpBtnClick.Invoke(panel, go);
            }
        }

        //局部函数替换 IsOpen
        [wxb.ReplaceFunction]
        private static bool IsOpen(Dalnoro.Module.DailyChallengesPanel panel, int id, bool isShowTip)
        {
            // Maps section ids to function-unlock ids and checks them with LevelOpenVerify; any id
            // not listed counts as closed.
            if (id == 10001)
            {
                return LevelOpenVerify.IsOpen(FuncFixedId.RUNE, isShowTip);
            }
            else if (id == 10002)
            {
                return LevelOpenVerify.IsOpen(FuncFixedId.PET_EXP, isShowTip);
            }
            else if (id == 10003)
            {
                return LevelOpenVerify.IsOpen(FuncFixedId.PET_RANK, isShowTip);
            }
            else if (id == 10016)//龙宝实验室
            {
                return LevelOpenVerify.IsOpen(FuncFixedId.DRAGON_TREASURES, isShowTip);
            }

            return false;
        }

        /// <summary>
        /// Sweep click handlers are attached before the panel's own OnEnable runs. OnDisable
        /// removes them so repeated enables don't stack handlers.
        /// </summary>
        [wxb.ReplaceFunction]
        public static void OnEnable(Dalnoro.Module.DailyChallengesPanel source)
        {
            // Stored for the static sweep code, which has no panel argument.
            _source = source;
            var btn_free = source.transform.Find("ContainerTask/Container/FreeSweepBtn").gameObject;
            var btn_all = source.transform.Find("ContainerTask/Container/AllSweepBtn").gameObject;
            UIEventListener.Get(btn_free).onClick += OnClickFreeSweep;
            UIEventListener.Get(btn_all).onClick += OnClickAllSweep;
            __Hotfix_OnEnable.Invoke(source);
        }

        [wxb.ReplaceFunction]
        public static void OnDisable(Dalnoro.Module.DailyChallengesPanel source)
        {
            // Unsubscribing also covers a sweep still in flight when the panel closes; removing a
            // delegate that was never added does nothing in C#.
            AwardManager.OnExchanged -= OnExchanged;
            DailyChallengesManager.OnMopUpEvent -= OnMopUpEvent;
            var btn_free = source.transform.Find("ContainerTask/Container/FreeSweepBtn").gameObject;
            var btn_all = source.transform.Find("ContainerTask/Container/AllSweepBtn").gameObject;
            UIEventListener.Get(btn_free).onClick -= OnClickFreeSweep;
            UIEventListener.Get(btn_all).onClick -= OnClickAllSweep;
            // Queues are emptied and pending timeouts removed, so no later reply or
            // DelayCheck/DelayCloseMask call runs the queue against the null _source.
            sweepReqList.Clear();
            exchangeSweepReqList.Clear();
            _source = null;
            Tick.RemoveTimeoutInvoke(DelayCheck);
            Tick.RemoveTimeoutInvoke(DelayCloseMask);
            __Hotfix_OnDisable.Invoke(source);
        }
        /// <summary>
        /// 免费扫荡
        /// </summary>
        public static void FreeSweepStart()
        {
            (_source.transform.Find("LoadingPanelCopy").GetComponent<UIPanel>()).gameObject.SetActive(true);
            // Pairs with ShowGetItem, which CheckAllSweep calls once both queues are empty.
            HotDailyChallengesManager.OpenGet();
            // Subscribed only for the sweep's duration; CheckAllSweep unsubscribes once the queues
            // drain.
            AwardManager.OnExchanged += OnExchanged;
            DailyChallengesManager.OnMopUpEvent += OnMopUpEvent;
            // Opens a new throttle window before the first request is sent.
            lastReqTime = Time.time;
            ReqCount = 0;
            CheckAllSweep();
            // DelayCloseMask is scheduled with a timeout of 7, so the mask is hidden even if the
            // queue stalls; a normal finish removes this timeout.
            Tick.AddTimeoutInvoke(DelayCloseMask, 7f);
        }
        /// <summary>
        /// 全部扫荡
        /// </summary>
        public static void AllSweepStart()
        {
            (_source.transform.Find("LoadingPanelCopy").GetComponent<UIPanel>()).gameObject.SetActive(true);
            // Same sequence as FreeSweepStart; the two differ only in what the click handler
            // queued, since AllSweep also queues purchases.
            HotDailyChallengesManager.OpenGet();
            AwardManager.OnExchanged += OnExchanged;
            DailyChallengesManager.OnMopUpEvent += OnMopUpEvent;
            lastReqTime = Time.time;
            ReqCount = 0;
            CheckAllSweep();
            Tick.AddTimeoutInvoke(DelayCloseMask, 7f);
        }

        /// <summary>
        /// Greys each sweep button whose total is zero. Free runs count for sections with at least
        /// one passed level. The all-sweep total also includes purchasable tries, but only for
        /// awards with an active cap.
        /// </summary>
        public static void RefreshSweepBtnState()
        {
            if (_source != null)
            {
                var btn_free = _source.transform.Find("ContainerTask/Container/FreeSweepBtn").gameObject;
                var btn_all = _source.transform.Find("ContainerTask/Container/AllSweepBtn").gameObject;

                Dictionary<int, DailyChallengeType> tabDic = ClassPrivateTool.GetPrivateField(_source, "_tabDic") as Dictionary<int, DailyChallengeType>;
                int freeTimesAll = 0;
                int allTimesAll = 0;
                foreach (var tabPair in tabDic)
                {
                    uint sectionId = (uint)tabPair.Value;
                    int maxLevel = 0;
                    maxLevel = GetMaxSweepLevel(sectionId, maxLevel);
                    // Sections with no passed level are skipped, since there is no level to sweep.
                    if (maxLevel == 0) continue;


                    var def = DailyChallengeDefined.GetInstance().GetDefinition(sectionId);
                    int maxTimesFree = 0;
                    int maxTimes = SubscribeManager.GetDailyChallengesLeftTime(sectionId, out maxTimesFree);
                    freeTimesAll += maxTimes;

                    if (!AwardManager.IsToLimitClient(def.awardId) && AwardManager.GetAwardLimit(def.awardId) != 0)
                    {
                        var info = AwardExchangeInfo.GetAwardExchangeInfo(AwardDefined.GetInstance().GetAwardDefinition(def.awardId));
                        if (info.def != null)
                        {
                            bool _isLimit = false;
                            AwardManager.GetAwardIsLimit(info.def, ref _isLimit);

                            if (_isLimit)
                            {
                                int times = AwardManager.GetAwardLimit(def.awardId) - AwardManager.GetTimes(def.awardId);
                                info.limit = times;
                                // E.g. 2 free tries plus a cap of 5 with 3 used adds 2 + 2 = 4.
                                allTimesAll += (times + maxTimes);
                            }
                        }
                    }
                }

                var widget = btn_free.GetComponent<UIWidget>();
                if (widget != null)
                {
                    widget.SetGray(freeTimesAll == 0);
                }

                widget = btn_all.GetComponent<UIWidget>();
                if (widget != null)
                {
                    widget.SetGray(allTimesAll == 0);
                }
            }
        }

        public static void OnClickAllSweep(GameObject btn)
        {
            // A non-empty queue means a sweep is already confirmed or awaiting confirmation, so
            // the click is ignored.
            if (sweepReqList.Count > 0 || exchangeSweepReqList.Count > 0)
            {
                return;
            }

            // Total purchase cost per item id, merged across sections, so a shared currency is
            // checked once against its full sum.
            Dictionary<uint, int> exchangeSweepTimesAllCost = new Dictionary<uint, int>();

            Dictionary<int, DailyChallengeType> tabDic = ClassPrivateTool.GetPrivateField(_source, "_tabDic") as Dictionary<int, DailyChallengeType>;
            int allTimes = 0;
            bool canSweep = false;
            foreach (var tabPair in tabDic)
            {
                uint sectionId = (uint)tabPair.Value;

                List<LevelDefinition> _levelDefList = DuplicateDefined.GetInstance().GetLevelDefinitionList(sectionId);
                int maxLevel = 0;
                maxLevel = GetMaxSweepLevel(sectionId, maxLevel);
                if (maxLevel == 0) continue;
                canSweep = true;


                var def = DailyChallengeDefined.GetInstance().GetDefinition(sectionId);
                int maxTimesFree = 0;
                int maxTimes = SubscribeManager.GetDailyChallengesLeftTime(sectionId, out maxTimesFree);
                DailyChallengesReqInfo reqInfo = new DailyChallengesReqInfo();
                reqInfo.sectionId = (int)sectionId;
                reqInfo.levelId = maxLevel;
                reqInfo.times = maxTimes;
                allTimes += maxTimes;

                if (!AwardManager.IsToLimitClient(def.awardId) && AwardManager.GetAwardLimit(def.awardId) != 0)
                {
                    var info = AwardExchangeInfo.GetAwardExchangeInfo(AwardDefined.GetInstance().GetAwardDefinition(def.awardId));
                    info.get = new AwardInfoDefinition();
                    if (info.def != null)
                    {
                        bool _isLimit = false;
                        AwardManager.GetAwardIsLimit(info.def, ref _isLimit);

                        if (_isLimit)
                        {
                            int times = AwardManager.GetAwardLimit(def.awardId) - AwardManager.GetTimes(def.awardId);
                            info.limit = times;
                            // A section's mop-up count covers its free tries plus the tries
                            // bought; the purchases are queued first, so the tries exist when the
                            // mop-up is sent.
                            reqInfo.times += times;
                            allTimes += times;

                            if (times > 0)
                            {
                                exchangeSweepReqList.Add(info);
                                // E.g. 3 tries at a cost of 10 each adds 30 to that item's total;
                                // two sections using the same item at 30 and 20 make 50.
                                int cost = times * info.cost.count;
                                AddCost(exchangeSweepTimesAllCost, info.cost.id, cost);
                            }
                        }
                    }
                }

                // A section with no free tries and nothing to buy is not queued.
                if (reqInfo.times > 0)
                {
                    sweepReqList.Add(reqInfo);
                }
            }

            if (!canSweep)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("没有可以扫荡的关卡"), 1f);
                sweepReqList.Clear();
                exchangeSweepReqList.Clear();
            }

            // If no free or purchasable runs are left anywhere, the queues are dropped and nothing
            // is confirmed.
            if (allTimes == 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("剩余免费扫荡次数不足"), 1f);
                sweepReqList.Clear();
                exchangeSweepReqList.Clear();
                return;
            }

            string costNameTips = "";
            foreach (var exchangeSweepTimesAllCostPair in exchangeSweepTimesAllCost)
            {
                // Every cost item must be fully covered; the first shortfall shows a tip, drops
                // both queues and aborts. Covered costs are joined into the confirmation text.
                if (ItemManager.GetItemCount(exchangeSweepTimesAllCostPair.Key) >= exchangeSweepTimesAllCostPair.Value)
                {
                    costNameTips += " " + exchangeSweepTimesAllCostPair.Value + ItemDefined.GetInstance().GetItemName(exchangeSweepTimesAllCostPair.Key);
                }
                else
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}数量不足"), ItemDefined.GetInstance().GetItemName(exchangeSweepTimesAllCostPair.Key)), 1f);
                    sweepReqList.Clear();
                    exchangeSweepReqList.Clear();
                    return;
                }
            }

            string alertText = "";
            // With no purchases queued, the confirmation says only free tries will be used.
            if (costNameTips != "")
            {
                alertText = string.Format(LangDefined.GetText("是否消耗{0}进行扫荡"), costNameTips);
            }
            else
            {
                alertText = LangDefined.GetText("是否消耗所有免费次数进行扫荡");
            }

            // Queues stay filled while the alert is open; confirming starts the sweep and
            // cancelling clears them through OnCancel.
            UIManager.ShowAlert(
                "DefaultConfirmAlertPanel",
                alertText,
                F => {
                    AllSweepStart();
                },
                OnCancel
            );
        }

        /// <summary>
        /// Queues only mop-ups, using free tries, and never buys any.
        /// </summary>
        public static void OnClickFreeSweep(GameObject btn)
        {
            if (sweepReqList.Count > 0 || exchangeSweepReqList.Count > 0)
            {
                return;
            }

            Dictionary<uint, int> exchangeSweepTimesAllCost = new Dictionary<uint, int>();

            Dictionary<int, DailyChallengeType> tabDic = ClassPrivateTool.GetPrivateField(_source, "_tabDic") as Dictionary<int, DailyChallengeType>;
            int allTimes = 0, allTimesAdd = 0;
            bool canSweep = false;
            foreach (var tabPair in tabDic)
            {
                uint sectionId = (uint)tabPair.Value;

                int maxLevel = 0;
                maxLevel = GetMaxSweepLevel(sectionId, maxLevel);
                DailyChallengeDefinition def = DailyChallengeDefined.GetInstance().GetDefinition(sectionId);
                int maxTimesFree = 0;
                int maxTimes = SubscribeManager.GetDailyChallengesLeftTime(sectionId, out maxTimesFree);

                // A section with free tries but no passed level sets canSweep, which decides which
                // of the two tips is shown when nothing is queued.
                if (maxLevel == 0)
                {
                    if (maxTimes > 0)
                    {
                        canSweep = true;
                    }
                    continue;
                }

                DailyChallengesReqInfo reqInfo = new DailyChallengesReqInfo();
                reqInfo.sectionId = (int)sectionId;
                reqInfo.levelId = maxLevel;
                reqInfo.times = maxTimes;
                allTimes += maxTimes;

                if (reqInfo.times > 0)
                {
                    sweepReqList.Add(reqInfo);
                }
            }

            if (allTimes == 0)
            {
                if (canSweep)
                {
                    UIManager.ShowFloatTips("没有可以扫荡的关卡", 1f);
                    sweepReqList.Clear();
                    exchangeSweepReqList.Clear();
                }
                else
                {
                    UIManager.ShowFloatTips("剩余免费扫荡次数不足", 1f);
                    sweepReqList.Clear();
                    exchangeSweepReqList.Clear();
                }

                return;
            }

            UIManager.ShowAlert(
                            "DefaultConfirmAlertPanel",
                            LangDefined.GetText("是否消耗所有免费次数进行扫荡"),
                            F => {
                                FreeSweepStart();
                            },
                            OnCancel
                        );
        }

        /// <summary>
        /// Cancel clears both queues so the sweep buttons work again.
        /// </summary>
        private static void OnCancel(object obj)
        {
            sweepReqList.Clear();
            exchangeSweepReqList.Clear();
        }

        /// <summary>
        /// Returns the id of the last level, in definition order, that GetIsPass reports as passed;
        /// if none is passed it returns the maxLevel argument. E.g. levels 101, 102, 103 with the
        /// first two passed give 102.
        /// </summary>
        private static int GetMaxSweepLevel(uint sectionId, int maxLevel)
        {
            List<LevelDefinition> _levelDefList = DuplicateDefined.GetInstance().GetLevelDefinitionList(sectionId);
            for (int i = 0; i < _levelDefList.Count; i++)
            {
                if (DailyChallengesManager.GetIsPass((int)sectionId, (int)_levelDefList[i].id) == true)
                {
                    maxLevel = (int)_levelDefList[i].id;
                }
            }

            return maxLevel;
        }

        /// <summary>
        /// Scheduled fallback that hides the loading mask if the sweep has not finished by then.
        /// </summary>
        public static void DelayCloseMask()
        {
            (_source.transform.Find("LoadingPanelCopy").GetComponent<UIPanel>()).gameObject.SetActive(false);
        }

        /// <summary>
        /// Sends one request per call: first every queued purchase, then every mop-up. The reply
        /// handlers pop the head and call back here. When both queues are empty, it ends the sweep.
        /// </summary>
        public static void CheckAllSweep()
        {
            if (exchangeSweepReqList.Count > 0)
            {
                // Buys the queued number of tries; limit is always set here because entries are
                // queued only when _isLimit holds.
                AwardManager.Exchange(exchangeSweepReqList[0].def.id, exchangeSweepReqList[0].limit.Value, false);
                ReqCount++;
            }
            else if (sweepReqList.Count > 0)
            {
                HotDailyChallengesManager.HotfixReqMopUp(sweepReqList[0].sectionId, sweepReqList[0].levelId, sweepReqList[0].times);
                ReqCount++;
            }
            else
            {
                HotDailyChallengesManager.ShowGetItem();
                AwardManager.OnExchanged -= OnExchanged;
                DailyChallengesManager.OnMopUpEvent -= OnMopUpEvent;

                TabBar _tabBar = ClassPrivateTool.GetPrivateField(_source, "_tabBar") as TabBar;
                Dictionary<int, DailyChallengeType> _tabDic = ClassPrivateTool.GetPrivateField(_source, "_tabDic") as Dictionary<int, DailyChallengeType>;
                // Red points are refreshed on every tab through the panel's SetRedPoint, since
                // free tries have changed. A tab with no _tabDic entry is looked up as type 0.
                foreach (var item in _tabBar.items)
                {
                    Transform tabTarget = item.target.transform;
                    DailyChallengeType _type = 0;
                    _tabDic.TryGetValue(_tabBar.GetTabIndex(item), out _type);
                    var def = DailyChallengeDefined.GetInstance().GetDefinition((uint)_type);
                    ClassPrivateTool.CallPrivateMethod(_source, "SetRedPoint", tabTarget, def);
                }

                // Counters reset and the pending mask timeout is dropped because the sweep
                // finished normally.
                ReqCount = 0;
                lastReqTime = 0;
                Tick.RemoveTimeoutInvoke(DelayCloseMask);
                (_source.transform.Find("LoadingPanelCopy").GetComponent<UIPanel>()).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Replies for other awards are ignored. Only a reply matching the head entry's id moves
        /// the queue on.
        /// </summary>
        private static void OnExchanged(AwardTimesInfo obj)
        {
            if (exchangeSweepReqList.Count > 0)
            {
                if (exchangeSweepReqList[0].def.id == obj.Id)
                {
                    exchangeSweepReqList.RemoveAt(0);
                    CheckAllSweep();
                }
            }
        }

        /// <summary>
        /// Only a result for the head entry's section moves the queue on; results for other
        /// sections are ignored.
        /// </summary>
        private static void OnMopUpEvent(BattleResultInfo arg1, int arg2)
        {
            if (sweepReqList.Count > 0)
            {
                if (sweepReqList[0].sectionId == arg1.sectionId)
                {
                    sweepReqList.RemoveAt(0);
                    // Requests go out at once while they stay within one second of lastReqTime and
                    // ReqCount is at most 15. Past that, the next one waits for DelayCheck. E.g.
                    // once 16 requests are sent within a second, the next waits.
                    if (Time.time - lastReqTime < 1 && ReqCount <= 15) //15保险措施，一秒请求15次会限制以防万一。
                    {
                        CheckAllSweep();
                    }
                    else
                    {
                        Tick.AddTimeoutInvoke(DelayCheck, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a new throttle window and sends the next request.
        /// </summary>
        private static void DelayCheck()
        {
            lastReqTime = Time.time;
            ReqCount = 0;
            CheckAllSweep();
        }

        /// <summary>
        /// Adds the cost to the running total for that item id, creating the entry on first use.
        /// </summary>
        private static void AddCost(Dictionary<uint, int> exchangeSweepTimesAllCost, uint id, int cost)
        {
            if (exchangeSweepTimesAllCost.ContainsKey(id))
            {
                exchangeSweepTimesAllCost[id] += cost;
            }
            else
            {
                exchangeSweepTimesAllCost[id] = cost;
            }
        }
    }
}
