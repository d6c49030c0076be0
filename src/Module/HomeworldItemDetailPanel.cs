/*
 * Shows the detail panel for one homeworld furniture item. Init's argument picks one of two modes:
 * room mode, when a room is passed, or fair-arena mode, when a uint unit id is passed. Awake
 * resolves the child widgets by path once. OnEnable attaches the click handlers and the
 * HomeworldManager and FairArenaManager events, and OnDisable detaches them and hands the pooled
 * icon back. RefreshInfo rebuilds the labels, the button visibility and grey states, the suit
 * group and the layout from _curInfo and the mode. Init and most manager callbacks call it. Click
 * handlers open follow-up panels or send requests, and most of them do nothing in fair mode.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// Panel state is _curInfo plus either _curRoom (room mode) or fairUnit (fair mode). isFair
    /// records which one Init filled in.
    /// </summary>
    class HomeworldItemDetailPanel : IGameHotFixPanelInterface
    {
        public GameObject levelUpEffect;
        public HomeworldFurnitureInfo _curInfo;
        public HomeworldRoomInfo _curRoom;
        public SuitGroup suitGroup;
        public CommonIcon icon;
        public UILabel setLabel;
        public GameObject lockBtn;
        public GameObject lockSprite;
        public GameObject unLockSprite;
        public Transform SuitGroupTr;
        public UITable uiTabel;
        /// <summary>
        /// height with pos1 is the layout used when the suit group is shown; height2 with pos2 is
        /// the shorter layout used without it.
        /// </summary>
        public int height = 658;
        public int height2 = 372;
        public int pos1 = 32;
        public int pos2 = -136;
        public UIWidget bg;
        GameObject closeBtn;
        Transform _parentPanel;
        UILabel _nameLabel;
        UILabel _scorelabel;
        UILabel _typeLabel;
        UILabel _attrLabel;
        GameObject _levelUpBtn;
        GameObject _setBtn;
        GameObject _BreakBtn;
        GameObject _FallbackBtn;
        GameObject _mergeBtn;

        /// <summary>
        /// Meaningful only while isFair is true; both are set in Init from a uint second argument.
        /// </summary>
        uint fairUnit = 0;
        bool isFair = false;

        /// <summary>
        /// Must run before the rest of Awake, because every later Find goes through _parentPanel. A
        /// missing path makes Find return null, and the following GetComponent or gameObject access
        /// then throws.
        /// </summary>
        private void Awake2()
        {
            _parentPanel = transform.Find("ParentPanel");
            _nameLabel = _parentPanel.Find("_nameLabel").GetComponent<UILabel>();
            _scorelabel = _parentPanel.Find("_scorelabel/_scorelabel").GetComponent<UILabel>();
            _typeLabel = _parentPanel.Find("typeLabel/_typeLabel").GetComponent<UILabel>();
            _attrLabel = _parentPanel.Find("_attrLabel").GetComponent<UILabel>();
            _levelUpBtn = _parentPanel.Find("Table/btns/_levelUpBtn").gameObject;
            _setBtn = _parentPanel.Find("Table/btns/_setBtn").gameObject;
            _BreakBtn = _parentPanel.Find("_BreakBtn").gameObject;
            _FallbackBtn = _parentPanel.Find("_FallbackBtn").gameObject;;
        }

        /// <summary>
        /// maskClickClose is turned off, so the panel closes only through closeBtn or a manager
        /// event.
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;
            Awake2();
            setLabel = _parentPanel.Find("Table/btns/_setBtn/Label").GetComponent<UILabel>();
            suitGroup = new SuitGroup();
            SuitGroupTr = _parentPanel.Find("Table/_suitGroup");
            suitGroup.Awake(SuitGroupTr);
            lockBtn = _parentPanel.Find("_LockBtn").gameObject;
            lockSprite = _parentPanel.Find("_LockBtn/_lockSpirte").gameObject;
            unLockSprite = _parentPanel.Find("_LockBtn/_unlockSpirte").gameObject;
            levelUpEffect = _parentPanel.Find("levelUpEffect").gameObject;
            bg = _parentPanel.Find("Bg").GetComponent<UISprite>();
            uiTabel = _parentPanel.Find("Table").GetComponent<UITable>();
            closeBtn = _parentPanel.Find("CloseButton").gameObject;
            _mergeBtn = _parentPanel.Find("Table/btns/_mergeBtn").gameObject;
        }


        /// <summary>
        /// Expects new object[] { furnitureInfo, roomOrUnit }. For example, { info, room } gives
        /// room mode and { info, 5u } gives fair mode with unit 5. A boxed int such as 5 is not a
        /// uint, so it matches neither branch. In that case, or when obj is not an array, isFair,
        /// _curRoom and fairUnit keep their earlier values.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            levelUpEffect.SetActive(false);
            if (obj is object[])
            {
                object[] objs = (object[])obj;
                _curInfo = (HomeworldFurnitureInfo)objs[0];
                if (objs[1] is HomeworldRoomInfo)
                {
                    _curRoom = (HomeworldRoomInfo)objs[1];
                    isFair = false;
                }
                else if (objs[1] is uint)
                {
                    fairUnit = (uint)objs[1];
                    isFair = true;
                }
                RefreshInfo();
            }
        }

        /// <summary>
        /// Reads def from the definition table by id, but also reads _curInfo.Def in places, so
        /// both must describe the same furniture.
        /// </summary>
        public void RefreshInfo()
        {
            var def = HomeworldDefined.GetInstance().GetFurnitureDef(_curInfo.id);
            if (isFair == false)
            {
                var info = HomeworldManager.GetSelfInfo();
                _setBtn.gameObject.SetActive(true);
                // Ex items stay visible but are greyed while the current room's score is below
                // house_unlockDecorate. OnClickSet repeats the same check and shows a tip instead
                // of sending a request.
                if (_curInfo.Def.type == FurnitureType.Ex)//贵重物品
                {
                    if (HomeworldManager.GetRoomScore(info, HomeworldSetItemPanel.curRoomIndex, true) < HotProjectDefined.house_unlockDecorate)
                    {
                        _setBtn.GetComponent<UIWidget>().SetGray(true);
                    }
                    else
                    {
                        _setBtn.GetComponent<UIWidget>().SetGray(false);
                    }
                }
                else
                {
                    _setBtn.GetComponent<UIWidget>().SetGray(false);
                }

                // Items that belong to a suit get the taller layout with the suit group; the
                // others collapse to height2/pos2.
                if (def.suit != 0)
                {
                    SuitGroupTr.gameObject.SetActive(true);
                    suitGroup.ShowSuit(_curRoom, _curInfo);
                    _parentPanel.localPosition = new Vector3(0, pos1);
                    bg.height = height;
                }
                else
                {
                    SuitGroupTr.gameObject.SetActive(false);
                    bg.height = height2;
                    _parentPanel.localPosition = new Vector3(0, pos2);
                }

                //装备上
                int index = _curRoom.Furniture.FindIndex(p => p.Def.type == _curInfo.Def.type);


                lockSprite.gameObject.SetActive(_curInfo.isLock);
                unLockSprite.gameObject.SetActive(!_curInfo.isLock);
                setLabel.text = LangDefined.GetText("布置");
                // The label switches to the remove text only when that slot holds this very item
                // (compared with ==). Otherwise it keeps the place text set just above.
                if (index != -1 && _curRoom.Furniture[index] == _curInfo)
                {
                    setLabel.text = LangDefined.GetText("卸下");
                }
                lockBtn.gameObject.SetActive(true);
                _FallbackBtn.gameObject.SetActive(true);
                _levelUpBtn.gameObject.SetActive(true);

                // Grey at level 1 matches the guard in OnClickFallback.
                _FallbackBtn.GetComponent<UIWidget>()?.SetGray(_curInfo.level == 1);
                // An item counts as max level when its quality has no exp definition for level +
                // 1. OnClickLevelUp uses the same test.
                _levelUpBtn.GetComponent<UIWidget>()?.SetGray(HomeworldDefined.GetInstance().GetExpDef((uint)_curInfo.Def.quality, _curInfo.level + 1) == null); //是否满级

                // level is 1-based, so levelDefs[level - 1] is the current level. For example,
                // level 3 needs Count > 2 and reads index 2. A nonzero nextQualityId on that entry
                // shows merge and hides level-up, so only one of the two is visible.
                if (def.levelDefs.Count > _curInfo.level - 1)
                {
                    var curLevDef = def.levelDefs[(int)_curInfo.level - 1];

                    _mergeBtn.gameObject.SetActive(curLevDef.nextQualityId != 0);
                    _mergeBtn.GetComponent<UIWidget>()?.SetGray(curLevDef.nextQualityId == 0);

                    _levelUpBtn.gameObject.SetActive(!_mergeBtn.activeSelf);
                }
                else
                {
                    // With no definition for the current level, merge is hidden and only level-up
                    // is offered.
                    _levelUpBtn.gameObject.SetActive(true);
                    _mergeBtn.gameObject.SetActive(false);
                    _mergeBtn.GetComponent<UIWidget>()?.SetGray(true);
                }

                _BreakBtn.gameObject.SetActive(true);
            }
            else
            {
                // In fair mode the set button is hidden when this furniture is already the chosen
                // one in FairHomeworldSetItemPanel. In that case setLabel is left as it was.
                _setBtn.gameObject.SetActive(true);
                _setBtn.GetComponent<UIWidget>().SetGray(false);
                if (FairHomeworldSetItemPanel.curChooseFurniture == _curInfo.id)
                {
                    _setBtn.gameObject.SetActive(false);
                }
                else
                {
                    setLabel.text = LangDefined.GetText("布置");
                }

                if (def.suit != 0)
                {
                    SuitGroupTr.gameObject.SetActive(true);
                    suitGroup.ShowSuitFairArena(fairUnit, _curInfo);
                    _parentPanel.localPosition = new Vector3(0, pos1);
                    bg.height = height;
                }
                else
                {
                    SuitGroupTr.gameObject.SetActive(false);
                    bg.height = height2;
                    _parentPanel.localPosition = new Vector3(0, pos2);
                }

                // Fair mode offers no lock, fallback, level-up, merge or break actions, matching
                // the isFair early returns in those handlers.
                lockBtn.gameObject.SetActive(false);
                unLockSprite.gameObject.SetActive(false);
                _FallbackBtn.gameObject.SetActive(false);
                _levelUpBtn.gameObject.SetActive(false);
                _mergeBtn.gameObject.SetActive(false);
                _BreakBtn.gameObject.SetActive(false);
            }




            // When the level has no definition, the score label keeps whatever text it had before.
            if (def.levelDefs.Count > _curInfo.level - 1)
            {
                var curLevDef = def.levelDefs[(int)_curInfo.level - 1];
                _scorelabel.text = curLevDef.flourish.ToString();
            }
            
            //家具名
            _nameLabel.text = def.name;
            _typeLabel.text = FurnitureType.GetName(def.type);


            _attrLabel.text = HomeworldDefined.GetInstance().GetAttrShow(def, (int)_curInfo.level, true);
            // Uses the icon component obtained in OnEnable.
            HotCommonIcon.InitFurniture(icon, _curInfo, -1);
            // Re-lays out the Table after its buttons and suit group were toggled, so hidden
            // children leave no gaps.
            uiTabel.Reposition();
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
        /// Returns the icon to the pool and removes every handler that OnEnable adds. Each += there
        /// needs a matching -= here, or handlers pile up across openings and fire for a hidden
        /// panel.
        /// </summary>
        public override void OnDisable()
        {
            if (icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(icon, true);
                icon = null;
            }
            UIEventListener.Get(_setBtn).onClick -= OnClickSet;
            UIEventListener.Get(_levelUpBtn).onClick -= OnClickLevelUp;
            UIEventListener.Get(_BreakBtn).onClick -= OnClickBreak;
            UIEventListener.Get(_FallbackBtn).onClick -= OnClickFallback;
            UIEventListener.Get(lockBtn).onClick -= OnClickLock;
            UIEventListener.Get(closeBtn).onClick -= OnCloseBtn;
            UIEventListener.Get(_mergeBtn).onClick -= OnClickMerge;

            HomeworldManager.OnFurnitureLevelUp -= OnLevelUpCallback;
            HomeworldManager.OnFurnitureBreak -= OnBreakCallback;
            HomeworldManager.OnfurnitureFallback -= OnFallbackCallback;
            HomeworldManager.OnSetFurniture -= OnItemSetBack;
            HomeworldManager.OnfurnitureLock -= OnLockCallback;
            HomeworldManager.OnfurnitureMergeUp -= OnMergeUpCallback;

            Dalnoro.App.FairArena.FairArenaManager.OnHeroFurnitureChange -= OnFairSet;
        }

        /// <summary>
        /// The icon component is added to the Icon child only when none is held, so re-enabling
        /// without an OnDisable in between does not add a second one.
        /// </summary>
        public override void OnEnable()
        {
            if (icon == null)
            {
                icon = GameObjectPoolManager.iconCache.AddComponent(_parentPanel.Find("Icon").gameObject);
            }
            UIEventListener.Get(_setBtn).onClick += OnClickSet;
            UIEventListener.Get(_levelUpBtn).onClick += OnClickLevelUp;
            UIEventListener.Get(_BreakBtn).onClick += OnClickBreak;
            UIEventListener.Get(_FallbackBtn).onClick += OnClickFallback;
            UIEventListener.Get(lockBtn).onClick += OnClickLock;
            UIEventListener.Get(closeBtn).onClick += OnCloseBtn;
            UIEventListener.Get(_mergeBtn).onClick += OnClickMerge;

            HomeworldManager.OnFurnitureLevelUp += OnLevelUpCallback;
            HomeworldManager.OnFurnitureBreak += OnBreakCallback;
            HomeworldManager.OnfurnitureFallback += OnFallbackCallback;
            HomeworldManager.OnSetFurniture += OnItemSetBack;
            HomeworldManager.OnfurnitureLock += OnLockCallback;
            HomeworldManager.OnfurnitureMergeUp += OnMergeUpCallback;

            Dalnoro.App.FairArena.FairArenaManager.OnHeroFurnitureChange += OnFairSet;
        }

        /// <summary>
        /// Subscribed in both modes, so a hero furniture change in the fair arena closes this panel
        /// even in room mode.
        /// </summary>
        private void OnFairSet()
        {
            UIManager.HideModule(HotfixUIModuleName.HomeworldItemDetailPanel, true);
        }

        /// <summary>
        /// Setting the effect inactive and then active restarts it.
        /// </summary>
        private void OnMergeUpCallback(uint obj)
        {
            levelUpEffect.SetActive(false);
            levelUpEffect.SetActive(true);
            RefreshInfo();
        }

        /// <summary>
        /// Example: if the last level entry has a nonzero nextQualityId but the current one does
        /// not, the player is told to reach full stars first. If both are zero, the item can never
        /// merge. A level past the end of levelDefs skips these checks and opens the merge panel
        /// directly.
        /// </summary>
        private void OnClickMerge(GameObject go)
        {
            if (isFair) return;
            var def = _curInfo.Def;
            if (def.levelDefs.Count > _curInfo.level - 1)
            {
                var curLevDef = def.levelDefs[(int)_curInfo.level - 1]; 
                // The last level entry decides whether this furniture can merge at all.
                var lastLevDef = def.levelDefs[def.levelDefs.Count-1];

                if (curLevDef.nextQualityId == 0)
                {
                    if (lastLevDef.nextQualityId == 0)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("该家具不能合成"), 1f);
                        return;
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("需要将家具升级至满星才能合成"), 1f);
                        return;
                    }
                }
            }

            UIManager.ShowModule(HotfixUIModuleName.HomeworldItemMergeUpPanel,_curInfo);
        }

        private void OnCloseBtn(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.HomeworldItemDetailPanel,true);
        }

        /// <summary>
        /// Fallback results are ignored in fair mode.
        /// </summary>
        private void OnFallbackCallback(uint obj)
        {
            if (isFair) return;
            RefreshInfo();
        }

        /// <summary>
        /// A break event closes the panel in room mode, whatever the list contains.
        /// </summary>
        private void OnBreakCallback(List<HomeworldFurnitureInfo> list)
        {
            if (isFair) return;
            UIManager.HideModule(HotfixUIModuleName.HomeworldItemDetailPanel, true);
        }

        /// <summary>
        /// Not gated by isFair: the panel refreshes and replays the effect in either mode.
        /// </summary>
        private void OnLevelUpCallback(uint obj)
        {
            RefreshInfo();
            levelUpEffect.SetActive(false);
            levelUpEffect.SetActive(true);
        }
        /// <summary>
        /// Opens the shared level panel with mode 1; OnClickFallback opens the same panel with mode
        /// 2.
        /// </summary>
        public void OnClickLevelUp(GameObject btn)
        {
            if (isFair) return;
            if (HomeworldDefined.GetInstance().GetExpDef((uint)_curInfo.Def.quality, _curInfo.level + 1) == null)
            {
                UIManager.ShowFloatTips("已经满级", 1);
                return;
            }
            UIManager.ShowModule(HotfixUIModuleName.HomeworldItemLevelUpPanel ,new object[] { _curInfo ,1});
        }
        /// <summary>
        /// In fair mode this sends the furniture type as a byte and the item id for the hero of
        /// fairUnit, then stops. Room mode goes through the Ex score gate and then the slot cases
        /// below.
        /// </summary>
        public void OnClickSet(GameObject btn)
        {
            if (isFair)
            {
                Dalnoro.App.FairArena.FairArenaManager.SetHeroFuniture(Dalnoro.App.FairArena.FairArenaManager.GetHeroInfoByUnitId(fairUnit), (byte)_curInfo.Def.type, _curInfo.id);
                return;
            }

            var info = HomeworldManager.GetSelfInfo();
            int index = _curRoom.Furniture.FindIndex(p=>p.Def.type == _curInfo.Def.type);
            if (_curInfo.Def.type == FurnitureType.Ex)//贵重物品
            {
                if(HomeworldManager.GetRoomScore(info, HomeworldSetItemPanel.curRoomIndex, true) < HotProjectDefined.house_unlockDecorate)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("需要繁荣度{0}才能布置"), HotProjectDefined.house_unlockDecorate), 1f);
                    return;
                }
            }
            // The final flag is true only when the slot already holds this item, which is the case
            // labelled with the remove text. Replacing another item in the slot asks for
            // confirmation first.
            if (index != -1)
            {           
                //装备上
                if (_curRoom.Furniture[index] == _curInfo)
                {
                    HomeworldManager.ReqSetFurniture(_curInfo.uid, _curRoom.idx,true);
                }
                else
                {
                    string tips = string.Format(LangDefined.GetText("已经布置了{0}家具，是否进行替换"), _curRoom.Furniture[index].Def.name);
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", tips, (obj) =>
                    {
                        HomeworldManager.ReqSetFurniture(_curInfo.uid, _curRoom.idx, false);
                    }, null);
                }
            }
            else
            {
                // A positive roomIdx that differs from the current room means the item is placed
                // elsewhere. For example, an item in room 2 opened from room 1 asks before moving
                // it.
                if (_curInfo.roomIdx > 0 && _curInfo.roomIdx != _curRoom.idx)
                {
                    string tips = string.Format(LangDefined.GetText("该家具已布置在房间{0}中，是否确认布置到当前房间"), _curInfo.roomIdx);
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", tips, (obj) =>
                    {
                        HomeworldManager.ReqSetFurniture(_curInfo.uid, _curRoom.idx, false);
                    }, null);
                }
                else
                {
                    HomeworldManager.ReqSetFurniture(_curInfo.uid, _curRoom.idx, false);
                }
            }
        }

        /// <summary>
        /// Shows the success tip for every set event, whichever uid, room or type it reports, then
        /// refreshes.
        /// </summary>
        public void OnItemSetBack(uint uid, int roomIdx, int type)
        {
            UIManager.ShowFloatTips(LangDefined.GetText("布置成功"), 1f);
           
            RefreshInfo();
        }

        /// <summary>
        /// Level 1 is the floor, matching the grey state set in RefreshInfo.
        /// </summary>
        public void OnClickFallback(GameObject btn)
        {
            if (isFair) return;
            if (_curInfo.level == 1)
            {
                UIManager.ShowFloatTips("已经是初始星级", 1);
                return;
            }

            UIManager.ShowModule(HotfixUIModuleName.HomeworldItemLevelUpPanel, new object[] { _curInfo, 2 });
        }
        /// <summary>
        /// Locked items must be unlocked before they can be broken.
        /// </summary>
        public void OnClickBreak(GameObject btn)
        {
            if (isFair) return;
            if (_curInfo.isLock)
            {
                UIManager.ShowFloatTips("锁定中 请先解锁", 1);
                return;
            }

            UIManager.ShowModule(HotfixUIModuleName.HomeworldItemBreakPanel, _curInfo);
        }

        /// <summary>
        /// Sends the current lock state; the lock icons change only when OnLockCallback triggers
        /// RefreshInfo.
        /// </summary>
        public void OnClickLock(GameObject btn)
        {
            if (isFair) return;
            HomeworldManager.ReqLockFurniture(_curInfo.uid, _curInfo.isLock);
        }

        /// <summary>
        /// Refreshes for any lock event, whichever uid it reports.
        /// </summary>
        public void OnLockCallback(uint uid, bool islock)
        {
            RefreshInfo();

        }
    }

   
}
