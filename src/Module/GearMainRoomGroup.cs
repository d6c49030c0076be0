/*
 * Shows the player's gear team room as a fixed set of member slots plus a row of action buttons,
 * all driven by GearManager state. Awake wraps each existing child of Grid as a GearMainRoomItem
 * and attaches a GearRoomPutCd countdown to the put button, so Awake must run before Init or
 * RefreshUI. Init picks one of three states: no room, a room whose info is not loaded yet, or
 * loaded info, which RefreshUI draws. OnEnable and OnDisable pair the button clicks with
 * GearManager events. Room events rerun Init or RefreshUI, and apply events only update the
 * request red point.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Fight;
using Dalnoro.App.Gear;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearMainRoomGroup : IGameHotFixItemInterface
    {
        private UIGrid _grid;
        /// <summary>
        /// Filled once in Awake with one entry per child of Grid. RefreshUI loops over this list
        /// only, so room members past its count get no slot.
        /// </summary>
        private List<GearMainRoomItem> _itemList = new List<GearMainRoomItem>();

        private UIGrid _buttonGrid;

        private GameObject _setButton;
        private GameObject _putButton;
        private GameObject _sharedButton;
        private UILabel _putLabel;
        /// <summary>
        /// Countdown hosted on the put button. RefreshUI re-Inits it each time the player is found
        /// in the room.
        /// </summary>
        private GearRoomPutCd _roomPutCd;
        private GameObject _joinButton;
        private GameObject _requestButton;
        private GameObject _requestRedPoint;
        private GameObject _formationButton;

        public override void Awake()
        {
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                var item = _grid.transform.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(GearMainRoomItem).Name);

                GearMainRoomItem panel = item.panel as GearMainRoomItem;
                _itemList.Add(panel);
            }

            _buttonGrid = transform.Find("ButtonGrid").GetComponent<UIGrid>();
            _setButton = _buttonGrid.transform.Find("SetButton").gameObject;
            _putButton = _buttonGrid.transform.Find("PutButton").gameObject;
            _sharedButton = _buttonGrid.transform.Find("SharedButton").gameObject;
            _putLabel = _putButton.transform.Find("PutLabel").GetComponent<UILabel>();
            // The countdown gets its own HotfixItem on the put button, so GearRoomPutCd.Awake
            // looks up CdLabel under the put button's transform.
            HotfixItem hotfixItem = _putButton.AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(GearRoomPutCd).Name);
            _roomPutCd = hotfixItem.panel as GearRoomPutCd;

            _requestButton = _buttonGrid.transform.Find("RequestButton").gameObject;
            _requestRedPoint = _requestButton.transform.Find("RedPoint").gameObject;
            _formationButton = _buttonGrid.transform.Find("FormationButton").gameObject;
            // The join button is found under the root, not under ButtonGrid, so the
            // SetActiveChildren calls in Init never touch it and it is set on its own.
            _joinButton = transform.Find("JoinButton").gameObject;
            _setButton.SetActive(false);
        }

        public void Init()
        {
            // A roomUid of 0 means the player has no room. Every slot and button is hidden, then
            // only join and formation are shown again.
            if (GearManager.roomUid == 0)
            {
                NGUITools.SetActiveChildren(_grid.gameObject, false);
                NGUITools.SetActiveChildren(_buttonGrid.gameObject, false);

                _joinButton.SetActive(true);
                _formationButton.SetActive(true);
                _sharedButton.SetActive(false);
                // Re-lays out the button grid after its set of active buttons changed.
                _buttonGrid.Reposition();
            }
            else
            {
                // The room id is known but its info has not arrived. Everything is hidden and a
                // fetch is requested, and the view stays empty until a GearManager event calls
                // Init or RefreshUI again.
                if (GearManager.roomInfo == null)
                {
                    NGUITools.SetActiveChildren(_grid.gameObject, false);
                    NGUITools.SetActiveChildren(_buttonGrid.gameObject, false);
                    _joinButton.SetActive(false);
                    _sharedButton.SetActive(false);
                    GearManager.ReqGetRoomInfo(GearManager.roomUid);
                    _buttonGrid.Reposition();
                }
                else
                {
                    RefreshUI();
                }
            }
        }

        private void RefreshUI()
        {
            // With no room info loaded, nothing is redrawn and only the button grid is
            // repositioned.
            if (GearManager.roomInfo != null)
            {
                NGUITools.SetActiveChildren(_grid.gameObject, true);
                GearRoomUserInfo myRoomInfo = GearManager.GetRoomUserInfo(UserManager.roleId);
                // The join, request, put and shared buttons are only set inside this branch. When
                // the player is not a member of the room, they keep whatever state they had
                // before.
                if (myRoomInfo != null)
                {//我进入了该房间
                    _joinButton.SetActive(false);

                    // The request button shows only for the leader of a room that is not full, and
                    // its red point mirrors GearManager.applyRed.
                    if (GearManager.roomInfo.isFull)
                    {
                        _requestButton.SetActive(false);
                    }
                    else
                    {
                        _requestButton.SetActive(myRoomInfo.isLeader);
                        _requestRedPoint.SetActive(GearManager.applyRed);
                    }
                    _putButton.SetActive(true);
                    _roomPutCd.Init();
                    // The put label and the confirm text in OnPutClick both switch on isLeader, so
                    // the leader and the other members see different wording for the same
                    // ReqPutRoom call.
                    _putLabel.text = myRoomInfo.isLeader ? LangDefined.GetText("解散\n    队伍") : LangDefined.GetText("退出\n    队伍");
                    _sharedButton.SetActive(true);
                }
                _formationButton.SetActive(true);
                // Slot i shows member i, and slots with no member are cleared. The kick button
                // shows only for the leader, and never on the leader's own slot. Example: with 3
                // slots and 2 members where the leader is list[0], slot 0 has no kick button, slot
                // 1 has one, and slot 2 is cleared.
                for (int i = 0; i < _itemList.Count; i++)
                {
                    if (i < GearManager.roomInfo.list.Count)
                    {
                        _itemList[i].Init(GearManager.roomInfo.list[i].userId);
                        _itemList[i].SetOutButton(myRoomInfo != null && myRoomInfo.isLeader && GearManager.roomInfo.list[i].userId != myRoomInfo.userId);
                    }
                    else
                    {
                        _itemList[i].Clear();
                    }
                }
                _grid.Reposition();
            }
            _buttonGrid.Reposition();
        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Every handler added in OnEnable is removed here, so repeated enable and disable cycles
        /// never stack up duplicate subscriptions.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_setButton).onClick -= OnSetClick;
            UIEventListener.Get(_putButton).onClick -= OnPutClick;
            UIEventListener.Get(_joinButton).onClick -= OnJoinClick;
            UIEventListener.Get(_requestButton).onClick -= OnRequesClick;
            UIEventListener.Get(_formationButton).onClick -= OnFormationClick;
            UIEventListener.Get(_sharedButton).onClick -= OnSharedClcik;
            GearManager.OnGetRoom -= OnGetRoom;
            GearManager.OnPutRoomPush -= OnPutRoomPush;
            GearManager.OnApplyRoomBack -= OnApplyRoomBack;
            GearManager.OnCreateRoom -= OnCreateRoom;
            GearManager.OnApplyHandle -= OnApplyHandle;
            GearManager.OnGetApplyList -= OnGetApplyList;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_setButton).onClick += OnSetClick;
            UIEventListener.Get(_putButton).onClick += OnPutClick;
            UIEventListener.Get(_joinButton).onClick += OnJoinClick;
            UIEventListener.Get(_requestButton).onClick += OnRequesClick;
            UIEventListener.Get(_formationButton).onClick += OnFormationClick;
            UIEventListener.Get(_sharedButton).onClick += OnSharedClcik;
            GearManager.OnGetRoom += OnGetRoom;
            GearManager.OnPutRoomPush += OnPutRoomPush;
            GearManager.OnApplyRoomBack += OnApplyRoomBack;
            GearManager.OnCreateRoom += OnCreateRoom;
            GearManager.OnApplyHandle += OnApplyHandle;
            GearManager.OnGetApplyList += OnGetApplyList;
        }

        /// <summary>
        /// Opens the shared panel only once room info is loaded. Without info the click does
        /// nothing.
        /// </summary>
        private void OnSharedClcik(GameObject go)
        {
            if (!GearManager.IsOpen()) return;
            if (GearManager.roomInfo != null)
            {
                UIManager.ShowModule(HotfixUIModuleName.GearSharedPanel);
            }
        }

        /// <summary>
        /// This handler, OnApplyHandle and OnApplyRoomBack only resync the request red point from
        /// applyRed.
        /// </summary>
        private void OnGetApplyList()
        {
            _requestRedPoint.SetActive(GearManager.applyRed);
        }

        private void OnApplyHandle(uint obj)
        {
            _requestRedPoint.SetActive(GearManager.applyRed);
        }

        private void OnApplyRoomBack(uint obj)
        {
            _requestRedPoint.SetActive(GearManager.applyRed);
        }

        private void OnCreateRoom()
        {
            RefreshUI();
        }

        /// <summary>
        /// Calls Init rather than RefreshUI, so the full check on roomUid and roomInfo runs again.
        /// </summary>
        private void OnPutRoomPush()
        {
            Init();
        }

        /// <summary>
        /// A uid of 0 is ignored. Any other value redraws from the current GearManager.roomInfo.
        /// </summary>
        private void OnGetRoom(uint uid, uint userId)
        {
            if (uid != 0)
            {
                RefreshUI();
            }
        }

        private void OnFormationClick(GameObject go)
        {
            if (!GearManager.IsOpen()) return;
            // Opens the formation panel in save mode for the FIGHT_TYPE_GEAR_0 formation.
            UIManager.ShowModule(HotfixUIModuleName.GearFormationPanel, new FightParam() { isSaveMode = true, fightWayType = FightType.FIGHT_TYPE_GEAR_0 });
        }

        private void OnRequesClick(GameObject go)
        {
            if (!GearManager.IsOpen()) return;
            UIManager.ShowModule(HotfixUIModuleName.GearApplyPanel);
        }

        private void OnJoinClick(GameObject go)
        {
            if (!GearManager.IsOpen()) return;
            // Joining is blocked with a one-second tip while CheckEmptyRow reports a gap.
            if (CheckEmptyRow())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请先保存阵容"), 1f);
                return;
            }
            UIManager.ShowModule(HotfixUIModuleName.GearRoomPanel);
        }

        /// <summary>
        /// Returns true when shareType is 0 or when any of the GEAR_0, GEAR_1 or GEAR_2 formations
        /// is missing. Joining is allowed only when shareType is non-zero and all three formations
        /// exist.
        /// </summary>
        private bool CheckEmptyRow()
        {
            if (GearManager.shareType == 0)
            {
                return true;
            }
            if (!FightManager.formationHandler.HasFormation(FightType.FIGHT_TYPE_GEAR_0))
            {
                return true;
            }
            if (!FightManager.formationHandler.HasFormation(FightType.FIGHT_TYPE_GEAR_1))
            {
                return true;
            }
            if (!FightManager.formationHandler.HasFormation(FightType.FIGHT_TYPE_GEAR_2))
            {
                return true;
            }
            return false;
        }

        private void OnPutClick(GameObject go)
        {
            if (!GearManager.IsOpen()) return;
            var myRoomInfo = GearManager.GetRoomUserInfo(UserManager.roleId);
            // Does nothing when the player is not in the room. When confirmed, both the leader and
            // a member send the same ReqPutRoom request.
            if (myRoomInfo != null)
            {
                string tips = myRoomInfo.isLeader ? LangDefined.GetText("是否解散房间?") : LangDefined.GetText("是否退出房间?");
                UIManager.ShowAlert("DefaultConfirmAlertPanel", tips, (o) =>
                {
                    GearManager.ReqPutRoom();
                });
            }
        }

        private void OnSetClick(GameObject go)
        {
            if (!GearManager.IsOpen()) return;
            UIManager.ShowModule(HotfixUIModuleName.GearSetPanel);
        }

        public override void Start()
        {

        }
    }
}
