/*
 * Runs the three-throne main screen. Init picks either the all-server or the split-server handler
 * as ThroneNewManager.curHandler, fills the three ThroneItem slots from that handler's data, and
 * then asks for state, init data and the server list. The events subscribed in OnEnable, plus a
 * once-per-second tick, keep the view in step with the server replies. When the state leaves the
 * fight phase, the panel hides itself or hands off to the draw or show panel. Profiles that are
 * not cached are fetched one at a time through roleReqIds, and each reply fills the slot whose
 * holder matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.ThreeThrone;
using Dalnoro.Enums;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.ThroneNew;
using Dalnoro.Mount;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    class ThreeThronePanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Invoked only on the split-server branch of Init, after the handler has been switched;
        /// the null-conditional call means it needs no subscriber.
        /// </summary>
        public   static Action EnterThisPanel;
        private ThroneItem[] items = null;
        private GameObject helpBtn;
        private GameObject rankBtn;
        private GameObject rankAwardBtn;
        private GameObject _historyBtn;
        private GameObject _closeBtn;

        /// <summary>
        /// Queue of holder role ids whose profiles were not in the user cache. RefreshUI requests
        /// the head of the queue, and OnUserInfoResult drops the answered id and requests the next
        /// one. The Contains check keeps an id from being queued twice.
        /// </summary>
        private List<uint> roleReqIds=new List<uint>();
        private UILabel  _fightCdLabel;
        private UIDynamicLoader _loader;
        private UIPanel _uiPanel;
        private UILabel _endTimeLabel;
        private UILabel _endTimeLabel2;
        private GameObject _refreshCostCdBtn;
        private UILabel  _restTimeLabel;
        private UIGrid btnGrid;
        private GameObject _shopBtn;
        /// <summary>
        /// Switch button whose look is reset from the current handler on every RefreshTimeBool
        /// call.
        /// </summary>
        private SwithThroneBtn throneBtn;
            public override void Awake()
        {
            maskClickClose = false;
            // Slot i shows throne id i+1 in RefreshUI and OnGoodBack.
            items = new ThroneItem[3];
            btnGrid = transform.Find("PanelGroup/BtnGrid").GetComponent<UIGrid>();
            items[0] = transform.Find("PanelGroup/ThroneItem").AddHotfixItemComponent<ThroneItem>();
            items[1] = transform.Find("PanelGroup/ThroneItem (1)").AddHotfixItemComponent<ThroneItem>();
            items[2] = transform.Find("PanelGroup/ThroneItem (2)").AddHotfixItemComponent<ThroneItem>();
            helpBtn = transform.Find("PanelGroup/Title/HelpContainer/HelpButton").gameObject;
            rankBtn = transform.Find("PanelGroup/BtnGrid/_rankBtn").gameObject;
            rankAwardBtn = transform.Find("PanelGroup/BtnGrid/_rankAwardBtn").gameObject;
            _historyBtn = transform.Find("PanelGroup/BtnGrid/_historyBtn").gameObject;
            _closeBtn = transform.Find("PanelGroup/Title/TopTween/CloseButton").gameObject;
            _fightCdLabel = transform.Find("PanelGroup/TimeLabel").GetComponent<UILabel>();
            _restTimeLabel = transform.Find("PanelGroup/RestTimeLabel").GetComponent<UILabel>();
            _endTimeLabel = transform.Find("PanelGroup/_endTimeLabel").GetComponent<UILabel>();
            _endTimeLabel2 = transform.Find("PanelGroup/_endTimeLabel/_timeLabel (1)").GetComponent<UILabel>();
            _loader = transform.AddComponent<UIDynamicLoader>();
            _uiPanel = transform.GetComponent<UIPanel>();
            _refreshCostCdBtn = transform.Find("PanelGroup/TimeLabel/_refreshCdBtn").gameObject;
            _shopBtn = transform.Find("PanelGroup/ShopButton").gameObject;
            throneBtn = transform.Find("PanelGroup/_anotherBtn").GetOrAddHotfixItemComponent<SwithThroneBtn>();
        }
        public override void Init(object obj = null,bool isResume=false)
        {
            // Passing the int 1, or the AllServerManager instance itself, selects the all-server
            // handler and shows the history button. Anything else, including null, takes the
            // split-server branch. For example, Init(2) or Init() ends on SplitServerManager with
            // history hidden.
            if (obj != null&&obj is int&&(int)obj==1)
            {
                ThroneNewManager.SetCurHandler(ThroneNewManager.AllServerManager);
                _historyBtn.SetActive(true);
            }
            else if(obj!=null&&obj is BaseThroneNewHandler&&(BaseThroneNewHandler)obj==ThroneNewManager.AllServerManager)
            {
                ThroneNewManager.SetCurHandler(ThroneNewManager.AllServerManager);
                _historyBtn.SetActive(true);
            }
            else
            {
                //标记进入分服的自然日
                HotfixPlayerPrefsUtil.SetThreeThrone();
                ThroneNewManager.SetCurHandler(ThroneNewManager.SplitServerManager);
                EnterThisPanel?.Invoke();
                _historyBtn.SetActive(false);
            }
            // The history button's active state has just changed, so the grid is laid out again to
            // fit the buttons that remain.
            btnGrid.Reposition();
            // The time refresh may hide the panel, but its result is ignored. RefreshUI still
            // draws from the handler's current data before the three requests go out, and the
            // replies arrive later through the OnEnable subscriptions.
            RefreshTimeBool();
            RefreshUI();
            ThroneNewManager.curHandler.GetState();
            ThroneNewManager.curHandler.ReqInit();
            ThroneNewManager.curHandler.ReqServerList();
        }
        public void RefreshUI()
        {
            // The dynamic background loader is set up again on every refresh, not only on the
            // first one.
            _loader.Init(gameObject, _uiPanel, "Dynamic/Bg", HotfixDynamicBgFixedId.ThreeThrone);
            for (int i = 0; i < items.Length; i++)
            {
                // GetData and GetThroneName take the 1-based throne id, so slot 0 reads throne 1.
                var throneData = ThroneNewManager.curHandler.GetData(i+1);
                uint roleId = throneData.roleId;
                string throneName = ThroneNewManager.curHandler.GetThroneName((uint)(i+1));
                DateTime time = TimeUtil.ToServerLocalDateTime(throneData.startTime);
                // Robot holders take the handler's robot info at once. A real player uses the
                // cached profile if there is one; otherwise the id is queued, and the slot keeps
                // its old profile until the reply arrives.
                if (!ProjectSetting.IsRobot(roleId))
                {
                    UserInfo userInfo = UserManager.GetUserCacheInfo(roleId);
                    if (userInfo != null)
                    {
                        items[i].InitUserInfo(userInfo);
                    }
                    else
                    {
                        if (!roleReqIds.Contains(roleId))
                        {
                            roleReqIds.Add(roleId);
                        }
                    }
                }
                else
                {
                    items[i].InitUserInfo(OldThroneAdropter.GetRobotInfo(ThroneNewManager.curHandler));
                }
                // The throne fields are always set, even while the profile is pending, so the
                // name, like count and timer show right away.
                items[i].InitInfo((uint)(i+1), roleId, throneName, (int)throneData.like, time);
            }
            // Only one request is sent here; the rest are chained by OnUserInfoResult. Trace with
            // queue [5,9]: request 5, queue becomes [9]; the reply for 5 fills its slot, and
            // because the queue is not empty, 9 is requested; the reply for 9 removes it, the
            // queue is empty, and the chain stops.
            if (roleReqIds.Count>0)
            {
                UserManager.RequestUserInfo(roleReqIds[0]);
                roleReqIds.RemoveAt(0);
            }
            RefreshRefreshCdBtnState();
        }
        public void RefreshRefreshCdBtnState()
        {
            // The paid cooldown-clear button shows only while a challenge cooldown is running and
            // the state is Pking.
            if (OldThroneAdropter.IsColding(ThroneNewManager.curHandler) && ThroneNewManager.curHandler.GetState() == (int)ThreeThroneState.Pking)
            {
                _refreshCostCdBtn.gameObject.SetActive(true);
            }
            else
            {
                _refreshCostCdBtn.gameObject.SetActive(false);
            }
            

        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Every subscription here has a matching removal in OnDisable, so a hidden panel gets no
        /// server or click callbacks.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(helpBtn).onClick += OnClickHelp;
            UIEventListener.Get(rankBtn).onClick += OnClickRankBtn;
            UIEventListener.Get(rankAwardBtn).onClick += OnClickRankAwardBtn;
            UIEventListener.Get(throneBtn.gameObject).onClick += OnClickSwitch;
            ThroneNewManager.CurServerListBack += OnServerListBack;
            ThroneNewManager.OnCurInitBack += OnInitInfoBack;
            ThroneNewManager.OnGoodThrone += OnGoodBack;
            UIManager.OnModuleHide += OnModuleHide;
            UserManager.OnUserInfoResult += OnUserInfoResult;
            UIEventListener.Get(_historyBtn).onClick += OnClickHistory;
            UIEventListener.Get(_refreshCostCdBtn).onClick += OnClickRefreshCd;
            UIEventListener.Get(_shopBtn).onClick += OnClickShop;
            // The shop button is only switched off here, never back on.
            if (HotChannelManager.IsHideSkin)
            {
                _shopBtn.SetActive(false);
            }
            // RefreshTime runs once per second while the panel is enabled.
            Tick.AddSecondsInvoke(RefreshTime);
        }

        public override void OnDisable()
        {
            UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
            UIEventListener.Get(rankBtn).onClick -= OnClickRankBtn;
            UIEventListener.Get(rankAwardBtn).onClick -= OnClickRankAwardBtn;
            UIEventListener.Get(throneBtn.gameObject).onClick -= OnClickSwitch;
            ThroneNewManager.CurServerListBack -= OnServerListBack;
            ThroneNewManager.OnCurInitBack -= OnInitInfoBack;
            ThroneNewManager.OnGoodThrone -= OnGoodBack;
            UIManager.OnModuleHide -= OnModuleHide;
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            UIEventListener.Get(_historyBtn).onClick -= OnClickHistory;
            UIEventListener.Get(_refreshCostCdBtn).onClick -= OnClickRefreshCd;
            UIEventListener.Get(_shopBtn).onClick -= OnClickShop;
            Tick.RemoveSecondsInvoke(RefreshTime);

            // Cancels the delayed reward window scheduled by OnGoodBack if it has not fired yet.
            if (timeOutId != 0)
            {
                Tick.RemoveTimeoutInvoke(timeOutId);
            }
        }

        void OnClickSwitch(GameObject go)
        {
            // Does nothing unless the throne-battle function is open for the player.
            if (!LevelOpenVerify.IsOpen(FuncFixedId.ThroneBattle, true))
            {
              return;
            }
            // The switch goes through the screen-cut panel, which hides this panel and then runs
            // OpenPanel to open the six-throne split module.
            CutTheScreenPanelOpenParam cutTheScreenPanelOpenParam = new CutTheScreenPanelOpenParam();
            cutTheScreenPanelOpenParam.hidePanels = new string[] { HotfixUIModuleName.ThreeThronePanel };
            cutTheScreenPanelOpenParam.OpenPanel = ()=> { ThroneNewHelper.TryOpenSixThroneSplitModule(false); };
            UIManager.ShowModule(HotfixUIModuleName.CutTheScreenPanel, cutTheScreenPanelOpenParam);
        }

        void OnClickShop(GameObject go)
        {
            UIManager.ShowModule("ShopNewPanel", HotfixShopType.ThreeThrone);
        }

        void OnClickRefreshCd(GameObject go)
        {
            // The conditions are checked again on click, because the button's visibility is only
            // refreshed by RefreshUI and the per-second tick.
            if (!OldThroneAdropter.IsColding(ThroneNewManager.curHandler))
            {
                return;
            }
            if (ThroneNewManager.curHandler.GetState() != (int)ThreeThroneState.Pking)
            {
                return;
            }
            uint cost = 0;
            // The diamond price comes from a different award entry for the all-server and
            // split-server handlers.
            if (ThroneNewManager.curHandler== ThroneNewManager.AllServerManager)
            {
                cost = (uint)AwardManager.GetAwardDiamondCost(HotProjectDefined.Throne_RefreshCdAward);

            }
            else
            {
                cost = (uint)AwardManager.GetAwardDiamondCost(HotProjectDefined.Throne2_RefreshCdAward);
            }
            // The confirm dialog appears only if the player can pay; confirming sends
            // ReqRefreshCd(1). Otherwise a floating tip names item 2 as the currency that is
            // short.
            if (CostManager.VerifyBlueDiamond(cost))
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}勾玉清除挑战冷却时间"), cost), (o) =>
                {
                    ThroneNewManager.curHandler.ReqRefreshCd(1);
                });
            }
            else
            {

                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(2u)), 1f);
            }
        }

        void OnUserInfoResult(UserInfo userInfo)
        {
            // The id may already be gone, because RefreshUI removes the head of the queue when it
            // sends the request.
            if (roleReqIds.Contains(userInfo.userId))
            {
                roleReqIds.Remove(userInfo.userId);
            }
            // Every slot is checked, so one player who holds more than one throne gets all of
            // those slots filled.
            foreach (var item in items)
            {
                if (item.roleId==userInfo.userId)
                {
                    item.InitUserInfo(userInfo);
                }
            }
            if (roleReqIds.Count > 0)
            {
                UserManager.RequestUserInfo(roleReqIds[0]);
            }

        }
        void OnModuleHide(string name,bool isOpenPanel)
        {
            // When the draw panel closes, this panel refreshes if the state has reached Pking, and
            // otherwise closes as well.
            if (name == HotfixUIModuleName.ThreeThroneDrawPanel)
            {
                if (ThroneNewManager.curHandler.GetState()>=(int)ThreeThroneState.Pking)
                {
                    RefreshUI();
                }
                else
                {
                    UIManager.HideModule(HotfixUIModuleName.ThreeThronePanel);
                }
            }
        }

        /// <summary>
        /// The argument is the 1-based id of the liked throne. Every slot's like count is
        /// refreshed, but only the matching slot plays its animation. For example, obj = 2 animates
        /// items[1].
        /// </summary>
        void OnGoodBack(uint obj)
        {
            for (int i = 0; i < items.Length; i++)
            {
                var throneData = ThroneNewManager.curHandler.GetData(i + 1);
                items[i].RefreshLikeNumber(throneData.like);
                items[i].RefreshGood(obj==(i+1));
            }
            // The id is kept so that OnDisable can cancel the pending call; the reward item list
            // opens one second after a like.
            timeOutId = Tick.AddTimeoutInvoke(DelayGetWindow, 1f);
        }
        int timeOutId = 0;
        public void DelayGetWindow()
        {
            // Cleared first, so that OnDisable sees nothing pending once this has run.
            timeOutId = 0;
            PropertyManager.ShowItemList("");
        }
        void OnClickHelp(GameObject btn)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition(ThroneNewManager.curHandler.helpTextId));
        }

        void OnClickRankBtn(GameObject btn)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneScoreRankPanel);
        }

        void OnClickRankAwardBtn(GameObject btn)
        {
            // Each handler has its own rank-award list; if curHandler is neither handler, no panel
            // opens.
            if (ThroneNewManager.curHandler== ThroneNewManager.AllServerManager)
            {
                var awardDefs = ThreeThroneDefined.GetInstance().rankAwardList;
                UIManager.ShowModule(HotfixUIModuleName.ThroneRankAwardPanel, awardDefs);
            }
            else if(ThroneNewManager.curHandler == ThroneNewManager.SplitServerManager)
            {
                var awardDefs = ThreeThroneDefined.GetInstance().rankAwardAreaList;
                UIManager.ShowModule(HotfixUIModuleName.ThroneRankAwardPanel, awardDefs);
            }
        }

        void OnClickHistory(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneHistoryPanel);
        }
        void OnServerListBack()
        {
            // A null self-server entry means the player has no region, so the panel shows a tip
            // and closes.
            if (ThroneNewManager.curHandler.GetSelfServerData()==null)
            {
                UIManager.ShowFloatTips("未分配大区,无法参加");
                UIManager.HideModule(HotfixUIModuleName.ThreeThronePanel);
            }
        }
        void  OnInitInfoBack()
        {
            // Init replies are ignored while curThreeHandler is null. From Pking onward the slots
            // are redrawn; before that, this panel is swapped for the draw panel.
            if (ThroneNewManager.curThreeHandler!=null)
            {
                if (ThroneNewManager.curHandler.GetState()>=(int)ThreeThroneState.Pking)
                {
                RefreshUI();
                }
                else
                {
                    UIManager.HideModule(HotfixUIModuleName.ThreeThronePanel);
                    UIManager.ShowModule(HotfixUIModuleName.ThreeThroneDrawPanel);
                }
            }
        }
        void RefreshTime()
        {
            RefreshTimeBool();
        }        
        /// <summary>
        /// Returns false when there is no handler, or when the state is NoServer or PkEnd, both of
        /// which hide the panel and skip the label updates. Closed also hides the panel, but still
        /// updates the labels and returns true. In ServerInit, ReqInit is sent again on every tick
        /// until the state changes.
        /// </summary>
        public bool RefreshTimeBool()
        {
            if (ThroneNewManager.curThreeHandler == null)
            {
                return false;
            }
            ThroneNewHelper.SetBtnStateByCurManager(throneBtn, ThroneNewManager.curHandler);
            int serverState = ThroneNewManager.curHandler.GetState();
            if (serverState == (int)ThreeThroneState.NoServer)
            {
                UIManager.HideModule(HotfixUIModuleName.ThreeThronePanel);
                return false;
            }
            if (serverState == (int)ThreeThroneState.ServerInit)
            {
                ThroneNewManager.curHandler.ReqInit();
            }
            else if (serverState == (int)ThreeThroneState.Closed)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("三清王座已结束"));
                UIManager.HideModule(HotfixUIModuleName.ThreeThronePanel);
            }
            else if (serverState == (int)ThreeThroneState.PkEnd)
            {
                UIManager.ShowModule(HotfixUIModuleName.ThreeThroneShowPanel);
                UIManager.HideModule(HotfixUIModuleName.ThreeThronePanel);
                return false;
            }
            RefreshRefreshCdBtnState();
            string label = "";
            string endTimeLabel = "";
            ThroneNewManager.curHandler.GetMainPanelTimeShow(ref label, ref endTimeLabel);
            // With PkEnd the fight-cooldown label is hidden; in any other state, either the
            // rest-time label or the fight-cooldown label is shown, never both.
            if (ThroneNewManager.curHandler.GetState()==(int)ThreeThroneState.PkEnd)
            {
                _endTimeLabel.text=label;
                _endTimeLabel2.text = endTimeLabel;
                _fightCdLabel.gameObject.SetActive(false);
            }
            else
            {
                _endTimeLabel.text = label;
                _endTimeLabel2.text = endTimeLabel;
                bool isRestTime=false;
                isRestTime = ThroneNewManager.curHandler.IsRestTime();
                _restTimeLabel.gameObject.SetActive(isRestTime);
                if (isRestTime)
                {
                    _restTimeLabel.text = ThroneNewManager.curHandler.GetRestTimeShow2();
                }
                _fightCdLabel.gameObject.SetActive(!isRestTime);
            }
        // The cooldown label is drawn red while cooling and yellow-green otherwise. The seconds
        // are cast to uint before TimeUtil.Format.
        double showColdingTime = OldThroneAdropter.GetShowColdingTime(ThroneNewManager.curHandler);

            if (OldThroneAdropter.IsColding(ThroneNewManager.curHandler))
            {
                _fightCdLabel.text = "[c]" + TextColorUtil.GetRed(TimeUtil.Format((uint)showColdingTime,false,true)) + "[/c]";
            }
            else
            {
                _fightCdLabel.text = "[c]" + TextColorUtil.GetYellowGreen(TimeUtil.Format((uint)showColdingTime, false, true)) + "[/c]";
            }
         
            return true;
        }
        



    }
}
