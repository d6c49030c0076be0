/*
 * Main six-throne panel: a rolling tab bar of throne items, two seat info groups for the selected
 * and preceding seats, and labels for stage times, rest time and fight cooldown. Init picks the
 * current handler from its argument, checks the server start time, restores the last tab,
 * refreshes the UI and sends init and server-list requests whose replies arrive through manager
 * events hooked in OnEnable. A per-second tick reruns the state check, which may close the panel
 * or open a different one when the throne state moves on. OnDisable unhooks everything and keeps
 * the selected tab in a static field for the next opening.
 */
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.Award;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;

namespace Dalnoro.Module
{
    /// <summary>
    /// 六界王座
    /// </summary>
    public class SixThronePanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Child lookups use fixed paths. The tab bar must be initialized before SetData gets it,
        /// and _throneList is filled in the tab items' order, so list index i belongs to seat i +
        /// 1.
        /// </summary>
        public override void Awake()
        {
            _rightBtn = transform.Find("RightButton").gameObject;
            _leftBtn = transform.Find("LeftButton").gameObject;
            _helpBtn = transform.Find("Title/HelpButton").gameObject;
            maskClickClose = false;
            // maskClickClose is cleared above so that clicking the mask does not close this panel.
            _rollShow = HotfixUIUtil.AddHotfixItemComponent<SealLandSelectExtend>(transform.Find("Extend"));

            _thrones = transform.Find("UIPanel/_tab").AddComponent<TabBar>();

            _throneCount = _thrones.transform.childCount;
            _thrones.Initialize();
            _rollShow.SetData(transform.GetComponent<UIPanel>(),
                              _thrones,
                              0.5f,
                              20,
                              52,
                              150.0f,
                              2);

            for (int i = 0; i < _thrones.items.Count; i++)
            {
                SixThoneShowItem sealLandBossShowItem = HotfixUIUtil.GetOrAddHotfixItemComponent<SixThoneShowItem>(_thrones.items[i].target.transform);
                _throneList.Add(sealLandBossShowItem);
            }
            _serverBtn = transform.Find("Panel/detailBtn").gameObject;
            serverNameLabel = transform.Find("Panel/Label").GetComponent<UILabel>();
            _restTimeLabel = transform.Find("_restTimeLabel").GetComponent<UILabel>();
            _fightCdLabel = transform.Find("_fightLImitTime").GetComponent<UILabel>();
            _endTimeLabel = transform.Find("Panel/_timeLabel").GetComponent<UILabel>();
            _endTimeLabel2 = transform.Find("Panel/_timeLabel/Label").GetComponent<UILabel>();
            playerInfoGroup0 = HotfixUIUtil.GetOrAddHotfixItemComponent<SixThonePlayerInfoShowGroup>(transform.Find("PlayerInfoGroup"));
            playerInfoGroup1 = HotfixUIUtil.GetOrAddHotfixItemComponent<SixThonePlayerInfoShowGroup>(transform.Find("PlayerInfoGroup2"));
            _refreshCdbtn = transform.Find("_fightLImitTime/RefreshCdbtn").gameObject;
            _historyBtn = transform.Find("_historyBtn").gameObject;
            _switchThoneBtn = HotfixUIUtil.GetOrAddHotfixItemComponent<SwithThroneBtn>(transform.Find("Panel/_anotherBtn"));


            // Sets the order of the inner Panel to 15.
            UIUtil.UpdatePanelOrder(transform.Find("Panel").GetComponent<UIPanel>(), 15);
        }

        TabBar _thrones;
        SealLandSelectExtend _rollShow;
        GameObject _rightBtn;
        GameObject _leftBtn;
        GameObject _helpBtn;
        GameObject _serverBtn;
        GameObject _refreshCdbtn;
        GameObject _historyBtn;
        UILabel serverNameLabel;
        UILabel _restTimeLabel;
        UILabel _fightCdLabel;
        UILabel _endTimeLabel;
        UILabel _endTimeLabel2;
        SwithThroneBtn _switchThoneBtn;

        SixThonePlayerInfoShowGroup playerInfoGroup0;
        SixThonePlayerInfoShowGroup playerInfoGroup1;

        /// <summary>
        /// Show items in tab order; RefreshThrones and RefreshInfoGroups rely on this order
        /// matching seat numbers.
        /// </summary>
        List<SixThoneShowItem> _throneList = new List<SixThoneShowItem>();
        int _throneCount;
        /// <summary>
        /// Static, so the selected tab is shared by every panel instance and survives closing; the
        /// first opening selects tab 5.
        /// </summary>
        static int lastSelect = 5;
        /// <summary>
        /// A null argument selects the area handler, a BaseSixThroneHandler is used as given, and
        /// any other object keeps the current handler. The all-server handler shows the history
        /// button and the all-server label; the area handler hides history and sets its label later
        /// in OnServerListBack. A failed start-time check closes the panel before any request is
        /// sent.
        /// </summary>
        public override void Init(System.Object obj = null, bool isResume = false)
        {
            if (obj == null)
            {
                ThroneNewManager.SetCurHandler(ThroneNewManager.SixAreaThroneManager);
            }
            else if (obj is BaseSixThroneHandler)
            {
                ThroneNewManager.SetCurHandler(obj as BaseSixThroneHandler);
            }

            if (ThroneNewManager.curHandler == ThroneNewManager.SixThroneManager)
            {
                _historyBtn.SetActive(true);
                serverNameLabel.text = LangDefined.GetText("全服");
                _serverBtn.gameObject.SetActive(false);
                if (!ThroneNewManager.SixThroneManager.VerifyServerStartTime(true))
                {
                    UIManager.HideModule(HotfixUIModuleName.SixThronePanel, true);
                    return;
                }
            }
            else
            {
                _historyBtn.SetActive(false);
                if (!ThroneNewManager.SixAreaThroneManager.VerifyServerStartTime(true))
                {
                    UIManager.HideModule(HotfixUIModuleName.SixThronePanel, true);
                    return;
                }

            }
            _thrones.SelectIndex = lastSelect;
            _rollShow.Init();

            RefreshTimeBool();
            RefreshInfoGroups();
            RefreshAllUI();
            ThroneNewManager.curHandler.ReqInit();
            ThroneNewManager.curHandler.ReqServerList();
        }

        /// <summary>
        /// Fills the two info groups with the selected seat and the one before it, wrapping from
        /// seat 1 to the last. With 6 tabs and SelectIndex 0, rightSf is 1 and leftSf is (0 + 6 -
        /// 1) % 6 + 1 = 6; with SelectIndex 5, they are 6 and 5. Every other throne item is grayed.
        /// </summary>
        void RefreshInfoGroups()
        {
            int rightSf = _thrones.SelectIndex + 1;
            int leftSf = (_thrones.SelectIndex + _throneCount - 1) % _throneCount + 1;
            playerInfoGroup0.Init(rightSf);
            playerInfoGroup1.Init(leftSf);
            for (int i = 0; i < _throneList.Count; i++)
            {
                if (i == rightSf - 1 || i == leftSf - 1)
                {
                    _throneList[i].SetGray(false);
                }
                else
                {
                    _throneList[i].SetGray(true);
                }
            }
        }

        public void RefreshAllUI()
        {
            RefreshThrones();
            RefreshRefreshCdBtnState();
        }
        /// <summary>
        /// 刷ui按钮显示状态
        /// </summary>
        public void RefreshThrones()
        {
            // Seat numbers start at 1 and follow list order.
            int index = 1;
            foreach (var item in _throneList)
            {
                item.Refresh(index);
                index++;
            }
        }
        /// <summary>
        /// 刷刷新cd按钮状态
        /// </summary>
        public void RefreshRefreshCdBtnState()
        {
            // The cooldown refresh button is shown only while cooling down during the fight state,
            // the same conditions OnClickRefreshCd checks.
            if (OldThroneAdropter.IsColding(ThroneNewManager.curHandler) && ThroneNewManager.curHandler.GetState() == CrossThroneState.FightState)
            {
                _refreshCdbtn.gameObject.SetActive(true);
            }
            else
            {
                _refreshCdbtn.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 刷刷新时间
        /// </summary>
        public bool RefreshTimeBool()
        {
            if (ThroneNewManager.curSixThroneHandler== null)
            {
                return false;
            }
            int state = ThroneNewManager.curSixThroneHandler.GetState();
            if (state == 0)
            {
                UIManager.HideModule(HotfixUIModuleName.SixThronePanel, true);
                return false;
            }
            else if (state == CrossThroneState.End)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("六界王座已结束"), 1);
                UIManager.HideModule(HotfixUIModuleName.SixThronePanel, true);
            }
            else if (state == CrossThroneState.WinState)
            {
                UIManager.ShowModule(HotfixUIModuleName.SixThroneShowPanel);
                UIManager.HideModule(HotfixUIModuleName.SixThronePanel, true);
                return false;
            }
            RefreshRefreshCdBtnState();
            ThroneNewHelper.SetBtnStateByCurManager(_switchThoneBtn, ThroneNewManager.curSixThroneHandler);
            string outTime = "";
            string outTime2 = "";
            ThroneNewManager.curSixThroneHandler.GetMainPanelTimeShow(ref outTime, ref outTime2);
            if (ThroneNewManager.curSixThroneHandler.GetState() == CrossThroneState.WinState)

            {
                _endTimeLabel.text = outTime;
                _endTimeLabel2.text = outTime2;
                _fightCdLabel.gameObject.SetActive(false);
            }
            else
            {

                _endTimeLabel.text = outTime;
                _endTimeLabel2.text = outTime2;

                // During rest time the rest label replaces the fight cooldown label; the two are
                // never shown together in this branch.
                bool isReset = false;
                isReset = ThroneNewManager.curSixThroneHandler.IsRestTime();
                _restTimeLabel.gameObject.SetActive(isReset);
                if (isReset)
                {
                    _restTimeLabel.text = ThroneNewManager.curSixThroneHandler.GetRestTimeShow2();
                }
                _fightCdLabel.gameObject.SetActive(!isReset);
            }
            // The cooldown is shown in red while cooling and yellow-green otherwise, wrapped in
            // the label's [c] tags.
            var time = OldThroneAdropter.GetShowColdingTime(ThroneNewManager.curSixThroneHandler);
            if (OldThroneAdropter.IsColding(ThroneNewManager.curSixThroneHandler))
            {
                _fightCdLabel.text = "[c]" + TextColorUtil.GetRed(TimeUtil.Format((uint)time, false, true)) + "[/c]";
            }
            else
            {
                _fightCdLabel.text = "[c]" + TextColorUtil.GetYellowGreen(TimeUtil.Format((uint)time, false, true)) + "[/c]";
            }
            return true;
        }
#region Button
        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {

        }

        /// <summary>
        /// Hooks clicks, tab changes, the three manager callbacks and the per-second tick;
        /// OnDisable removes each one.
        /// </summary>
        public override void OnEnable()
        {

            UIEventListener.Get(_rightBtn).onClick += OnClickRight;
            UIEventListener.Get(_leftBtn).onClick += OnClickLeft;
            UIEventListener.Get(_helpBtn).onClick += OnClickHelp;
            UIEventListener.Get(_serverBtn).onClick += OnClickServer;
            UIEventListener.Get(_refreshCdbtn).onClick += OnClickRefreshCd;
            UIEventListener.Get(_historyBtn).onClick += OnClickHistory;
            if (_switchThoneBtn != null)
            {
                UIEventListener.Get(_switchThoneBtn.gameObject).onClick += OnClickSwithThrone;
            }
            _thrones.OnSelectChanged += OnSelectChange;

            ThroneNewManager.CurServerListBack += OnServerListBack;
            ThroneNewManager.OnCurInitBack += OnInitInfoBack;
            ThroneNewManager.OnGoodThrone += OnGoodBack;
            Tick.AddSecondsInvoke(RefreshTime);
        }

        public override void OnDisable()
        {
            // Saves the selection before unhooking, so the next Init restores the same tab.
            lastSelect = _thrones.SelectIndex;
            UIEventListener.Get(_rightBtn).onClick -= OnClickRight;
            UIEventListener.Get(_leftBtn).onClick -= OnClickLeft;
            UIEventListener.Get(_helpBtn).onClick -= OnClickHelp;
            UIEventListener.Get(_serverBtn).onClick -= OnClickServer;
            UIEventListener.Get(_refreshCdbtn).onClick -= OnClickRefreshCd;
            UIEventListener.Get(_historyBtn).onClick -= OnClickHistory;
            if (_switchThoneBtn != null)
            {
                UIEventListener.Get(_switchThoneBtn.gameObject).onClick -= OnClickSwithThrone;
            }
            _thrones.OnSelectChanged -= OnSelectChange;
            ThroneNewManager.CurServerListBack -= OnServerListBack;
            ThroneNewManager.OnCurInitBack -= OnInitInfoBack;
            ThroneNewManager.OnGoodThrone -= OnGoodBack;
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        /// <summary>
        /// Acts only when the function is open; the cut-screen panel hides this panel and then runs
        /// the callback that tries to open the three-throne module.
        /// </summary>
        private void OnClickSwithThrone(GameObject go)
        {
            if (LevelOpenVerify.IsOpen(FuncFixedId.FightThrone2Open))
            {
                CutTheScreenPanelOpenParam openParam = new CutTheScreenPanelOpenParam();
                openParam.hidePanels = new string[] { HotfixUIModuleName.SixThronePanel };
                openParam.OpenPanel = () =>
                {
                    ThroneNewHelper.TryOpenThreeThroneSplitModule(true);
                };
                UIManager.ShowModule(HotfixUIModuleName.CutTheScreenPanel, openParam);
            }
        }

        private void OnClickServer(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneSpiitAreaDetailPanel);
        }

        public void OnClickHistory(GameObject btn)
        {
            UIManager.ShowModule(HotfixUIModuleName.SixThroneHistoryPanel);
        }

        /// <summary>
        /// Repeats the button's visibility checks and stops unless cooling in the fight state. The
        /// diamond cost comes from a different award for each handler; the request is sent only
        /// after the confirm alert, and a short balance shows a tip instead.
        /// </summary>
        private void OnClickRefreshCd(GameObject go)
        {
            if (!OldThroneAdropter.IsColding(ThroneNewManager.curHandler))
            {
                return;
            }
            if (ThroneNewManager.curHandler.GetState() != CrossThroneState.FightState)
            {
                return;
            }
            uint cost = 0;
            if (ThroneNewManager.curHandler == ThroneNewManager.SixThroneManager)
            {
                cost = (uint)AwardManager.GetAwardDiamondCost(HotProjectDefined.SixThrone_RefreshCdAward);
            }
            else
            {
                cost = (uint)AwardManager.GetAwardDiamondCost(HotProjectDefined.SixThrone2_RefreshCdAward);
            }
            if (CostManager.VerifyBlueDiamond(cost))
            {
                UIManager.ShowAlert(HotfixUIModuleName.DefaultConfirmAlertPanel,
                                  string.Format(LangDefined.GetText("是否消耗{0}{1}清除挑战冷却时间"), cost, ItemDefined.GetInstance().GetItemName(ItemId.GOLD_DIAMOND)),
                                  o =>
                                  {
                                      ThroneNewManager.curHandler.ReqRefreshCd(1);

                                  });
            }
            else
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(ItemId.GOLD_DIAMOND)));
            }
        }

        /// <summary>
        /// Called every second while enabled.
        /// </summary>
        void RefreshTime()
        {
            RefreshTimeBool();
            RefreshRefreshCdBtnState();

        }
#endregion


        /// <summary>
        /// 滑动改变 
        /// </summary>
        /// <param name="obj"></param>
        private void OnSelectChange(int obj)
        {
            RefreshInfoGroups();
        }

        /// <summary>
        /// A like reply for a seat updates each info group showing that seat, playing its animation
        /// and setting the new count, then schedules the item list popup after a timeout of 1.
        /// </summary>
        private void OnGoodBack(uint pos)
        {
            uint like = ThroneNewManager.curHandler.GetData((int)pos).like;
            if (playerInfoGroup0._pos == pos)
            {
                playerInfoGroup0.RefreshGood(true);
                playerInfoGroup0.RefreshLikeNumber(like);
            }
            if (playerInfoGroup1._pos == pos)
            {
                playerInfoGroup1.RefreshGood(true);
                playerInfoGroup1.RefreshLikeNumber(like);
            }
            timeOutId= Tick.AddTimeoutInvoke(DelayGetWindow, 1);
        }
         /// <summary>
         /// Id of the pending popup timeout, cleared when it fires.
         /// </summary>
         int timeOutId;
        public void DelayGetWindow()
        {
            timeOutId = 0;
            App.Property.PropertyManager.ShowItemList();
        }

        /// <summary>
        /// States above 2 refresh the panel; lower states close it and open the three-throne draw
        /// panel instead.
        /// </summary>
        private void OnInitInfoBack()
        {
            if (ThroneNewManager.curSixThroneHandler != null)
            {

                if (ThroneNewManager.curSixThroneHandler.GetState() > 2)
                {
                    RefreshAllUI();
                }
                else
                {
                    UIManager.HideModule(HotfixUIModuleName.SixThronePanel, true);
                    UIManager.ShowModule(HotfixUIModuleName.ThreeThroneDrawPanel);
                }
            }
        }

        /// <summary>
        /// Without server data for this server the player cannot take part, so a tip is shown and
        /// the panel closed. For the area handler the label shows the area number and the server
        /// detail button appears.
        /// </summary>
        private void OnServerListBack()
        {
            if (ThroneNewManager.curHandler.GetSelfServerData() == null)
            {
                UIManager.ShowFloatTips("未分配大区,无法参加");
                UIManager.HideModule(HotfixUIModuleName.SixThronePanel, true);
                return;
            }
            if (ThroneNewManager.curHandler == ThroneNewManager.SixAreaThroneManager)
            {
                serverNameLabel.text = string.Format(LangDefined.GetText("第{0}大区"), ThroneNewManager.curHandler.selfServerList.Area);
                _serverBtn.gameObject.SetActive(true);
            }

        }
        #region

        /// <summary>
        /// Buttons only start the roll tween; the selection change is then reported through
        /// OnSelectChange.
        /// </summary>
        private void OnClickRight(GameObject go)
        {
            _rollShow.InitTween(true);
        }

        private void OnClickLeft(GameObject go)
        {
            _rollShow.InitTween(false);

        }

        /// <summary>
        /// Help text id comes from the current six-throne handler, so the text differs between
        /// handlers.
        /// </summary>
        private void OnClickHelp(GameObject go)
        {
            TextDefinition definition = TextDefined.GetInstance().GetDefinition(ThroneNewManager.curSixThroneHandler.helpTextId);
            UIManager.ShowModule(HotfixUIModuleName.DesPanel, definition);
        }

        #endregion
    }
}
