/*
 * Runs one slot of a gear line-up screen: up to six hero icons, a pet icon, an aura button, a
 * fight-power label and a share toggle. Awake finds the child objects and attaches hero icon
 * components and hotfix-backed pet and aura items, and Init or RefreshFight then fills them with
 * data. OnEnable and OnDisable add and remove the click and drag handlers as a pair. Hero and pet
 * drag state lives in static fields shared by every slot, so a drag begun in one slot can be
 * hovered and dropped in another. Swaps, hero removal and position clicks are passed out through
 * the public delegates rather than applied here.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Dalnoro.Enums;
using Dalnoro.Util;
using Dalnoro.App.Gear;
using Dalnoro.Hotfix;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Effect;
using Dalnoro.App.Util;
using Dalnoro.Mount;


namespace Dalnoro.Module
{
    public class GearFormationItem : IGameHotFixItemInterface
    {
        private GameObject _positionBtn;
        private UISprite _posLabel;

        private List<ArenaChampionFormationHeroIcon> _fightHeroItemList;
        private UILabel _fightLabel;
       
        /// <summary>
        /// Raised by OnItemDrop with the icon on the event's second object as the first argument
        /// and the icon on its first object as the second; the int it returns is not used here.
        /// </summary>
        public System.Func<object, object, int> OnDragReplacing;
        public System.Action<ArenaPetIconItem, ArenaPetIconItem> OnDragPetReplacing;
        /// <summary>
        /// Raised both by a click on an occupied hero icon and by a drag that ends outside, so one
        /// handler covers every way of taking a hero off.
        /// </summary>
        public System.Action<object> OnDragModelOut;
        public System.Action<object> OnPositionClick;
        public System.Action OnShareChange;
        private FightSettingInfo _info;

        private GameObject _petIconParent;
        private PetNewInfo _petInfo;
        private FightParam _fightParam;
        private ArenaPetIconItem _arenaPetIconItem;
        private IconLoad _petIcon;
        private ArenaFormationAuraItem _auraItem;
        private ToggleButton _shareType;

        public bool isShare { get { return _shareType.selected; } }
        /// <summary>
        /// These four fields are static, so every slot reads and writes the same drag state, and
        /// ClearDrag or ClearPetDrag in any slot resets it for all of them.
        /// </summary>
        static private ArenaChampionFormationHeroIcon _currentDragItem;
        static private ArenaChampionFormationHeroIcon _currentOverItem;
        static private ArenaPetIconItem _currentDragPetItem;
        static private ArenaPetIconItem _currentOverPetItem;

        private int _fightType;
        /// <summary>
        /// Write-only and one-based: the value picks the position sprite and is passed to the pet
        /// item minus one, so index 1 gives pet index 0.
        /// </summary>
        public int index
        {
            set
            {
                _posLabel.spriteName = UIUtil.GetSprite_FightPos(value);
                _arenaPetIconItem.SetIndex(value - 1);
            }
        }

     


        public int fightType
        {
            get
            {
                return _fightType;
            }
            set
            {
                _fightType = value;
            }
        }

        public override void Awake()
        {

            _positionBtn = transform.Find("PositionBtn").gameObject;
            _posLabel = _positionBtn.transform.Find("PosSprite").GetComponent<UISprite>();
            _fightLabel = transform.Find("FightLabel").GetComponent<UILabel>();
            _fightHeroItemList = new List<ArenaChampionFormationHeroIcon>();
            // Probes Hero0 to Hero5 and skips missing containers. RefreshHeroList and GetItem
            // index by position in the list, not by the child's name, so a missing child shifts
            // the later icons down one place.
            for (int i = 0; i < 6; i++)
            {
                Transform container = transform.Find("GuildWarHeroFormationItem/" + "Hero" + i);
                if (container != null)
                {
                    var hero = container.AddComponent<ArenaChampionFormationHeroIcon>();
                    _fightHeroItemList.Add(hero);
                }
            }

            _petIconParent = transform.Find("PetIcon").gameObject;
            // Reuses a HotfixItem already on PetIcon and only adds and binds a new one when none
            // exists. The cast below yields null if the bound panel is not an ArenaPetIconItem.
            HotfixItem petIconItem = _petIconParent.GetComponent<HotfixItem>();
            if (petIconItem == null)
            {
                petIconItem = _petIconParent.AddComponent<HotfixItem>();
                petIconItem.InitWithHotfixName(typeof(ArenaPetIconItem).Name);

            }
            _arenaPetIconItem = petIconItem.panel as ArenaPetIconItem;
            _petIcon = transform.Find("PetIcon/Icon").AddComponent<IconLoad>();
            // Unlike the pet icon, the aura button always gets a newly added HotfixItem.
            HotfixItem auraItem = transform.Find("AuraButton").AddComponent<HotfixItem>();
            auraItem.InitWithHotfixName(typeof(ArenaFormationAuraItem).Name);
            _auraItem = auraItem.panel as ArenaFormationAuraItem;
            _shareType = transform.Find("ShareType").GetComponent<ToggleButton>();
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
        /// Sets up the slot from a saved line-up. A null info clears the heroes, power label, aura
        /// and pet. The share toggle is shown only while a room exists, and it is selected when this
        /// slot's fightType equals the panel-wide shareType.
        /// </summary>
        public void Init(FightSettingInfo info, int index, FightParam fightParam,int fightType)
        {
            _shareType.gameObject.SetActive(GearManager.roomInfo != null);
            _fightType = fightType;
            _info = info;
            _fightParam = fightParam;
            // Goes through the index setter, which updates the position sprite and the pet index.
            // The pet index is set again further down, after the pet item has been cleared or
            // given a uid.
            this.index = index;
            if (info != null)
            {

                // In this branch RefreshHeroList also fills the aura item, so the aura is only
                // initialised explicitly in the null branch.
                RefreshHeroList();

                // Only the first pet in petList is used. A uid that PetNewManager cannot resolve
                // leaves _petInfo null, and the pet is then shown as empty.
                if(info.petList.Count>0)
                {
                    _petInfo = PetNewManager.GetPetInfoByUid(info.petList[0].uid);
                }
                else
                {
                    _petInfo = null;
                }

                  

                // The label takes the stored power for info.fightWayType from the formation
                // handler, whereas RefreshFight sums hero powers itself.
                _fightLabel.text = FightManager.formationHandler.GetFightPower(info.fightWayType).ToString();
            }
            else
            {
                ClearHeroList();
                _fightLabel.text = ("");
                _auraItem.Init(null);
                _petInfo = null;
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
            // The pet item needs the icon reference so that the pet drag handlers can move and
            // reset it.
            _arenaPetIconItem.Icon = _petIcon;
            _arenaPetIconItem.SetIndex(index - 1);

            // PetDependShow is optional; without it the pet dependency display is skipped.
            Transform show = _arenaPetIconItem.transform.Find("PetDependShow");
            if (show != null)
            {
                HotfixUIUtil.AddPetDependExpend(show, _petInfo, UIWidget.Pivot.Center);
            }
            _shareType.selected = _fightType== GearFormationPanel.shareType;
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

        private void ClearHeroList()
        {
            for (int i = 0; i < _fightHeroItemList.Count; i++)
            {
                _fightHeroItemList[i].Clear();
            }
        }

        /// <summary>
        /// For each icon slot i, finds the position entry whose cellIndex maps to UI index i.
        /// List.Find returns the first match, so later entries for the same cell are ignored. When
        /// an entry exists but HeroManager cannot resolve its uid, that icon is neither initialised
        /// nor cleared and keeps what it showed before. The aura receives the resolved heroes in
        /// slot order.
        /// </summary>
        private void RefreshHeroList()
        {

            List<HeroInfo> list = new List<HeroInfo>();
            for (int i = 0; i < _fightHeroItemList.Count; i++)
            {
                FightPositionInfo posInfo = _info.list.Find(p => UnitFightPlace.GetUIIndexByCellIndex(p.cellIndex) == i);
                if (posInfo != null)
                {
                    HeroInfo info = HeroManager.GetInfoByUid(posInfo.uid);

                    if (info != null)
                    {
                        _fightHeroItemList[i].Init(info);
                        list.Add(info);
                    }
                }
                else
                {
                    _fightHeroItemList[i].Clear();
                }

            }
            _auraItem.Init(list);

        }

        /// <summary>
        /// Returns null when index is past the end. A negative index still reaches the List
        /// indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        public ArenaChampionFormationHeroIcon GetItem(int index)
        {
            if (index < _fightHeroItemList.Count)
            {
                return _fightHeroItemList[index];
            }
            return null;
        }

        /// <summary>
        /// Resolves heroes in the stored list order, not by cell, and drops any uid HeroManager
        /// does not know.
        /// </summary>
        private List<HeroInfo> ParseHeroList(FightSettingInfo info)
        {
            List<HeroInfo> list = new List<HeroInfo>();
            for (int i = 0; i < info.list.Count; i++)
            {
                HeroInfo hero = HeroManager.GetInfoByUid(info.list[i].uid);
                if (hero != null)
                {
                    list.Add(hero);
                }
            }
            return list;
        }

        /// <summary>
        /// Mirrors OnEnable handler for handler. Removing them here keeps a disable and re-enable
        /// cycle from subscribing each handler twice.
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
            UIEventListener.Get(_shareType.gameObject).onClick -= OnShareClick;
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
            UIEventListener.Get(_shareType.gameObject).onClick += OnShareClick;
        }

        /// <summary>
        /// Writes this slot's fightType into the panel-wide static shareType. Other slots keep
        /// their old toggle state until RefreshShare runs on them and derives it again from that
        /// shared value.
        /// </summary>
        private void OnShareClick(GameObject go)
        {
            GearFormationPanel.shareType = _fightType;
            _shareType.selected = true;
            if(OnShareChange!=null)
            {
                OnShareChange.Invoke();
            }
        }
        private void OnPetClick(GameObject go)
        {
            GearManager.ShowPetSettingPanel(_fightParam);
        }

        private void OnPosition(GameObject go)
        {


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
        /// Highlights the hovered icon only while a hero drag is active and the pointer is over a
        /// different icon from the one being dragged.
        /// </summary>
        private void OnItemDragOver(GameObject go)
        {
            if (_currentDragItem != null && _currentDragItem.gameObject != go)
            {
                _currentOverItem = go.GetComponent<ArenaChampionFormationHeroIcon>();

               
                _currentOverItem.IsSelect = true;//选中效果
            }
        }

        /// <summary>
        /// Clears only the highlight of the hovered icon; the dragged icon's model stays where
        /// OnItemDrag moved it until ClearDrag runs.
        /// </summary>
        private void OnItemDragOut(GameObject go)
        {
            if (_currentOverItem != null)
            {
                _currentOverItem.IsSelect = false;//取消选中效果
                _currentOverItem = null;
            }
        }

        /// <summary>
        /// Dragging an empty icon cancels the drag at once, so OnItemDrag and ClearDrag do nothing
        /// for it.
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
        /// The two icons are handed to DispatchDragReplacing in swapped order, the icon on obj
        /// first. Both models are then put back at the origin because OnItemDrag moved the dragged
        /// one by the pointer delta.
        /// </summary>
        private void OnItemDrop(GameObject go, GameObject obj)
        {
            ArenaChampionFormationHeroIcon from = go.GetComponent<ArenaChampionFormationHeroIcon>();
            ArenaChampionFormationHeroIcon to = obj.GetComponent<ArenaChampionFormationHeroIcon>();
            if (from != null && to != null)
            {

                DispatchDragReplacing(to, from);
                from.GetModel().transform.localPosition = Vector3.zero;
                to.GetModel().transform.localPosition = Vector3.zero;
            }
            ClearDrag();
        }

        /// <summary>
        /// Moves the dragged model by each pointer delta. For example, deltas of (5,0) and (3,2)
        /// leave it offset (8,2) until a drop or drag end resets it. The delete indicator follows
        /// IsOut on every step.
        /// </summary>
        private void OnItemDrag(GameObject go, Vector2 delta)
        {
            if (_currentDragItem != null && _currentDragItem.HasUnit())//如果是拖人上阵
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

        /// <summary>
        /// Call this after the shared shareType changes, for example from an OnShareChange handler,
        /// to bring this slot's toggle into line.
        /// </summary>
        public void RefreshShare()
        {
            _shareType.selected = _fightType== GearFormationPanel.shareType;
        }
        public void ShowDelete(bool isShow)
        {

        }


        /// <summary>
        /// Clicking an empty icon does nothing; an occupied one is reported through OnDragModelOut.
        /// </summary>
        private void OnItemClick(GameObject go)
        {
            ArenaChampionFormationHeroIcon item = go.GetComponent<ArenaChampionFormationHeroIcon>();

            if (item != null && item.heroInfo != null)//如果不是空位,走下阵
            {
                DispatchDragModelOut(item);

            }
        }

        /// <summary>
        /// Takes the zero-based group index and reads six consecutive entries of
        /// GearManager.tempHeroList. For index 1, startIndex is 6 and endIndex is 11; with only 9
        /// entries endIndex is clamped to 8, so heroes 6 to 8 are used. If startIndex is already
        /// past the end, the list stays empty and the label shows 0. A negative index returns
        /// without touching the label or aura.
        /// </summary>
        public void RefreshFight(int index)
        {
            if (index < 0) return;


            int idx = index;
            List<HeroInfo> list = new List<HeroInfo>();
            int startPos = index + 1;
            int startIndex = (startPos - 1) * 6;
            int endIndex = startPos * 6 - 1;

            if (endIndex >= GearManager.tempHeroList.Count)
            {
                endIndex = GearManager.tempHeroList.Count - 1;
            }

            for (int i = startIndex; i <= endIndex; i++)
            {
                list.Add(GearManager.tempHeroList[i]);
            }

            // A uid of 0 means no pet; it is used when tempPetInfo is too short or holds null at
            // this index.
            uint uid = 0;

            if (idx < GearManager.tempPetInfo.Count)
            {
                PetNewInfo pet = GearManager.tempPetInfo[idx];
                if (pet != null)
                {
                    uid = pet.uid;
                }
            }
            _fightLabel.text = (CalcFightPower(list, uid)).ToString();

            _auraItem.Init(list);
        }


        /// <summary>
        /// For each non-null hero, sets passHotData["Pet"] to the pet uid as text before reading
        /// fightPower, then removes the key, so the value read includes the pet's effect. The key
        /// is removed after every read whether or not it was set here, so no hero keeps a Pet entry
        /// after this call. With petUid 0 the result is the plain sum of fightPower.
        /// </summary>
        private int CalcFightPower(List<HeroInfo> heroList,  uint petUid)
        {
            int fightPower = 0;

            string petStr = string.Empty;
            if (petUid != 0)
            {
                petStr = petUid.ToString();
            }


            for (int i = 0; i < heroList.Count; i++)
            {
                HeroInfo info = heroList[i];
                if (info != null)
                {
                    if (!string.IsNullOrEmpty(petStr))
                    {
                        info.passHotData["Pet"] = petStr;//这个有临时加成的概念
                    }

                    fightPower += info.fightPower;

                    info.passHotData.Remove("Pet");
                }
            }
            return fightPower;
        }

        /// <summary>
        /// Always resets both models and the hover highlight, because the static fields may still
        /// point at icons from another slot.
        /// </summary>
        private void ClearDrag()
        {
            if (_currentDragItem != null)
            {
               
                _currentDragItem.GetModel().transform.localPosition = Vector3.zero;
                if (IsOut())//如果是拖出去下阵
                {
                    DispatchDragModelOut(_currentDragItem);
                }
                _currentDragItem = null;
            }
            if (_currentOverItem != null)
            {
                _currentOverItem.IsSelect = false;
                _currentOverItem.GetModel().transform.localPosition = Vector3.zero;//取消选中效果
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
        /// Only records the hovered pet item, with no highlight, so ClearPetDrag can put its icon
        /// back.
        /// </summary>
        private void OnPetIconDragOver(GameObject go)
        {

            if (_currentDragPetItem != null && _currentDragPetItem.gameObject != go)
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
        /// Unlike ClearDrag, this never reports a removal; pet drags only end in a swap or a reset.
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

        /// <summary>
        /// A pet item with uid 0 is empty, so dragging it is cancelled at once.
        /// </summary>
        private void OnPetIconDragStart(GameObject go)
        {
            _currentDragPetItem = GetHotfixComponent<ArenaPetIconItem>(go);
            if (_currentDragPetItem.uid == 0)
            {
                _currentDragPetItem = null;
                return;
            }
           
        }



        /// <summary>
        /// Both objects must carry an ArenaPetIconItem through a HotfixItem; otherwise nothing is
        /// reported and only the drag state is reset.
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
        /// Returns null when the object has no HotfixItem or when its panel is not a T.
        /// </summary>
        public T GetHotfixComponent<T>(GameObject go)where T:IGameHotFixItemInterface
        {
            HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
            if(hotfixItem==null)
            {
                return null;
            }
            return hotfixItem.panel as T;
        }

        /// <summary>
        /// Moves the icon only when the event comes from the object that started the drag, because
        /// the static drag state is shared with other slots.
        /// </summary>
        private void OnPetIconDrag(GameObject go, Vector2 delta)
        {

            if (_currentDragPetItem != null && _currentDragPetItem.uid != 0 && go == _currentDragPetItem.gameObject)
            {

                _currentDragPetItem.Icon.transform.localPosition += (Vector3)delta;

            }

        }

    }
}
