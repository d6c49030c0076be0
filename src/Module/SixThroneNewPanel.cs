/*
 * Main panel of the six-throne view, with a rotating row of throne seat models, an info group for
 * the selected seat, and labels for cycle time and rest time. Init chooses the current handler,
 * using the six-area handler when no argument is passed, and restores the last selected seat. When
 * the handler's state is 3, Init also asks for init data and the server list. Replies come back as
 * ThroneNewManager events: OnCurInitBack redraws every seat model or switches to the draw panel,
 * and CurServerListBack fills in the server name or closes the panel. A once-per-second tick
 * redraws the time labels and closes the panel when the six-throne state is no longer 3.
 * Subscriptions made in OnEnable are removed in OnDisable, which also stores the selected index
 * for the next opening.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Popup;
using Dalnoro.App.Property;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class SixThroneNewPanel : IGameHotFixPanelInterface
    {
        #region 动画节点

        TabBar _thrones; //层级展示的根节点

        /// <summary>
        /// One show item per tab, in tab order, so list index i holds seat i + 1.
        /// </summary>
        List<SixThoneShowItem> _throneList = new List<SixThoneShowItem>();
        SealLandSelectExtend _rollShow;

        #endregion

        #region UI节点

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
        SwithThroneBtn _switchThoneBtn; //切换跨服 区服

        /// <summary>
        /// Group 0 shows the selected seat. Group 1 is hidden on each selection but is still
        /// checked when a like arrives.
        /// </summary>
        SixThoneNewPlayerInfoShowGroup playerInfoGroup0;
        SixThoneNewPlayerInfoShowGroup playerInfoGroup1;

        #endregion

        /// <summary>
        /// Number of children under the tab root, read once in Awake.
        /// </summary>
        int _throneCount;

        /// <summary>
        /// Id of the timeout started in OnGoodBack, reset to 0 when it fires.
        /// </summary>
        int timeOutId;

        public override void Awake()
        {
            _rightBtn = transform.Find("RightButton").gameObject;
            _leftBtn = transform.Find("LeftButton").gameObject;
            _helpBtn = transform.Find("Title/HelpButton").gameObject;

            maskClickClose = false;


            _rollShow = HotfixUIUtil.AddHotfixItemComponent<SealLandSelectExtend>(transform.Find("Extend"));


            _thrones = transform.Find("UIPanel/_tab").AddComponent<TabBar>();

            // The seat count comes from the tab children, so seats are defined by the children
            // under UIPanel/_tab.
            _throneCount = _thrones.transform.childCount;

            _thrones.Initialize();

            _rollShow.SetData(transform.GetComponent<UIPanel>(), _thrones, 0.5f, 20, 52, 150f, 2);
            for (int i = 0; i < _thrones.items.Count; i++)
            {
                // GetOrAdd reuses an item component already on the tab target when there is one.
                SixThoneShowItem item = _thrones.items[i].target.transform.GetOrAddHotfixItemComponent<SixThoneShowItem>();
                _throneList.Add(item);
            }

            _serverBtn = transform.Find("Panel/detailBtn").gameObject;
            serverNameLabel = transform.Find("Panel/Label").GetComponent<UILabel>();
            _restTimeLabel = transform.Find("_restTimeLabel").GetComponent<UILabel>();
            _fightCdLabel = transform.Find("_fightLImitTime").GetComponent<UILabel>();
            _endTimeLabel = transform.Find("Panel/_timeLabel").GetComponent<UILabel>();
            _endTimeLabel2 = transform.Find("Panel/_timeLabel/Label").GetComponent<UILabel>();
            playerInfoGroup0 = transform.Find("PlayerInfoGroup").GetOrAddHotfixItemComponent<SixThoneNewPlayerInfoShowGroup>();
            playerInfoGroup1 = transform.Find("PlayerInfoGroup2").GetOrAddHotfixItemComponent<SixThoneNewPlayerInfoShowGroup>();

            _refreshCdbtn = this.transform.Find("_fightLImitTime/RefreshCdbtn").gameObject;
            _historyBtn = this.transform.Find("_historyBtn").gameObject;
            _switchThoneBtn = transform.Find("Panel/_anotherBtn").GetOrAddHotfixItemComponent<SwithThroneBtn>();

            UIUtil.UpdatePanelOrder(transform.Find("Panel").GetComponent<UIPanel>(), 15);;
        }


        /// <summary>
        /// Static, so it survives closing and reopening the panel. It starts at 5, which means seat
        /// 6, because seats are index + 1.
        /// </summary>
        static int lastSelect = 5;

        public override void Init(object obj = null, bool isResume = false)
        {
            // With no argument the six-area handler is used. An argument that is not a
            // BaseSixThroneHandler leaves the current handler unchanged.
            if (obj == null)
            {
                ThroneNewManager.SetCurHandler(ThroneNewManager.SixAreaThroneManager);
            }
            else if (obj is BaseSixThroneHandler)
                ThroneNewManager.SetCurHandler(obj as BaseSixThroneHandler);

            //名字显示栏的处理
            if (ThroneNewManager.curHandler == ThroneNewManager.SixThroneManager)
            {
                // Only the SixThroneManager handler shows the history button and a fixed
                // all-server label. The server button stays hidden on that path, and
                // OnServerListBack turns it on for the area handler.
                _historyBtn.SetActive(true);
                serverNameLabel.text = LangDefined.GetText("全服");
                _serverBtn.gameObject.SetActive(false);
            }
            else
            {
                _historyBtn.SetActive(false);
            }

            // Restores the seat that was selected when the panel was last disabled.
            _thrones.SelectIndex = lastSelect;
            _rollShow.Init();

            // Requests are sent only in state 3, and their replies arrive through OnInitInfoBack
            // and OnServerListBack.
            if (ThroneNewManager.curHandler.GetState() == 3)
            {
                ThroneNewManager.curHandler.ReqInit();
                ThroneNewManager.curHandler.ReqServerList(); //获取玩家服务器的信息
            }

            // Runs one tick right away so the time labels are filled before the first per-second
            // call.
            RefreshTime();
        }

        private void RefreshInfoGroups()
        {
            // Converts the 0-based tab index to a 1-based seat, so tab index 2 shows seat 3.
            int index = _thrones.SelectIndex + 1;
            int prevIndex = (_thrones.SelectIndex + _throneCount - 1) % _throneCount;


            playerInfoGroup0.Init(index);
            // Group 1 is hidden on every selection, leaving group 0 as the only info group shown.
            playerInfoGroup1.gameObject.SetActive(false);


            for (int i = 0; i < _throneList.Count; i++)
            {
                // Only the selected seat is drawn in color. Its Scale child becomes the tween
                // target of group 0's button scale, so pressing the info group animates that
                // seat's model.
                if (i == index - 1)
                {
                    _throneList[i].SetGray(false);
                    playerInfoGroup0._buttonScale.tweenTarget = _throneList[i].transform.Find("Scale");
                }
                else
                {
                    _throneList[i].SetGray(true);
                }
            }
        }

        /// <summary>
        /// 刷新所有的UI
        /// </summary>
        public void RefreshAllUI()
        {
            //刷新王座 的UI
            RefreshThrones();
            //把时间的刷新 放在tick里面 来做
            _refreshCdbtn.gameObject.SetActive(false);
        }
        /// <summary>
        /// 刷新王座的展示  
        /// </summary>
        public void RefreshThrones()
        {
            // Seat numbers start at 1 and follow list order, matching the index + 1 rule in
            // RefreshInfoGroups.
            int pos = 1;
            foreach (SixThoneShowItem item in _throneList)
            {
                item.Refresh(pos);
                pos++;
            }
        }



        /// <summary>
        ///  刷新时间节点
        /// </summary>
        public void RefreshTimeTick()
        {
            // Without a six-throne handler, the tick does nothing.
            if (ThroneNewManager.curSixThroneHandler == null)
                return;

            int state = ThroneNewManager.curSixThroneHandler.GetState();
            RefreshCycleStateShow();
            ResfreshResetTimeShow();


            // Any state other than 3 ends this view: the panel hides itself and calls
            // ThroneNewHelper.TryOpenSixThroneShow with false.
            if (state != 3)
            {
                //关闭 UI
                UIManager.HideModule(HotfixUIModuleName.SixThroneNewPanel);
                ThroneNewHelper.TryOpenSixThroneShow(false);
            }
        }

        private void ResfreshResetTimeShow()
        {
            bool isRestTime = false;

            isRestTime = ThroneNewManager.curSixThroneHandler.IsRestTime();

            // The rest label is visible only during rest time, and its text is only rewritten
            // then.
            _restTimeLabel.gameObject.SetActive(isRestTime);
            if (isRestTime)
            {
                _restTimeLabel.text = ThroneNewManager.curSixThroneHandler.
                    GetRestTimeShow2();
            }

        }







        private void RefreshCycleStateShow()
        {
            // The switch button's state is refreshed from the six-throne handler on every tick.
            ThroneNewHelper.SetBtnStateByCurManager(_switchThoneBtn, ThroneNewManager.curSixThroneHandler);

            string endTimeText = ""; string endTimeText2 = "";

            // Both texts start empty and the handler fills them through ref.
            ThroneNewManager.curSixThroneHandler.GetMainPanelTimeShow(ref endTimeText, ref endTimeText2);


            _endTimeLabel.text = endTimeText;
            _endTimeLabel2.text = endTimeText2;
        }



        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnEnable()
        {

            UIEventListener.Get(_rightBtn).onClick += OnClickRight;
            UIEventListener.Get(_leftBtn).onClick += OnClickLeft;
            UIEventListener.Get(_helpBtn).onClick += OnClickHelp;
            UIEventListener.Get(_serverBtn).onClick += OnClickServer;
            UIEventListener.Get(_historyBtn).onClick += OnClickHistory;
            // Dragging over the info group's button drives the same roll handlers as dragging the
            // row.
            UIEventListener.Get(playerInfoGroup0._buttonScale.gameObject).onDrag += _rollShow.OnMoveDrag;
            UIEventListener.Get(playerInfoGroup0._buttonScale.gameObject).onDragEnd += _rollShow.onDragEnd;

            if (_switchThoneBtn != null)
            {
                // Hooked only when the switch button was found in Awake, and the same check guards
                // the removal in OnDisable.
                UIEventListener.Get(_switchThoneBtn.gameObject).onClick += OnClickSwithThrone;
            }
            _thrones.OnSelectChanged += OnSelectChange;
            ThroneNewManager.CurServerListBack += OnServerListBack;
            ThroneNewManager.OnCurInitBack += OnInitInfoBack;
            ThroneNewManager.OnGoodThrone += OnGoodBack;

            ThroneNewManager.OnEnterFightBack += OnFightBack;

            // RefreshTime runs every second while the panel is enabled and is removed in
            // OnDisable.
            Tick.AddSecondsInvoke(RefreshTime);
        }

        private void OnFightBack(int arg1, bool arg2)
        {
            // After a fight reply in state 3, init data is requested again, so the seats redraw
            // through OnInitInfoBack.
            if (ThroneNewManager.curHandler.GetState() == 3)
            {
                ThroneNewManager.curHandler.ReqInit();
            }
        }

        public override void OnDisable()
        {
            // Saved before anything is unsubscribed, so the next Init restores this seat.
            lastSelect = _thrones.SelectIndex;

            UIEventListener.Get(_rightBtn).onClick -= OnClickRight;
            UIEventListener.Get(_leftBtn).onClick -= OnClickLeft;
            UIEventListener.Get(_helpBtn).onClick -= OnClickHelp;
            UIEventListener.Get(_serverBtn).onClick -= OnClickServer;
            UIEventListener.Get(_historyBtn).onClick -= OnClickHistory;
            UIEventListener.Get(playerInfoGroup0._buttonScale.gameObject).onDrag -= _rollShow.OnMoveDrag;
            UIEventListener.Get(playerInfoGroup0._buttonScale.gameObject).onDragEnd -= _rollShow.onDragEnd;

            if (_switchThoneBtn != null)
            {
                UIEventListener.Get(_switchThoneBtn.gameObject).onClick -= OnClickSwithThrone;
            }
            _thrones.OnSelectChanged -= OnSelectChange;
            ThroneNewManager.OnEnterFightBack -= OnFightBack;

            ThroneNewManager.CurServerListBack -= OnServerListBack;
            ThroneNewManager.OnCurInitBack -= OnInitInfoBack;
            ThroneNewManager.OnGoodThrone -= OnGoodBack;


            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        private void OnClickSwithThrone(GameObject go)
        {
            // Only when the function check passes does the click go through the screen-cut panel.
            // That panel hides this one, then runs the delegate that opens the three-throne split
            // module.
            if (LevelOpenVerify.IsOpen(FuncFixedId.QingyuanCrossBlood, true))
            {
                CutTheScreenPanelOpenParam cutParam = new CutTheScreenPanelOpenParam();
                cutParam.hidePanels = new[] { HotfixUIModuleName.SixThroneNewPanel };
                cutParam.OpenPanel = delegate {
                    ThroneNewHelper.TryOpenThreeThroneSplitModule(true);
                };
                UIManager.ShowModule(HotfixUIModuleName.CutTheScreenPanel, cutParam);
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

        private void RefreshTime()
        {
            RefreshTimeTick();
        }

        private void OnSelectChange(int obj)
        {
            RefreshInfoGroups();
        }

        private void OnGoodBack(uint pos)
        {
            // The like count is read from the current handler's data for the liked seat.
            uint goodNum = ThroneNewManager.curHandler.GetData((int)pos).like;

            // Either info group showing the liked seat updates its like state and like count.
            if (playerInfoGroup0._pos == pos)
            {
                playerInfoGroup0.RefreshGood(true);
               
                playerInfoGroup0.RefreshLikeNumber(goodNum);
            }
            if (playerInfoGroup1._pos == pos)
            {
                playerInfoGroup1.RefreshGood(true);
               
                playerInfoGroup1.RefreshLikeNumber(goodNum);
            }

            // One second later DelayGetWindow shows the item list, and timeOutId holds the pending
            // timeout until then.
            timeOutId = Tick.AddTimeoutInvoke(DelayGetWindow, 1f);


        }

        public void DelayGetWindow()
        {
            timeOutId = 0;
            PropertyManager.ShowItemList();
        }



        /// <summary>
        /// 请求初始化成功
        /// </summary>
        void OnInitInfoBack()
        {
            if (ThroneNewManager.curSixThroneHandler != null)
            {
                // States above 2 redraw the seats. Lower states close this panel and open the draw
                // panel instead.
                if (ThroneNewManager.curSixThroneHandler.GetState() > 2)
                {
                    RefreshAllUI();
                }
                else
                {
                    //重连 过来的时候 可能一开始什么都没有 updateService发请求 返回请求 显示请求 大于状态的声明显示
                    //显示之前 请求 关闭当前的UI 跳转到合适的阶段
                    UIManager.HideModule(HotfixUIModuleName.SixThroneNewPanel);
                    UIManager.ShowModule(HotfixUIModuleName.ThreeThroneDrawPanel);
                }
            }
        }

        void OnServerListBack()
        {
            // Null self server data means the player has no assigned area, so a tip is shown and
            // the panel closes before any label changes.
            if (ThroneNewManager.curHandler.GetSelfServerData() == null)
            {
                //没有 则没有参与
                UIManager.ShowFloatTips("未分配大区,无法参加");
                UIManager.HideModule(HotfixUIModuleName.SixThroneNewPanel);
                return;
            }
            // Only the area handler shows its area number and turns on the server detail button.
            if (ThroneNewManager.curHandler == ThroneNewManager.SixAreaThroneManager)
            {
                serverNameLabel.text = string.Format(LangDefined.GetText("第{0}大区"), ThroneNewManager.curHandler.selfServerList.Area);
                _serverBtn.gameObject.SetActive(true);
            }
        }

        private void OnClickRight(GameObject go)
        {
            // The right button passes true and the left button passes false to the roll tween.
            _rollShow.InitTween(true);
        }

        private void OnClickLeft(GameObject go)
        {
            _rollShow.InitTween(false);
        }

        private void OnClickHelp(GameObject go)
        {
            // The help text id comes from the six-throne handler, and its definition is passed to
            // DesPanel unchanged.
            TextDefinition des = TextDefined.GetInstance().GetDefinition(ThroneNewManager.curSixThroneHandler.helpTextId);
            UIManager.ShowModule("DesPanel", des);
        }
    }


}
