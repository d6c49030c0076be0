/*
 * Shows the top three entries of the current throne handler's rank list, along with end-time
 * labels and buttons for the score rank, rank awards, help and switching thrones. Init updates the
 * time labels and hides the content group, then either fills the slots from cached rank data or
 * requests it; OnRankListBack fills them when the matching rank type arrives. Each
 * ThreeThroneShowItem shows a ranked player's name, head, title, honor and skin model, and falls
 * back to the handler's robot for its rank when that rank has no entry. Listeners are attached in
 * OnEnable and detached in OnDisable.
 */
using hot;

using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using Qingame.Utils;
using Qingame.Sproto;

namespace Dalnoro.Module
{
    /// <summary>
    /// Panel that owns the three rank slots; every lookup goes through ThroneNewManager.curHandler,
    /// so what it shows depends on which handler is current.
    /// </summary>
    class ThreeThroneShowPanel : IGameHotFixPanelInterface {
        /// <summary>
        /// Fixed at three slots; index i shows rank i + 1.
        /// </summary>
        private ThreeThroneShowItem[] items;
        private UILabel _endTimeLabel;

        private UILabel _endTimeLabel2;
        private GameObject rankBtn;
        private GameObject rankAwardBtn;

        private GameObject helpBtn;

        /// <summary>
        /// Added in Awake but only initialized in RefreshList, so the dynamic background appears
        /// once rank data is available.
        /// </summary>
        private UIDynamicLoader _loader;
        SwithThroneBtn throneBtn;
        public ThreeThroneShowPanel() : base() {
        }

        override public void Awake() {
            maskClickClose = false;
            // The array order sets the rank order: "ThroneItem" is rank 1 and "ThroneItem (2)" is
            // rank 3.
            items = new ThreeThroneShowItem[3];
            items[0] = HotfixUIUtil.AddHotfixItemComponent<ThreeThroneShowItem>(transform.Find("PanelGroup/ThroneItem"));
            items[1] = HotfixUIUtil.AddHotfixItemComponent<ThreeThroneShowItem>(transform.Find("PanelGroup/ThroneItem (1)"));
            items[2] = HotfixUIUtil.AddHotfixItemComponent<ThreeThroneShowItem>(transform.Find("PanelGroup/ThroneItem (2)"));
            _endTimeLabel = transform.Find("PanelGroup/_endTimeLabel").GetComponent<UILabel>();
            _endTimeLabel2 = transform.Find("PanelGroup/_endTimeLabel/_timeLabel (1)").GetComponent<UILabel>();
            rankBtn = transform.Find("PanelGroup/_rankBtn").gameObject;
            rankAwardBtn = transform.Find("PanelGroup/_rankAwardBtn").gameObject;
            helpBtn = transform.Find("PanelGroup/Title/HelpContainer/HelpButton").gameObject;
            _loader = transform.AddComponent<UIDynamicLoader>();
            // Its visual state is set on every RefreshTime call through
            // ThroneNewHelper.SetBtnStateByCurManager.
            throneBtn = HotfixUIUtil.GetOrAddHotfixItemComponent<SwithThroneBtn>(transform.Find("PanelGroup/_anotherBtn"));
        }

        /// <summary>
        /// RefreshTime runs first so the labels and the switch button are current before anything
        /// else happens. PanelGroup stays hidden until rank data exists. With cached data the slots
        /// fill at once; otherwise the request's reply reaches OnRankListBack, which is subscribed
        /// in OnEnable, and that calls RefreshList.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false) {
            RefreshTime();
            transform.Find("PanelGroup").gameObject.SetActive(false);
            if (RankManager.HasRankListData((RankType)ThroneNewManager.curHandler.RankType)) {
                RefreshList();
                return;
            }
            RankManager.RequestRankList((RankType)ThroneNewManager.curHandler.RankType, true, true, null);
        }

        /// <summary>
        /// Shows the group and gives each slot either its rank entry or null. Example: with a
        /// two-entry list, slots 0 and 1 get entries at ranks 1 and 2, and slot 2 gets null at rank
        /// 3, so it shows a robot.
        /// </summary>
        private void RefreshList() {
            UIPanel panel = transform.GetComponent<UIPanel>();
            _loader.Init(gameObject, panel, "Dynamic/Bg", HotfixDynamicBgFixedId.ThreeThrone, false, null);
            transform.Find("PanelGroup").gameObject.SetActive(true);
            var rankInfo = RankManager.GetRankList<RankInfo>((RankType)ThroneNewManager.curHandler.RankType);
            for (int i = 0; i < items.Length; i++) {
                if (rankInfo.list.Count > i) {
                    items[i].Init(rankInfo.list[i],i+1);
                }
                else {
                    items[i].Init(null, i + 1);
                }
            }
        }

        public override void OnClose(GameObject button = null) {
        }

        public override void OnDestory() {
        }

        public override void Start() {
        }

        /// <summary>
        /// Each subscription here has a matching removal in OnDisable, and a new listener needs
        /// both to avoid duplicate handlers when the panel is shown again.
        /// </summary>
        public override void OnEnable() {
            Tick.AddSecondsInvoke(RefreshTime);
            UIEventListener.Get(helpBtn).onClick += OnClickHelp;
            UIEventListener.Get(rankBtn).onClick += OnClickRankBtn;
            UIEventListener.Get(rankAwardBtn).onClick += OnClickRankAwardBtn;
            UIEventListener.Get(throneBtn.gameObject).onClick += OnClickSwitchThrone;
            RankManager.OnRankListBack += OnRankListBack;
        }

        public override void OnDisable() {
            Tick.RemoveSecondsInvoke(RefreshTime);
            UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
            UIEventListener.Get(rankBtn).onClick -= OnClickRankBtn;
            UIEventListener.Get(rankAwardBtn).onClick -= OnClickRankAwardBtn;
            UIEventListener.Get(throneBtn.gameObject).onClick -= OnClickSwitchThrone;
            RankManager.OnRankListBack -= OnRankListBack;
        }

        /// <summary>
        /// Acts only when NewThrone is open; passing true to IsOpen is part of that check.
        /// CutTheScreenPanel hides this panel, and its OpenPanel callback then opens the six-throne
        /// split module.
        /// </summary>
        private void OnClickSwitchThrone(GameObject go) {
            if (LevelOpenVerify.IsOpen(FuncFixedId.NewThrone,true)) {
                var param = new CutTheScreenPanelOpenParam();
                param.hidePanels = new string[] { HotfixUIModuleName.ThreeThroneShowPanel };
                param.OpenPanel = () => 
                {
                    ThroneNewHelper.TryOpenSixThroneSplitModule(false);   
                };
                UIManager.ShowModule(HotfixUIModuleName.CutTheScreenPanel, param);
            }
        }

        /// <summary>
        /// GetMainPanelTimeShow fills both strings by ref. While the state is GaryActivating only
        /// the labels change. In any other state the labels are still set, then this panel is
        /// hidden and ThroneNewHelper.TryOpenThreeThroneShow(false) is called.
        /// </summary>
        private void RefreshTime() {
            ThroneNewHelper.SetBtnStateByCurManager(throneBtn, ThroneNewManager.curHandler);
            var endTimeText = "";
            var endTimeText2 = "";
            ThroneNewManager.curHandler.GetMainPanelTimeShow(ref endTimeText, ref endTimeText2);
            if (ThroneNewManager.curHandler.GetState() == (uint)ThroneStateType.GaryActivating) {
                _endTimeLabel.text = endTimeText;
                _endTimeLabel2.text = endTimeText2;
            }
            else {
                _endTimeLabel.text = endTimeText;
                _endTimeLabel2.text = endTimeText2;
                UIManager.HideModule(HotfixUIModuleName.ThreeThroneShowPanel, true);
                ThroneNewHelper.TryOpenThreeThroneShow(false);
            }
        }

        private void OnClickHelp(GameObject btn) {
            // The help text comes from the current handler's helpTextId.
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition(ThroneNewManager.curHandler.helpTextId));
        }

        private void OnClickRankBtn(GameObject btn) {
            UIManager.ShowModule(HotfixUIModuleName.ThroneScoreRankPanel);
            return;
        }

        /// <summary>
        /// The award list is chosen by which manager is current: all-server uses rankAwardList and
        /// split-server uses rankAwardAreaList. Any other handler opens no panel.
        /// </summary>
        private void OnClickRankAwardBtn(GameObject btn) {
            if (ThroneNewManager.curHandler ==ThroneNewManager.AllServerManager) {
                List<ThreeThroneRankAwardDefintion> awardDefs = ThreeThroneDefined.GetInstance().rankAwardList;
                UIManager.ShowModule(HotfixUIModuleName.ThroneRankAwardPanel, awardDefs);
            }
            else if (ThroneNewManager.curHandler == ThroneNewManager.SplitServerManager) {
                List<ThreeThroneRankAwardDefintion> rankAwardAreaList = ThreeThroneDefined.GetInstance().rankAwardAreaList;
                UIManager.ShowModule(HotfixUIModuleName.ThroneRankAwardPanel, rankAwardAreaList);
            }
        }

        /// <summary>
        /// Ignores replies for other rank types, because RankManager raises this event for every
        /// rank list.
        /// </summary>
        private void OnRankListBack(RankType rankType) {
            if (rankType == (RankType)ThroneNewManager.curHandler.RankType) {
                RefreshList();
            }
        }
    }

    public class ThreeThroneShowItem : IGameHotFixItemInterface {
        UILabel _nameLabel;
        Transform _title;
        Transform _honor;
        private uint _roleId;
        public uint roleId {
            get {
                return _roleId;
            }
        }
        PlayerHeadIcon playerHeadIcon;
        UIUnitResView _unitRes;
        public override void Awake() {
            _nameLabel = transform.Find("playerInfoGroup/_nameLabel").GetComponent<UILabel>();
            _title = transform.Find("playerInfoGroup/titleExtend");
            _honor = transform.Find("playerInfoGroup/honor");
            playerHeadIcon = transform.Find("playerInfoGroup/headIcon").AddUIComponent<PlayerHeadIcon>();
            // The collider, sized to the widget, lets this slot receive the click that OnEnable
            // binds.
            transform.GetOrAddHComponent<BoxCollider>();
            _unitRes = transform.Find("roleModel").AddComponent<UIUnitResView>();
            transform.GetComponent<UIWidget>().ResizeCollider();
        }

        RankInfo _info;
        bool _isClick;
        /// <summary>
        /// Stores info for OnClick and OnUserInfoBack. idx is the 1-based rank. For real players
        /// the skin model is read from the cached user's passHotData "ShowSkinId". When that user
        /// is not cached, info is requested and OnUserInfoBack applies the model later.
        /// </summary>
        public void Init(RankInfo info,int idx) {
            _isClick = false;
            _info = info;
            if (info != null) {
                _nameLabel.text = info.name;
                playerHeadIcon.Init(info.headImgId, info.headBorder, info.headPath);
                UIUtil.AddTitle(_title, info.titleId, false, 2, 1);
                HotfixUIUtil.AddHonor(_honor, info.honorId, false,2,1);
                var user = UserManager.GetUserCacheInfo(info.userId);
                uint showSkinId = 0;
                if (user != null) {
                    string pbstr;
                    if (user.passHotData.TryGetValue("ShowSkinId", out pbstr)) {
                        // A failed parse sets showSkinId to 0, which takes the branch that clears
                        // the model.
                        uint.TryParse(pbstr, out showSkinId);
                    }
                    if (showSkinId != 0) {
                        var defSkin = SkinDefined.GetInstance().GetDefinition(showSkinId);
                        if (defSkin != null) {
                            _unitRes.sortingOrderOffset = 2;
                            _unitRes.Init(defSkin.modelId, 70);
                        }
                        else {
                            _unitRes.Clear();
                        }
                    }
                    else {
                        _unitRes.Clear();
                    }
                }
                else {
                    // The reply arrives through UserManager.OnUserInfoResult and is handled by
                    // OnUserInfoBack for this userId.
                    HotUserManager.ReqUserInfo(info.userId, false);
                }
            }
            else {
                // With no rank entry, the name and head come from the handler's robot for this
                // rank.
                var robot = ThroneNewManager.curHandler.GetRobotByRank((uint)idx, 1);
                _nameLabel.text = robot.name;
                playerHeadIcon.Clear();
                playerHeadIcon.Init(robot.headImg, robot.headBorder, null);
                uint robotRoleModel = 0;
                // roleModel is indexed from zero while idx starts at one. Example: with
                // roleModel.Length 2 and idx 3, the model stays 0 and the slot's model is cleared.
                if (idx > 0 && idx <= ThroneNewManager.curHandler.roleModel.Length) {
                    robotRoleModel = ThroneNewManager.curHandler.roleModel[idx - 1];
                }

                if (robotRoleModel != 0) {
                    var defSkin = SkinDefined.GetInstance().GetDefinition(robotRoleModel);
                    if (defSkin != null) {
                        _unitRes.sortingOrderOffset = 2;
                        _unitRes.Init(defSkin.modelId, 70);
                    }
                    else {
                        _unitRes.Clear();
                    }
                }
                else {
                    _unitRes.Clear();
                }
            }
        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
            UserManager.OnUserInfoResult -= OnUserInfoBack;
            UIEventListener.Get(gameObject).onClick -= OnClick;
        }
        /// <summary>
        /// Does nothing on robot slots, because _info is null there. With a cached user it opens
        /// UserOtherInfoPanel with that info, false and 14; otherwise it only requests the user
        /// info.
        /// </summary>
        private void OnClick(GameObject go) {

            if (this._info != null) {
                var info = UserManager.GetUserCacheInfo(_info.userId);
                if (info != null) {
                    UIManager.ShowModule("UserOtherInfoPanel", new object[] {info ,false,14});
                }
                else {
                    HotUserManager.ReqUserInfo(_info.userId, false);
                }
            }
        }
            public override void OnEnable() {
            UserManager.OnUserInfoResult += OnUserInfoBack;
            UIEventListener.Get(gameObject).onClick += OnClick;
        }

        /// <summary>
        /// Reacts only to the user shown in this slot, since every slot receives every user-info
        /// result. It applies the same skin rule as Init. The info panel opens only when _isClick
        /// is set, and the flag is then reset.
        /// </summary>
        private void OnUserInfoBack(UserInfo obj) {
            if (_info !=null && obj.userId == _info.userId) {
                var user = obj;
                uint showSkinId = 0;
                if (user != null) {
                    string pbstr;
                    if (user.passHotData.TryGetValue("ShowSkinId", out pbstr)) {
                        uint.TryParse(pbstr, out showSkinId);
                    }
                    if (showSkinId != 0) {
                        var defSkin = SkinDefined.GetInstance().GetDefinition(showSkinId);
                        if (defSkin != null) {
                            _unitRes.sortingOrderOffset = 2;

                            _unitRes.Init(defSkin.modelId, 70);
                        }
                        else {
                            _unitRes.Clear();
                        }
                    }
                    else {
                        _unitRes.Clear();
                    }
                }
                if (_isClick) {
                    UIManager.ShowModule("UserOtherInfoPanel", new object[] { obj, false,14 });
                    _isClick = false;
                }
            }
        }

        public override void Start() {
        }

    }

}
