/*
 * Drives one formation row of the arena team setup, with up to six hero slots, one pet slot, a
 * fight-power label and an aura button. Awake finds these parts, and Init binds a FightSettingInfo
 * and the row index, placing heroes by cell index and the first pet entry, then computing power
 * and aura. OnEnable and OnDisable add and remove the same click and drag handlers. Drag state
 * lives in static fields, so a single drag is tracked across every instance. Drops and clicks do
 * not change the formation here; they are passed to the owner through the public delegates.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.Fight;
using Dalnoro.App.FairArena;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class FairArenaFormationItem : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        private GameObject _positionBtn;
        private UISprite _posLabel;
        private List<ArenaChampionFormationHeroIcon> _fightHeroItemList;
        /// <summary>
        /// Called with (source, target) when one hero slot is dropped on another; its return value
        /// is ignored.
        /// </summary>
        public Func<object, object, int> OnDragReplacing;
        public Action<ArenaPetIconItem, ArenaPetIconItem> OnDragPetReplacing;
        public Action<object> OnDragModelOut;
        public Action<object> OnPositionClick;
        private UILabel _fightLabel;
        /// <summary>
        /// Write-only. It sets the position sprite and gives the pet item a zero-based index, so 1
        /// becomes SetIndex(0). Awake must have run so that _arenaPetIconItem is set.
        /// </summary>
        public int index
        {
            set
            {
                _posLabel.spriteName = UIUtil.GetSprite_FightPos(value);
                _arenaPetIconItem.SetIndex(value - 1);
            }
        }
        public override void Awake()
        {
            _positionBtn = transform.Find("PositionBtn").gameObject;
            _posLabel = _positionBtn.transform.Find("PosSprite").GetComponent<UISprite>();
            _fightLabel = transform.Find("FightLabel").GetComponent<UILabel>();
            _fightHeroItemList = new List<ArenaChampionFormationHeroIcon>();
            // Looks for Hero0 to Hero5 and skips any that are missing, so positions in the list
            // then no longer match the child numbers.
            for (int i = 0; i < 6; i++)
            {
                var heroItem = transform.Find("GuildWarHeroFormationItem/Hero" + i);
                if (heroItem != null)
                {
                    var item = heroItem.AddComponent<ArenaChampionFormationHeroIcon>();
                    _fightHeroItemList.Add(item);
                }
            }

            _petIconParent = transform.Find("PetIcon").gameObject;
            // A HotfixItem already present is reused and is given no new hotfix name.
            var petHotfixItem = _petIconParent.GetComponent<HotfixItem>();
            // A HotfixItem already on PetIcon is reused, so lookups find the one that is used.
            if (petHotfixItem == null)
            {
                petHotfixItem = _petIconParent.AddComponent<HotfixItem>();
                petHotfixItem.InitWithHotfixName(typeof(ArenaPetIconItem).Name);
            }

            _arenaPetIconItem = petHotfixItem.panel as ArenaPetIconItem;
            _petIcon = transform.Find("PetIcon/Icon").AddComponent<IconLoad>();

            // The aura button always gets a newly added HotfixItem, unlike PetIcon.
            var auraHotfixItem = transform.Find("AuraButton").AddComponent<HotfixItem>();
            auraHotfixItem.InitWithHotfixName(typeof(ArenaFormationAuraItem).Name);
            _auraItem = auraHotfixItem.panel as ArenaFormationAuraItem;
        }

        /// <summary>
        /// Recomputes fight power and aura from info only, leaving the hero and pet slots as they
        /// are.
        /// </summary>
        public void RefreshFight(FightSettingInfo info)
        {
            long fightPower = FairArenaManager.GetFightPower(info, out List<HeroInfo> aura);
            _fightLabel.text = fightPower.ToString();

            _auraItem.Init(aura);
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

        private FightSettingInfo _info;
        private GameObject _petIconParent;
        private PetNewInfo _petInfo;
        private FightParam _fightParam;
        private ArenaPetIconItem _arenaPetIconItem;
        private IconLoad _petIcon;
        private ArenaFormationAuraItem _auraItem;
        /// <summary>
        /// The index is applied first, then heroes, pet, power and aura come from info; a null info
        /// clears them all.
        /// </summary>
        public void Init(FightSettingInfo info, int index, FightParam fightParam)
        {
            _info = info;
            _fightParam = fightParam;
            this.index = index;

            if (info != null)
            {
                RefreshHeroList();

                // Only the first entry of petList is shown in this row.
                if (info.petList.Count > 0)
                {
                    _petInfo = FairArenaManager.GetPetInfoByUid(info.petList[0].uid);
                }
                else
                {
                    _petInfo = null;
                }

                _fightLabel.text = FairArenaManager.GetFightPower(info, out List<HeroInfo> aura).ToString();

                _auraItem.Init(aura);
            }
            else
            {
                // A null info clears the heroes, power and pet.
                ClearHeroList();
                _petInfo = null;
                _fightLabel.text = "";
                _auraItem.Init(null);
            }

            // Loads the pet head icon from the Icon/Unit set and gives the uid to the pet item;
            // with no pet, both are cleared.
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

            // The pet item gets the icon loader on every call, because the pet drag handlers move
            // and reset Icon.transform.
            _arenaPetIconItem.Icon = _petIcon;
            _arenaPetIconItem.SetIndex(index - 1);
        }

        /// <summary>
        /// The setter replaces only the field and does not reload the pet icon or the pet item.
        /// </summary>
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

        private void ClearHeroList()
        {
            for (int i = 0; i < _fightHeroItemList.Count; i++)
            {
                _fightHeroItemList[i].Clear();
            }
        }

        /// <summary>
        /// For each UI slot i, takes the first formation entry whose cell index maps to i. A
        /// missing entry, uid 0 or an unknown hero clears the slot.
        /// </summary>
        private void RefreshHeroList()
        {
            for (int i = 0; i < _fightHeroItemList.Count; i++)
            {
                var fightPosition = _info.list.Find(p => UnitFightPlace.GetUIIndexByCellIndex(p.cellIndex) == i);
                if (fightPosition != null && fightPosition.uid != 0)
                {
                    HeroInfo heroInfo = FairArenaManager.GetHeroInfoByUid(fightPosition.uid);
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
        }

        /// <summary>
        /// Takes a cell index, not a list position, converts it to a UI index, and returns null
        /// when that index is past the end of the list.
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
        /// Removes exactly the handlers that OnEnable adds, so enabling the row again does not
        /// stack handlers.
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

            UIEventListener.Get(_petIconParent).onDrag -= OnPetIconDrag;
            UIEventListener.Get(_petIconParent).onDrop -= OnPetIconDrop;
            UIEventListener.Get(_petIconParent).onDragStart -= OnPetIconDragStart;
            UIEventListener.Get(_petIconParent).onDragEnd -= OnPetIconDragEnd;
            UIEventListener.Get(_petIconParent).onDragOut -= OnPetIconDragOut;
            UIEventListener.Get(_petIconParent).onDragOver -= OnPetIconDragOver;

            UIEventListener.Get(_positionBtn).onClick -= OnPosition;
            UIEventListener.Get(_petIconParent).onClick -= OnPetClick;
        }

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

            UIEventListener.Get(_petIconParent).onDrag += OnPetIconDrag;
            UIEventListener.Get(_petIconParent).onDrop += OnPetIconDrop;
            UIEventListener.Get(_petIconParent).onDragStart += OnPetIconDragStart;
            UIEventListener.Get(_petIconParent).onDragEnd += OnPetIconDragEnd;
            UIEventListener.Get(_petIconParent).onDragOut += OnPetIconDragOut;
            UIEventListener.Get(_petIconParent).onDragOver += OnPetIconDragOver;

            UIEventListener.Get(_positionBtn).onClick += OnPosition;
            UIEventListener.Get(_petIconParent).onClick += OnPetClick;
        }

        private void OnPetClick(GameObject go)
        {
            // Opening the pet setting panel is refused with a floating tip while any formation has
            // no hero at all.
            if (CheckEmptyRow())
            {
                UIManager.ShowFloatTips($"请每队先至少设置一个英雄再设置宠物！");
                return;
            }
            UIManager.ShowModule(HotfixUIModuleName.FairArenaPetFightSettingPanel, _fightParam);
        }

        /// <summary>
        /// emptyRow counts the formations that have at least one nonzero uid, and the method
        /// returns true when fewer formations than exist have one. Example: 3 formations with 2
        /// filled gives 2&lt;3, so true. An empty list gives 0&lt;0, so false.
        /// </summary>
        private bool CheckEmptyRow()
        {
            var tempFormationList = FairArenaManager.tempFormationList;
            int emptyRow = 0;
            for (int i = 0; i < tempFormationList.Count; i++)
            {
                var formation = tempFormationList[i];
                for (int j = 0; j < formation.list.Count; j++)
                {
                    if (formation.list[j].uid != 0)
                    {
                        emptyRow++;
                        break;
                    }
                }
            }
            return emptyRow < tempFormationList.Count;
        }

        private void OnPosition(GameObject go)
        {
            // Sends this row to the owner when its position button is clicked.
            if (OnPositionClick != null)
            {
                OnPositionClick(this);
            }
        }

        private void OnItemDragEnd(GameObject go)
        {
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
        /// Highlights the slot under the pointer only during a drag and only when that slot is not
        /// the dragged one itself.
        /// </summary>
        private void OnItemDragOver(GameObject go)
        {
            if (_currentDragItem != null && _currentDragItem.gameObject != go)
            {
                _currentOverItem = go.GetComponent<ArenaChampionFormationHeroIcon>();
                _currentOverItem.IsSelect = true;
            }
        }

        private void OnItemDragOut(GameObject go)
        {
            if (_currentOverItem != null)
            {
                _currentOverItem.IsSelect = false;
                _currentOverItem = null;
            }
        }

        /// <summary>
        /// Drags begin only from a slot that holds a unit. For an empty slot, _currentDragItem is
        /// set to null, so OnItemDrag ignores the moves.
        /// </summary>
        private void OnItemDragStart(GameObject go)
        {
            _currentDragItem = go.GetComponent<ArenaChampionFormationHeroIcon>();
            if (!_currentDragItem.HasUnit())
            {
                _currentDragItem = null;
                return;
            }

            CheckAllItemStatus();
        }

        private void CheckAllItemStatus()
        {
        }

        /// <summary>
        /// go is the receiving object and obj the dragged one, and both need the hero icon
        /// component. After the owner's callback, both models are put back at their origin and the
        /// drag state is reset.
        /// </summary>
        private void OnItemDrop(GameObject go, GameObject obj)
        {
            ArenaChampionFormationHeroIcon target = go.GetComponent<ArenaChampionFormationHeroIcon>();
            ArenaChampionFormationHeroIcon source = obj.GetComponent<ArenaChampionFormationHeroIcon>();
            if (target != null && source != null)
            {
                DispatchDragReplacing(source, target);
                target.GetModel().transform.localPosition = Vector3.zero;
                source.GetModel().transform.localPosition = Vector3.zero;
            }
            ClearDrag();
        }

        /// <summary>
        /// Moves the dragged model by the pointer delta in local units.
        /// </summary>
        private void OnItemDrag(GameObject go, Vector2 delta)
        {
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
        /// A click on a slot that holds a hero is reported through OnDragModelOut, the same
        /// callback a drag-out uses.
        /// </summary>
        private void OnItemClick(GameObject go)
        {
            ArenaChampionFormationHeroIcon target = go.GetComponent<ArenaChampionFormationHeroIcon>();
            if (target != null && target.heroInfo != null)
            {
                DispatchDragModelOut(target);
            }
        }

        /// <summary>
        /// Puts the dragged and hovered models back at origin, removes the highlight and resets the
        /// static state. It runs on drag end and after a drop, and a second run finds both fields
        /// null and does nothing.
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

        /// <summary>
        /// These fields are static and shared by every formation row, so a drag that starts in one
        /// row also highlights slots it hovers in another row.
        /// </summary>
        private static ArenaChampionFormationHeroIcon _currentDragItem, _currentOverItem;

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

        #region 宠物操作
        /// <summary>
        /// Pet drag state, shared by every row in the same way as the hero drag state.
        /// </summary>
        private static ArenaPetIconItem _currentDragPetItem, _currentOverPetItem;
        private void OnPetIconDragOver(GameObject go)
        {
            // Replaces the hovered pet only when one is already recorded and it is a different
            // object from go.
            if (_currentOverPetItem != null && _currentOverPetItem.gameObject != go)
            {
                _currentOverPetItem = GetHotfixComponent<ArenaPetIconItem>(go);
            }
        }

        private void OnPetIconDragOut(GameObject go)
        {
        }

        private void OnPetIconDragEnd(GameObject go)
        {
            ClearPetDrag();
        }

        /// <summary>
        /// Puts the dragged and hovered pet icons back at origin and resets both static fields.
        /// </summary>
        private void ClearPetDrag()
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

        private void OnPetIconDragStart(GameObject go)
        {
            // A pet drag begins only from a slot whose uid is nonzero; otherwise the drag state
            // stays null.
            _currentDragPetItem = GetHotfixComponent<ArenaPetIconItem>(go);
            if (_currentDragPetItem.uid == 0)
            {
                _currentDragPetItem = null;
                return;
            }
        }

        /// <summary>
        /// Works like the hero drop: the owner gets (source, target), both icons go back to origin,
        /// and the drag state is reset.
        /// </summary>
        private void OnPetIconDrop(GameObject targetGo, GameObject sourceGo)
        {
            ArenaPetIconItem target = GetHotfixComponent<ArenaPetIconItem>(targetGo);
            ArenaPetIconItem source = GetHotfixComponent<ArenaPetIconItem>(sourceGo);
            if (target != null && source != null)
            {
                DispatchDragPetReplacing(source, target);
                target.Icon.transform.localPosition = Vector3.zero;
                source.Icon.transform.localPosition = Vector3.zero;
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

        /// <summary>
        /// Returns the hotfix panel on go as T, or null when go has no HotfixItem or the panel is
        /// of another type.
        /// </summary>
        public T GetHotfixComponent<T>(GameObject go) where T : Dalnoro.Hotfix.IGameHotFixItemInterface
        {
            HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
            if (hotfixItem == null)
            {
                return default;
            }
            return hotfixItem.panel as T;
        }

        private void OnPetIconDrag(GameObject go, Vector2 delta)
        {
            // Moves the icon only while the event comes from the pet item being dragged, so drag
            // events from other pet slots leave it in place.
            if (_currentDragPetItem != null && _currentDragPetItem.uid != 0 && go == _currentDragPetItem.gameObject)
            {
                _currentDragPetItem.Icon.transform.localPosition += (Vector3)delta;
            }
        }
        #endregion
    }
}
