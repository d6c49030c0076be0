/*
 * Displays one furniture piece as a cell of the placement panel's loop scroll view and lets the
 * player place, replace, move or take it out of the room being edited. Init takes the piece from
 * the wrapper that HomeworldSetItemPanel.RefreshSv builds. RefreshUI fills the name, the placement
 * flag and the icon, and then sets the button state. The cell reads the room being edited from the
 * static HomeworldSetItemPanel.curRoomIndex. Both the set button and the unload button go to
 * OnClickSetBtn, which decides which request to send from the room's current contents. Awake must
 * run before OnEnable, because OnEnable hooks clicks on the buttons that Awake looks up.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FurnitureSetItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Taken from the icon pool in OnEnable and returned to it in OnDisable, so it is non-null
        /// only while the cell is enabled.
        /// </summary>
        CommonIcon itemIcon;
        private Transform transform => gameObject.transform;
        UILabel _nameLabel;
        GameObject _detailBtn;
        GameObject _setBtn;
        GameObject _unloadBtn;
        /// <summary>
        /// Assigned by Init; RefreshUI and the click handlers read it without a null check, so Init
        /// must come first.
        /// </summary>
        HomeworldFurnitureInfo _curInfo;
        GameObject _setingFlagGo;
        UILabel _roomLabel;
        UILabel _curRoomLabel;

        /// <summary>
        /// Xml生成,Do not modify
        /// </summary>
        private void GenAwake()
        {
            _nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            _detailBtn = transform.Find("_detailBtn").gameObject;
            _setingFlagGo = transform.Find("_setingFlagGo").gameObject;
        }

        /// <summary>
        /// The two room labels are children of _setingFlagGo, so GenAwake has to run first to find
        /// that object.
        /// </summary>
        public override void Awake()
        {
            GenAwake();
            _setBtn = transform.Find("SetBtn")?.gameObject;
            _unloadBtn = transform.Find("UnloadBtn")?.gameObject;
            _roomLabel = _setingFlagGo.transform.Find("roomLabel").GetComponent<UILabel>();
            _curRoomLabel = _setingFlagGo.transform.Find("curLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            // Expects a HotfixCurrencyLoopBaseInfo whose hotfixExtendedDict holds the
            // HomeworldFurnitureInfo under the key "info". Any other shape throws here.
            _curInfo = (HomeworldFurnitureInfo)((obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["info"]);
        }

        public override void RefreshUI()
        {
            var mInfo = HomeworldManager.GetSelfInfo();
            var def = HomeworldDefined.GetInstance().GetFurnitureDef(_curInfo.id);
            _nameLabel.text = def.name;
            // A roomIdx above zero means the piece is placed somewhere. For example, roomIdx 3
            // with curRoomIndex 3 shows the current-room label, while roomIdx 3 with curRoomIndex
            // 1 shows the name of room 3.
            _setingFlagGo.SetActive(_curInfo.roomIdx > 0);
            if (_curInfo.roomIdx > 0)
            {
                if (HomeworldSetItemPanel.curRoomIndex == _curInfo.roomIdx)
                {
                    _curRoomLabel.gameObject.SetActive(true);
                    _roomLabel.gameObject.SetActive(false);
                }
                else
                {
                    _curRoomLabel.gameObject.SetActive(false);
                    _roomLabel.gameObject.SetActive(true);
                    _roomLabel.text = HomeworldManager.GetRoom(_curInfo.roomIdx, mInfo).Name;
                }
            }

            HotCommonIcon.InitFurniture(itemIcon, _curInfo, -1);
            RefreshSetBtnState();
        }

        /// <summary>
        /// Shows either a set button or an unload button, depending on what already fills this
        /// piece's type slot in the room being edited.
        /// </summary>
        public void RefreshSetBtnState()
        {
            var mInfo = HomeworldManager.GetSelfInfo();
            var roomInfo = HomeworldManager.GetRoom((int)HomeworldSetItemPanel.curRoomIndex, mInfo);
            // Gives the first piece in the current room that has the same Def.type as this one, or
            // -1 when that slot is empty.
            int index = roomInfo.Furniture.FindIndex(p => p.Def.type == _curInfo.Def.type);
            //装饰需要进行繁荣度判定
            if (_curInfo.Def.type == FurnitureType.Ex &&
                HomeworldManager.GetRoomScore(mInfo, HomeworldSetItemPanel.curRoomIndex, true) < HotProjectDefined.house_unlockDecorate)
            {
                //如果繁荣不够,则只显示装备,而且变为锁
                _setBtn.SetActive(true);
                _setBtn.GetComponent<UIWidget>().SetGray(true);
                _unloadBtn.SetActive(false);
                return;
            }
            if (index != -1)
            {
                // The slot holds this very piece, so only the unload button is shown.
                if (roomInfo.Furniture[index] == _curInfo)
                {
                    //套相同的物品存在显示重复
                    _setBtn.SetActive(false);
                    _unloadBtn.SetActive(true);
                }
                else
                {
                    // The slot holds a different piece of the same type, so the set button offers
                    // a replacement.
                    _setBtn.SetActive(true);
                    _setBtn.GetComponent<UIWidget>().SetGray(false);
                    _unloadBtn.SetActive(false);
                }
            }
            else
            {
                _setBtn.SetActive(true);
                _setBtn.GetComponent<UIWidget>().SetGray(false);
                _unloadBtn.SetActive(false);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void Start()
        {
        }

        public override void OnEnable()
        {
            // Each subscription here is undone in OnDisable, so the handlers are attached only
            // while the cell is enabled.
            UIEventListener.Get(_detailBtn).onClick += OnClickDetailBtn;
            UIEventListener.Get(_setBtn).onClick += OnClickSetBtn;
            UIEventListener.Get(_unloadBtn).onClick += OnClickSetBtn;
            HomeworldManager.OnSetFurniture += OnSetFurnitureBack;
            // The icon component comes from the pool once per enable, and OnDisable sets it back
            // to null.
            if (itemIcon == null)
            {
                itemIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, itemIcon);
            }
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_detailBtn).onClick -= OnClickDetailBtn;
            UIEventListener.Get(_setBtn).onClick -= OnClickSetBtn;
            UIEventListener.Get(_unloadBtn).onClick -= OnClickSetBtn;
            HomeworldManager.OnSetFurniture -= OnSetFurnitureBack;
            if (itemIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(itemIcon);
                itemIcon = null;
            }
        }

        public void OnClickDetailBtn(GameObject btn)
        {
            var mInfo = HomeworldManager.GetSelfInfo();
            // The detail panel receives this piece and the room currently being edited.
            UIManager.ShowModule(HotfixUIModuleName.HomeworldItemDetailPanel, new object[] { _curInfo, HomeworldManager.GetRoom((int)HomeworldSetItemPanel.curRoomIndex, mInfo) });
        }

        /// <summary>
        /// Refreshes on any set-furniture event and ignores the arguments, because placing another
        /// piece can change this cell's flag or buttons.
        /// </summary>
        public void OnSetFurnitureBack(uint uid, int roomIdx, int type)
        {
            RefreshUI();
        }

        /// <summary>
        /// Follows the same checks as RefreshSetBtnState, so the action matches the button that is
        /// showing.
        /// </summary>
        private void OnClickSetBtn(GameObject btn)
        {
            var mInfo = HomeworldManager.GetSelfInfo();
            var roomInfo = HomeworldManager.GetRoom((int)HomeworldSetItemPanel.curRoomIndex, mInfo);
            int index = roomInfo.Furniture.FindIndex(p => p.Def.type == _curInfo.Def.type);
            //装饰需要进行繁荣度判定
            if (_curInfo.Def.type == FurnitureType.Ex &&
                HomeworldManager.GetRoomScore(mInfo, HomeworldSetItemPanel.curRoomIndex, true) < HotProjectDefined.house_unlockDecorate)
            {
                // Ex pieces below the score threshold send no request; a tip shows the required
                // score.
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("需要繁荣度{0}才能设置"), HotProjectDefined.house_unlockDecorate));
                return;
            }

            if (index != -1)
            {
                if (roomInfo.Furniture[index] == _curInfo)
                {
                    // Sends the request with a third argument of true; this branch is reached when
                    // the unload button is shown.
                    HomeworldManager.ReqSetFurniture(_curInfo.uid, roomInfo.idx, true);
                    return;
                }
                else
                {
                    // Another piece of the same type fills the slot, so the player must confirm
                    // the replacement before the request is sent.
                    string content = string.Format(LangDefined.GetText("已经设置了{0}家具，是否进行替换"), roomInfo.Furniture[index].Def.name);
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", content, obj =>
                    {
                        HomeworldManager.ReqSetFurniture(_curInfo.uid, roomInfo.idx);
                    }, null);
                }
            }
            else
            {
                // The slot is empty, but the piece sits in a different room. The player must
                // confirm moving it to this room.
                if (_curInfo.roomIdx > 0 && _curInfo.roomIdx != roomInfo.idx)
                {
                    var roomCur = HomeworldManager.GetRoom(_curInfo.roomIdx, mInfo);
                    string content = string.Format(LangDefined.GetText("该家具已布置在{0}中，是否确认布置到当前房间"), roomCur.Name);
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", content, obj =>
                    {
                        HomeworldManager.ReqSetFurniture(_curInfo.uid, roomInfo.idx);
                    }, null);
                }
                else
                {
                    // The piece is unplaced, or already belongs to this room, so the request goes
                    // out with no prompt.
                    HomeworldManager.ReqSetFurniture(_curInfo.uid, roomInfo.idx);
                }

            }
        }
    }
}
