/*
 * Shows the three thrones of either the all-server or the split-server throne handler, picked from
 * the argument given to Init. Init stores the chosen handler on ThroneNewManager, requests its
 * rank list if none is cached, asks the handler to ReqInit and draws at once; the OnCurInitBack
 * event redraws once fresh data arrives. Each item gets its occupant's profile from the user
 * cache, from robot data, or from a queue of server requests sent one at a time, with the next one
 * sent from OnUserInfoResult. A per-second tick refreshes the time labels and closes this panel
 * and related panels once the handler's state is no longer 3.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ThreeThroneNewPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Invoked from Init only in the split-server branch.
        /// </summary>
        public static Action EnterThisPanel;

        private ThroneNewItem[] items;
        private GameObject helpBtn;
        private GameObject rankBtn;
        private GameObject rankAwardBtn;
        private GameObject _historyBtn;
        private GameObject _closeBtn;
        private UIDynamicLoader _loader;
        private UIPanel _uiPanel;
        private UILabel _endTimeLabel;
        private UILabel _endTimeLabel2;
        private UILabel _restTimeLabel;
        private UIGrid btnGrid;
        private GameObject _shopBtn;
        private SwithThroneBtn throneBtn;

        /// <summary>
        /// Id of the one-second delayed call scheduled after a like; zero means none is pending,
        /// which lets OnDisable tell whether there is anything to cancel.
        /// </summary>
        private int timeOutId;

        public override void Awake()
        {
            maskClickClose = false;

            // Slot i always shows throne position i + 1, so every handler lookup below adds one to
            // the array index.
            items = new ThroneNewItem[3];
            btnGrid = transform.Find("PanelGroup/BtnGrid").GetComponent<UIGrid>();
            items[0] = HotfixUIUtil.AddHotfixItemComponent<ThroneNewItem>(transform.Find("PanelGroup/ThroneItem"));
            items[1] = HotfixUIUtil.AddHotfixItemComponent<ThroneNewItem>(transform.Find("PanelGroup/ThroneItem (1)"));
            items[2] = HotfixUIUtil.AddHotfixItemComponent<ThroneNewItem>(transform.Find("PanelGroup/ThroneItem (2)"));
            helpBtn = transform.Find("PanelGroup/Title/HelpContainer/HelpButton").gameObject;
            rankBtn = transform.Find("PanelGroup/BtnGrid/_rankBtn").gameObject;
            rankAwardBtn = transform.Find("PanelGroup/BtnGrid/_rankAwardBtn").gameObject;

            _closeBtn = transform.Find("PanelGroup/Title/TopTween/CloseButton").gameObject;
            _restTimeLabel = transform.Find("PanelGroup/RestTimeLabel").GetComponent<UILabel>();
            _endTimeLabel = transform.Find("PanelGroup/_endTimeLabel").GetComponent<UILabel>();
            _endTimeLabel2 = transform.Find("PanelGroup/_endTimeLabel/_timeLabel (1)").GetComponent<UILabel>();
            _loader = transform.AddComponent<UIDynamicLoader>();
            _uiPanel = transform.GetComponent<UIPanel>();
            _shopBtn = transform.Find("PanelGroup/ShopButton").gameObject;
            throneBtn = HotfixUIUtil.GetOrAddHotfixItemComponent<SwithThroneBtn>(transform.Find("PanelGroup/_anotherBtn"));
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Only an int of 1 or the all-server handler itself selects all-server mode; null, any
            // other int or any other object falls to split-server, e.g. Init(1) is all-server and
            // Init(null) or Init(2) is split-server.
            if (obj != null && obj is int && (int)obj == 1)
            {
                ThroneNewManager.SetCurHandler(ThroneNewManager.AllServerManager);
            }
            else if (obj != null && obj is BaseThroneNewHandler && (BaseThroneNewHandler)obj == ThroneNewManager.AllServerManager)
            {
                ThroneNewManager.SetCurHandler(ThroneNewManager.AllServerManager);
            }
            else
            {
                ThroneNewManager.SetCurHandler(ThroneNewManager.SplitServerManager);
                HotfixPlayerPrefsUtil.SetThreeThrone();

                EnterThisPanel?.Invoke();
            }

            // The rank list is requested only when no cached data exists for the current handler's
            // rank type.
            if (!RankManager.HasRankListData((RankType)ThroneNewManager.curHandler.RankType))
            {
                RankManager.RequestRankList((RankType)ThroneNewManager.curHandler.RankType, true);
            }

            // RefreshUI draws from whatever the handler already holds; when the ReqInit reply
            // arrives, OnCurInitBack calls RefreshUI again with the new data.
            ThroneNewManager.curHandler.ReqInit();
            RefreshUI();
        }

        public void RefreshUI()
        {
            btnGrid.Reposition();
            _loader.Init(gameObject, _uiPanel, "Dynamic/Bg",
                HotfixDynamicBgFixedId.ThreeThrone);
            for (int i = 0; i < items.Length; i++)
            {
                // GetData takes the 1-based throne position, not the slot index.
                ThroneData data = ThroneNewManager.curHandler.GetData(i + 1);

                DateTime time = data.startTime.ToServerLocalDateTime();
                uint roleId = data.roleId;
                string name = ThroneNewManager.curHandler.GetThroneName((uint)(i + 1));
                items[i].InitInfo((uint)(i + 1), roleId, name, (int)data.like, time);
                
                
                
                //判断是否是机器人,有缓存信息用缓存信息,没得话,用机器人信息
                if (!ProjectSetting.IsRobot(roleId))
                {
                    UserInfo userInfo = UserManager.GetUserCacheInfo(roleId);
                    if (userInfo != null)
                    {
                        items[i].InitUserInfo(userInfo);
                    }
                    else if (!roleReqIds.Contains(roleId))
                    {
                        roleReqIds.Add(roleId);
                    }
                }
                else
                {
                    // Robot occupants never go through the user cache or a server request; their
                    // profile is built from the handler's robot data for that position.
                    UserInfo userInfo=ThroneNewHelper.GetRobotUserInfo(ThroneNewManager.curHandler.GetRobotInfo((uint)(i+1),roleId));
                    items[i].InitUserInfo(userInfo);
                }
            }

            if (roleReqIds.Count > 0)
            {
                // Only the head of the queue is requested here; OnUserInfoResult removes the
                // answered id and requests the next, so requests go out one after another.
                UserManager.RequestUserInfo(roleReqIds[0]);
            }


            RefreshTime();
        }

        public void RefreshTime()
        {
            // The state is read once and used for the close check at the end, after the labels are
            // updated.
            int state = ThroneNewManager.curHandler.GetState();
            string day="";
            string hour="";
            // The handler fills both strings through ref; they start empty so the labels stay
            // blank if it leaves them unset.
            ThroneNewManager.curHandler.GetMainPanelTimeShow(ref day,ref hour);
            _endTimeLabel.text = day;
            _endTimeLabel2.text =hour;

            bool isRestTime = ThroneNewManager.curHandler.IsRestTime();
            _restTimeLabel.gameObject.SetActive(isRestTime);
            if (isRestTime)
            {
                _restTimeLabel.text = ThroneNewManager.curHandler.GetRestTimeShow2();
            }


            //三清按钮刷新
            ThroneNewHelper.SetBtnStateByCurManager(throneBtn,ThroneNewManager.curHandler);
            // Any state other than 3 closes this panel and the match, fight-setting and formation
            // panels, shows a tip and tries to open the throne show; the check runs from Init's
            // first draw and on every one-second tick.
            if (state!=3)
            {
                UIManager.HideModule(HotfixUIModuleName.ThreeThroneNewPanel, true);
                UIManager.HideModule(HotfixUIModuleName.ThroneNewMatchPanel, true);
                UIManager.HideModule("FightSettingPanel2", true);
                UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel, true);
                UIManager.ShowFloatTips("三清王座 状态 变更");
                ThroneNewHelper.TryOpenThreeThroneShow(false);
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
        /// Queue of real-player ids whose profile was not cached; OnDisable clears it so a reopened
        /// panel rebuilds it from scratch.
        /// </summary>
        List<uint> roleReqIds = new List<uint>();

        public override void OnEnable()
        {
            UIEventListener.Get(helpBtn).onClick += OnClickHelp;
            UIEventListener.Get(rankBtn).onClick += OnClickRankBtn;
            UIEventListener.Get(rankAwardBtn).onClick += OnClickRankAwardBtn;
            UIEventListener.Get(throneBtn.gameObject).onClick += OnClickSwitch;
            UIEventListener.Get(_shopBtn).onClick += OnClickShop;
            // The shop button is only ever hidden here, never reactivated by this class.
            if (HotChannelManager.IsHideSkin)
            {
                _shopBtn.SetActive(false);
            }
            ThroneNewManager.OnGoodThrone += OnGoodBack;
            ThroneNewManager.OnCurInitBack += OnInitCallBack;
            ThroneNewManager.OnEnterFightBack += OnFightBack;

            UserManager.OnUserInfoResult += OnUserInfoResult;
            Tick.AddSecondsInvoke(TimeTick);
        }

        public override void OnDisable()
        {
            // Dropping queued ids on disable stops results that arrive later from starting another
            // request chain.
            roleReqIds.Clear();
            UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
            UIEventListener.Get(rankBtn).onClick -= OnClickRankBtn;
            UIEventListener.Get(rankAwardBtn).onClick -= OnClickRankAwardBtn;
            UIEventListener.Get(throneBtn.gameObject).onClick -= OnClickSwitch;
            UIEventListener.Get(_shopBtn).onClick -= OnClickShop;
            ThroneNewManager.OnGoodThrone -= OnGoodBack;
            ThroneNewManager.OnCurInitBack -= OnInitCallBack;
            ThroneNewManager.OnEnterFightBack -= OnFightBack;
            
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            Tick.RemoveSecondsInvoke(TimeTick);
            // Cancelling the pending timeout keeps DelayGetWindow from running after the panel is
            // disabled.
            if (timeOutId!=0)
            {
                Tick.RemoveTimeoutInvoke(timeOutId);
                timeOutId = 0;
            }
        }

        /// <summary>
        /// After a fight result the handler data is requested again, and the init callback then
        /// redraws through RefreshUI.
        /// </summary>
        private void OnFightBack(int arg1, bool arg2)
        {
            ThroneNewManager.curHandler.ReqInit();
        }

        /// <summary>
        /// The argument is the liked throne position; every item refreshes its count, but only the
        /// matching one plays its like animation, e.g. 2 makes items[1] call RefreshGood(true).
        /// </summary>
        private void OnGoodBack(uint obj)
        {
            for (int i = 0; i < items.Length; i++)
            {
                ThroneData data = ThroneNewManager.curHandler.GetData(i + 1);
                items[i].RefreshLikeNumber(data.like);
                items[i].RefreshGood(obj==i+1);
            }
            timeOutId = Tick.AddTimeoutInvoke(DelayGetWindow, 1f);
        }

        public void DelayGetWindow()
        {
            // Reset first, because the timeout has already fired and OnDisable must not try to
            // cancel it.
            timeOutId = 0;
            PropertyManager.ShowItemList("", 1);
        }

        private void OnInitCallBack()
        {
            RefreshUI();
        }

        /// <summary>
        /// Results for ids not in the queue, such as ones requested elsewhere, still update any
        /// item whose occupant matches.
        /// </summary>
        private void OnUserInfoResult(UserInfo userInfo)
        {
            if (roleReqIds.Contains(userInfo.userId))
            {
                roleReqIds.Remove(userInfo.userId);
            }

            foreach (ThroneNewItem item in items)
            {
                if (item.roleId == userInfo.userId)
                {
                    item.InitUserInfo(userInfo);
                }
            }
            // Sends the next queued request, keeping the one-at-a-time chain going until the queue
            // is empty.
            if (roleReqIds.Count > 0)
            {
                UserManager.RequestUserInfo(roleReqIds[0]);
            }
        }

        private void OnClickSwitch(GameObject go)
        {
            // Nothing happens unless the three_throne function is open; the cut-screen panel hides
            // this panel and then runs OpenPanel to open the split throne module.
            if (LevelOpenVerify.IsOpen(FuncFixedId.three_throne))
            {
                CutTheScreenPanelOpenParam openParam=new CutTheScreenPanelOpenParam();
                openParam.hidePanels = new[] {HotfixUIModuleName.ThreeThroneNewPanel};
                openParam.OpenPanel = () =>
                {
                    ThroneNewHelper.TryOpenSixThroneSplitModule(false);
                };
                UIManager.ShowModule(HotfixUIModuleName.CutTheScreenPanel, openParam);
            }
        }

        private void OnClickShop(GameObject go)
        {
            UIManager.ShowModule("ShopNewPanel", HotfixShopType.ThreeThrone);
        }

        void OnClickHelp(GameObject btn)
        {
            // The help text id comes from the current handler, so each mode can show its own help.
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition(ThroneNewManager.curHandler.helpTextId));
        }

        void OnClickRankBtn(GameObject btn)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneScoreRankPanel);
        }

        void TimeTick()
        {
            RefreshTime();
        }

        void OnClickHistory(GameObject go)
        {
        }

        void OnClickRankAwardBtn(GameObject btn)
        {
            // The award list depends on which handler is current; for any other handler the click
            // does nothing.
            if (ThroneNewManager.curHandler==ThroneNewManager.AllServerManager)
            {
                List<ThreeThroneRankAwardDefintion> awardDefs = ThreeThroneDefined.GetInstance().rankAwardList;
                UIManager.ShowModule(HotfixUIModuleName.ThroneRankAwardPanel, awardDefs);
            }
            else if (ThroneNewManager.curHandler==ThroneNewManager.SplitServerManager)
            {
                List<ThreeThroneRankAwardDefintion> awardDefs = ThreeThroneDefined.GetInstance().rankAwardAreaList;
                UIManager.ShowModule(HotfixUIModuleName.ThroneRankAwardPanel, awardDefs);
            }
        }
    }
}
