/*
 * Drives one row of the arena formation screen: up to six hero icons, a pet icon, a position
 * button, a fight-power label and an aura button. InitSetting must supply the
 * FormationsSettingOpenParm first, because Init, the refresh methods and every input handler read
 * it. Init then fills the row from a FightSettingInfo, or from a FightMirrorInfo for a
 * display-only mirror team. OnEnable hooks NGUI click and drag events. The handlers change no data
 * themselves; swaps, removals and position clicks are raised through the public delegates to the
 * owning panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class ThroneArenaFormationItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Raised on a hero drop with two ArenaChampionFormationHeroIcon objects; its int result is
        /// not read here.
        /// </summary>
        public Func<object, object, int> OnDragReplacing;
        public Action<ArenaPetIconItem, ArenaPetIconItem> OnDragPetReplacing;
        /// <summary>
        /// Raised with the icon whose hero should leave the formation, either on click or when a
        /// drag ends with IsOut true.
        /// </summary>
        public Action<object> OnDragModelOut;
        public Action<object> OnPositionClick;

        /// <summary>
        /// Write-only: sets the row's position sprite and gives the pet item the value minus one,
        /// so row index 1 becomes pet index 0.
        /// </summary>
        public int index
        {
            set
            {
                _posLabel.spriteName = UIUtil.GetSprite_FightPos(value);
                _arenaPetIconItem.SetIndex(value - 1);
            }
        }

        private GameObject _positionBtn;
        private UISprite _posLabel;

        private List<ArenaChampionFormationHeroIcon> _fightHeroItemList;
        private UILabel _fightLabel;

        private FightSettingInfo _info;

        private GameObject _petIconParent;

        private PetNewInfo _petInfo;
        private FightParam _fightParam;
        private ArenaPetIconItem _arenaPetIconItem;
        private IconLoad _petIcon;

        private ArenaFormationAuraItem _auraItem;
        /// <summary>
        /// Set by InitSetting and read by Init, the refresh methods and every input handler, so it
        /// must be set before any of them runs.
        /// </summary>
        private FormationsSettingOpenParm _setting;
        public override void Awake()
        {
            _positionBtn = transform.Find("PositionBtn").gameObject;
            _posLabel = _positionBtn.transform.Find("PosSprite").GetComponent<UISprite>();
            _fightLabel = transform.Find("FightLabel").GetComponent<UILabel>();

            _fightHeroItemList = new List<ArenaChampionFormationHeroIcon>();
            // Looks for Hero0 to Hero5 under GuildWarHeroFormationItem. A missing child is
            // skipped, so the list holds only the slots found, in that order.
            for (int i = 0; i < 6; i++)
            {
                Transform hero = transform.Find("GuildWarHeroFormationItem/Hero" + i);
                if (hero != null)
                {
                    ArenaChampionFormationHeroIcon item = hero.AddComponent<ArenaChampionFormationHeroIcon>();
                    _fightHeroItemList.Add(item);
                }
            }

            _petIconParent = transform.Find("PetIcon").gameObject;

            HotfixItem hotfixItem = _petIconParent.GetComponent<HotfixItem>();
            // A new HotfixItem is added and bound to ArenaPetIconItem when this row has no pet
            // item yet or PetIcon has no HotfixItem. Otherwise the existing one is reused.
            if (_arenaPetIconItem == null || hotfixItem == null)
            {
                hotfixItem = _petIconParent.AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(nameof(ArenaPetIconItem));
            }

            _arenaPetIconItem = hotfixItem.panel as ArenaPetIconItem;

            // This icon loader is later handed to the pet item as its Icon, which pet drags move
            // and reset.
            _petIcon = transform.Find("PetIcon/Icon").AddComponent<IconLoad>();

            var auraitem = transform.Find("AuraButton").AddComponent<HotfixItem>();
            auraitem.InitWithHotfixName(nameof(ArenaFormationAuraItem));
            _auraItem = auraitem.panel as ArenaFormationAuraItem;
        }

        public void InitSetting(FormationsSettingOpenParm setting)
        {
            _setting = setting;
        }

        /// <summary>
        /// Updates only the power label and the aura from the setting, leaving hero and pet icons
        /// as they are.
        /// </summary>
        public void RefreshFight(FightSettingInfo info)
        {
            _fightLabel.text = _setting.GetFightPower(info).ToString();
            List<HeroInfo> auraList = _setting.GetHeroList(info);
            _auraItem.Init(auraList);
        }
        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public List<ArenaChampionFormationHeroIcon> GetIcons()
        {
            return _fightHeroItemList;
        }

        /// <summary>
        /// Fills the row from an editable formation: hero icons by cell, the first pet looked up
        /// through the setting, fight power and aura heroes. A null info clears all hero icons,
        /// blanks the label and passes null to the aura item.
        /// </summary>
        public void Init(FightSettingInfo info, int index, FightParam fightParam)
        {
            _info = info;
            _fightParam = fightParam;
            this.index = index;
            if (info != null)
            {
                // RefreshHeroList also writes the power label, which is set again below with the
                // same call.
                RefreshHeroList();
                if (info.petList.Count > 0)
                {
                    _petInfo = _setting.GetPetByUid(info.petList[0].uid);
                }
                else
                {
                    _petInfo = null;
                }
                _fightLabel.text = _setting.GetFightPower(info).ToString();
                List<HeroInfo> auraList = _setting.GetHeroList(info);
                _auraItem.Init(auraList);
            }
            else
            {
                ClearHeroList();
                _fightLabel.text = "";
                _auraItem.Init(null);
            }

            if (_petInfo != null)
            {
                _petIcon.Init("Icon/Unit", _petInfo.headIconId);
                _arenaPetIconItem.SetUid(_petInfo.uid);
            }
            else
            {
                _petIcon.Clear();
                _arenaPetIconItem.Clear();
            }

            // Assigned on every Init so that pet drags move this row's icon loader.
            _arenaPetIconItem.Icon = _petIcon;
            _arenaPetIconItem.SetIndex(index - 1);
            // The dependency display is refreshed for the current pet, even a null one, whenever
            // the pet item has a PetDependShow child.
            var show = _arenaPetIconItem.transform.Find("PetDependShow");
            if (show != null)
            {
                HotfixUIUtil.AddPetDependExpend(show, _petInfo, UIWidget.Pivot.Center);
            }
        }
        /// <summary>
        /// Fills the row from a mirror team for display. Heroes come straight from info.heroList
        /// rather than from the setting, and the pet comes from HotFormationHandler. _info is
        /// cleared so no editable formation stays attached.
        /// </summary>
        public void Init(FightMirrorInfo info, int index, FightParam fightParam)
        {
            _info = null;
            _fightParam = fightParam;
            this.index = index;
            if (info != null)
            {
                RefreshHeroListMirror(info);
                List<HeroInfo> auraList = new List<HeroInfo>();
                foreach (var hero in info.heroList)
                {
                    auraList.Add(hero.info);
                }
                _auraItem.Init(auraList);
                _petInfo = HotFormationHandler.GetMirrorPetNewInfo(info);
                if (_petInfo != null)
                {
                    _petIcon.Init("Icon/Unit", _petInfo.headIconId);
                    _arenaPetIconItem.SetUid(_petInfo.uid);
                }
                else
                {
                    _petIcon.Clear();
                    _arenaPetIconItem.Clear();
                }
                _arenaPetIconItem.Icon = _petIcon;
                _arenaPetIconItem.SetIndex(index - 1);
            }
            var show = _arenaPetIconItem.transform.Find("PetDependShow");
            if (show != null)
            {
                HotfixUIUtil.AddPetDependExpend(show, _petInfo, UIWidget.Pivot.Center);
            }
        }

        public PetNewInfo petInfo
        {
            get
            {
                return _petInfo;
            }
            set
            {
                _petInfo = value;
            }
        }

        void ClearHeroList()
        {
            for (int i = 0; i < _fightHeroItemList.Count; i++)
            {
                _fightHeroItemList[i].Clear();
            }
        }

        /// <summary>
        /// Needs _info set. For each UI slot i, it finds the position whose cellIndex maps to i
        /// through UnitFightPlace.GetUIIndexByCellIndex; a position mapping to 2 fills slot 2.
        /// Slots with no match, uid 0 or no hero from the setting are cleared.
        /// </summary>
        void RefreshHeroList()
        {
            for (int i = 0; i < _fightHeroItemList.Count; i++)
            {
                FightPositionInfo info = _info.list.Find(p => UnitFightPlace.GetUIIndexByCellIndex(p.cellIndex) == i);
                if (info != null && info.uid != 0)
                {
                    HeroInfo heroInfo = _setting.GetHeroByUid(info.uid);
                    if (heroInfo != null)
                    {
                        _fightHeroItemList[i].Init(heroInfo);
                    }
                    else
                    {
                        _fightHeroItemList[i].Clear();
                    }
                }
                else
                {
                    _fightHeroItemList[i].Clear();
                }
            }
            if (_info != null)
            {
                _fightLabel.text = _setting.GetFightPower(_info).ToString();
            }
            else
            {
                _fightLabel.text = "0";
            }
        }
        /// <summary>
        /// Matches heroes to UI slots the same way as RefreshHeroList but uses each entry's own
        /// HeroInfo. The label is not computed; it shows the string stored under MirrorAllFight in
        /// the first hero's passHotData, so the mirror team needs at least one hero carrying that
        /// key.
        /// </summary>
        void RefreshHeroListMirror(FightMirrorInfo mirrorInfo)
        {
            for (int i = 0; i < _fightHeroItemList.Count; i++)
            {
                HeroPathHeroInfo info = mirrorInfo.heroList.Find(p => UnitFightPlace.GetUIIndexByCellIndex(p.cellIndex) == i);
                if (info != null && info.info != null)
                {
                    HeroInfo heroInfo = info.info;
                    if (heroInfo != null)
                    {
                        _fightHeroItemList[i].Init(heroInfo);
                    }
                    else
                    {
                        _fightHeroItemList[i].Clear();
                    }
                }
                else
                {
                    _fightHeroItemList[i].Clear();
                }
            }
            if (mirrorInfo != null)
            {
                string all = mirrorInfo.heroList[0].passHotData["MirrorAllFight"];
                _fightLabel.text = all;
            }
            else
            {
                _fightLabel.text = "0";
            }
        }

        /// <summary>
        /// Takes a cell index, not a UI index, and converts it before indexing. An index past the
        /// slots found in Awake returns null.
        /// </summary>
        public ArenaChampionFormationHeroIcon GetItem(int index)
        {
            index = UnitFightPlace.GetUIIndexByCellIndex(index);
            if (index < _fightHeroItemList.Count)
            {
                return _fightHeroItemList[index];
            }
            return null;
        }

        /// <summary>
        /// Removes exactly the handlers that OnEnable adds, so a disabled row gets no input and
        /// re-enabling does not stack handlers.
        /// </summary>
        public override void OnDisable()
        {
            for (int i = 0; i < _fightHeroItemList.Count; i++)
            {
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onClick -= OnItemClick;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDrag -= OnItemDrag;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDrop -= OnItemDrop;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDragStart -= OnItemDragStart;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDragEnd -= OnItemDragEnd;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDragOut -= OnItemDragOut;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDragOver -= OnItemDragOver;
            }

            //注销宠物的拖拽
            UIEventListener.Get(_petIconParent).onDrag -= OnPetIconDrag;
            UIEventListener.Get(_petIconParent).onDrop -= OnPetIconDrop;
            UIEventListener.Get(_petIconParent).onDragStart -= OnPetIconDragStart;
            UIEventListener.Get(_petIconParent).onDragEnd -= OnPetIconDragEnd;
            UIEventListener.Get(_petIconParent).onDragOut -= OnPetIconDragOut;
            UIEventListener.Get(_petIconParent).onDragOver -= OnPetIconDragOver;

            UIEventListener.Get(_positionBtn).onClick -= OnPosition;
            UIEventListener.Get(_petIconParent).onClick -= OnPetClick;
        }
        /// <summary>
        /// Relies on Awake having already built the hero icon list and found the pet and position
        /// objects.
        /// </summary>
        public override void OnEnable()
        {
            for (int i = 0; i < _fightHeroItemList.Count; i++)
            {
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onClick += OnItemClick;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDrag += OnItemDrag;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDrop += OnItemDrop;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDragStart += OnItemDragStart;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDragEnd += OnItemDragEnd;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDragOut += OnItemDragOut;
                UIEventListener.Get(_fightHeroItemList[i].gameObject).onDragOver += OnItemDragOver;
            }
            //注册宠物的拖拽
            UIEventListener.Get(_petIconParent).onDrag += OnPetIconDrag;
            UIEventListener.Get(_petIconParent).onDrop += OnPetIconDrop;
            UIEventListener.Get(_petIconParent).onDragStart += OnPetIconDragStart;
            UIEventListener.Get(_petIconParent).onDragEnd += OnPetIconDragEnd;
            UIEventListener.Get(_petIconParent).onDragOut += OnPetIconDragOut;
            UIEventListener.Get(_petIconParent).onDragOver += OnPetIconDragOver;

            UIEventListener.Get(_positionBtn).onClick += OnPosition;

            UIEventListener.Get(_petIconParent).onClick += OnPetClick;
        }
        /// <summary>
        /// Opens the pet setting panel with the whole setting only when editing is allowed and
        /// every formation has a hero. Otherwise it shows a tip asking for at least one hero per
        /// team first.
        /// </summary>
        private void OnPetClick(GameObject go)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            if (CheckEmptyRow())
            {
                UIManager.ShowFloatTips(string.Format("请每队先至少设置一个英雄再设置宠物！"), 1f);
                return;
            }
            UIManager.ShowModule(HotfixUIModuleName.ThronePetFightSettingPanel, _setting);
        }
        /// <summary>
        /// Counts the formations in dataSource with at least one non-zero uid, stopping at the
        /// first such uid in each, and reports whether any formation is empty. With three
        /// formations of which one is empty, noEmpty is 2 and the result is true. An empty
        /// dataSource gives false.
        /// </summary>
        private bool CheckEmptyRow()
        {
            var _fightSettingList = _setting.dataSource;
            int noEmpty = 0;
            for (int i = 0; i < _fightSettingList.Count; i++)
            {
                FightSettingInfo formation = _fightSettingList[i];
                for (int j = 0; j < formation.list.Count; j++)
                {
                    if (formation.list[j].uid != 0)
                    {
                        noEmpty++;
                        break;
                    }
                }
            }
            return noEmpty < _fightSettingList.Count;
        }
        /// <summary>
        /// Passes this row to the position-click listener, if one is set.
        /// </summary>
        private void OnPosition(GameObject go)
        {
            if (OnPositionClick != null)
            {
                OnPositionClick(this);
            }
        }

        private void OnItemDragEnd(GameObject go)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            ClearDrag();
        }

        private bool IsOut()
        {
            return false;
        }

        private bool IsOutPlace(Collider collider)
        {
            return false;
        }

        /// <summary>
        /// Marks another hero icon as the drop target while a drag is active; the icon the drag
        /// began on is ignored.
        /// </summary>
        private void OnItemDragOver(GameObject go)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            if (_currentDragItem != null && _currentDragItem.gameObject != go)
            {
                _currentOverItem = go.GetComponent<ArenaChampionFormationHeroIcon>();
                _currentOverItem.IsSelect = true;
            }
        }

        private void OnItemDragOut(GameObject go)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            if (_currentOverItem != null)
            {
                _currentOverItem.IsSelect = false;
                _currentOverItem = null;
            }
        }

        /// <summary>
        /// A drag begins only on an icon that holds a unit. On an empty slot no drag becomes
        /// active, so the later drag events do nothing.
        /// </summary>
        private void OnItemDragStart(GameObject go)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            _currentDragItem = go.GetComponent<ArenaChampionFormationHeroIcon>();
            if (!_currentDragItem.HasUnit())
            {
                _currentDragItem = null;
                return;
            }
            CheckAllItemStatus();
        }
        void CheckAllItemStatus()
        {
        }

        /// <summary>
        /// OnDragReplacing receives obj's icon first and go's icon second, the reverse of the local
        /// variable names.
        /// </summary>
        private void OnItemDrop(GameObject go, GameObject obj)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }


            ArenaChampionFormationHeroIcon source = go.GetComponent<ArenaChampionFormationHeroIcon>();
            ArenaChampionFormationHeroIcon target = obj.GetComponent<ArenaChampionFormationHeroIcon>();
            if (source != null && target != null)
            {
                DispatchDragReplacing(target, source);
                // Both models snap back to their slot origin after the listener runs. ClearDrag
                // then drops the static drag and hover state.
                source.GetModel().transform.localPosition = Vector3.zero;
                target.GetModel().transform.localPosition = Vector3.zero;
            }
            ClearDrag();

        }

        /// <summary>
        /// Moves only the model of the icon the drag started on, by the pointer delta, so it
        /// follows the pointer.
        /// </summary>
        private void OnItemDrag(GameObject go, Vector2 delta)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            if (_currentDragItem != null && _currentDragItem.HasUnit())
            {
                _currentDragItem.GetModel().transform.localPosition += (Vector3)delta;

                if (IsOut())
                {
                    ShowDelete(true);
                }
                else
                {
                    ShowDelete(false);
                }
            }
        }

        public void ShowDelete(bool isShow)
        {
        }

        /// <summary>
        /// Clicking a filled slot is treated like dragging its hero out, so the row raises
        /// OnDragModelOut. When editing is locked, it instead shows a tip that deployed heroes
        /// can't be changed.
        /// </summary>
        private void OnItemClick(GameObject go)
        {
            if (!_setting.canSetHeroAndPet)
            {
                UIManager.ShowFloatTips("无法更换出阵英雄", 1f);
                return;
            }
            ArenaChampionFormationHeroIcon item = go.GetComponent<ArenaChampionFormationHeroIcon>();
            if (item != null && item.heroInfo != null)
            {
                DispatchDragModelOut(item);
            }
        }

        /// <summary>
        /// Resets the dragged model before checking IsOut and clears the hover highlight and
        /// offset. It nulls both static fields so the next drag starts fresh.
        /// </summary>
        private void ClearDrag()
        {
            if (_currentDragItem != null)
            {
                _currentDragItem.GetModel().transform.localPosition = Vector3.zero;
                if (IsOut())
                {
                    DispatchDragModelOut(_currentDragItem);
                }

                _currentDragItem = null;
            }

            if (_currentOverItem != null)
            {
                _currentOverItem.IsSelect = false;
                _currentOverItem.GetModel().transform.localPosition = Vector3.zero;
                _currentOverItem = null;
            }

            ShowDelete(false);
        }

        protected void DispatchDragReplacing(ArenaChampionFormationHeroIcon source, ArenaChampionFormationHeroIcon target)
        {
            if (OnDragReplacing != null)
            {
                OnDragReplacing(source, target);
            }
        }

        protected void DispatchDragModelOut(ArenaChampionFormationHeroIcon item)
        {
            if (OnDragModelOut != null)
            {
                OnDragModelOut(item);
            }
        }

        /// <summary>
        /// Static, so the drag and hover state is shared by every row. A drag begun in one row can
        /// hover and drop on another row's icon, and whichever row handles the end clears it for
        /// all.
        /// </summary>
        private static ArenaChampionFormationHeroIcon _currentDragItem;

        private static ArenaChampionFormationHeroIcon _currentOverItem;

        private static ArenaPetIconItem _currentDragPetItem;
        private static ArenaPetIconItem _currentOverPetItem;

        /// <summary>
        /// Records the hovered pet item during a pet drag, ignoring the item being dragged.
        /// </summary>
        private void OnPetIconDragOver(GameObject go)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            if (_currentDragPetItem != null && _currentDragPetItem.gameObject != go)
            {
                _currentOverPetItem = GetHotfixComponent<ArenaPetIconItem>(go);
            }
        }

        private void OnPetIconDragOut(GameObject go)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
        }

        private void OnPetIconDragEnd(GameObject go)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            ClearPetDrag();
        }

        /// <summary>
        /// Returns the dragged and hovered pet icons to their origin and clears both static fields.
        /// </summary>
        void ClearPetDrag()
        {
            if (_currentDragPetItem != null)
            {
                _currentDragPetItem.Icon.transform.localPosition = Vector3.zero;
                _currentDragPetItem = null;
            }

            if (_currentOverPetItem != null)
            {
                _currentOverPetItem.Icon.transform.localPosition = Vector3.zero;
                _currentOverPetItem = null;
            }
        }

        /// <summary>
        /// A pet drag starts only on an item that holds a pet; uid 0 leaves no active pet drag.
        /// </summary>
        private void OnPetIconDragStart(GameObject go)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            _currentDragPetItem = GetHotfixComponent<ArenaPetIconItem>(go);
            if (_currentDragPetItem.uid == 0)
            {
                _currentDragPetItem = null;
                return;
            }
        }

        /// <summary>
        /// sourceGo's pet item is passed to the listener first and targetGo's second. Both icons
        /// snap back before the drag state is cleared.
        /// </summary>
        private void OnPetIconDrop(GameObject targetGo, GameObject sourceGo)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            ArenaPetIconItem target = GetHotfixComponent<ArenaPetIconItem>(targetGo);
            ArenaPetIconItem sourceItem = GetHotfixComponent<ArenaPetIconItem>(sourceGo);
            if (target != null && sourceItem != null)
            {
                DispatchDragPetReplacing(sourceItem, target);
                target.Icon.transform.localPosition = Vector3.zero;
                sourceItem.Icon.transform.localPosition = Vector3.zero;
            }
            ClearPetDrag();
        }
        private void DispatchDragPetReplacing(ArenaPetIconItem source, ArenaPetIconItem target)
        {
            if (OnDragPetReplacing != null)
            {
                OnDragPetReplacing(source, target);
            }
        }

        //得到挂载的ui
        public T GetHotfixComponent<T>(GameObject go) where T : IGameHotFixItemInterface
        {
            // Gives null when go carries no HotfixItem; the as-cast below also yields null when
            // the panel is not a T.
            HotfixItem hitem = go.GetComponent<HotfixItem>();
            if (hitem == null)
            {
                return default(T);
            }
            return hitem.panel as T;
        }

        /// <summary>
        /// Moves the pet icon only when the event comes from the object the pet drag started on.
        /// </summary>
        private void OnPetIconDrag(GameObject go, Vector2 delta)
        {
            if (!_setting.canSetHeroAndPet)
            {
                return;
            }
            if (_currentDragPetItem != null && _currentDragPetItem.uid != 0 && go == _currentDragPetItem.gameObject)
            {
                _currentDragPetItem.Icon.transform.localPosition += (Vector3)delta;
            }
        }
    }
}
