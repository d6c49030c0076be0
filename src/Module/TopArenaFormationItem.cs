/*
 * Drives one lineup row in the top-arena formation screen: up to six hero slots, one pet slot, an
 * aura button and a fight-power label. Awake finds the children and attaches hotfix components;
 * Init fills the row from a FightSettingInfo, while RefreshFight recomputes power and aura from
 * the handler's temporary hero and pet lists. Drag state lives in static fields shared by every
 * row, so a drag started in one row can finish in another. Drops, clicks and drags out are not
 * applied here but passed through the public delegates for the owner to handle. OnEnable attaches
 * the input handlers and OnDisable detaches the same set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TopArenaFormationItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Raised from hero drops with (dragged icon, receiving icon); DispatchDragReplacing
        /// discards the int it returns.
        /// </summary>
        public Func<object, object, int> OnDragReplacing; // 拖动交换
        public Action<ArenaPetIconItem, ArenaPetIconItem> OnDragPetReplacing;
        /// <summary>
        /// Raised with the icon when an occupied hero slot is clicked, and from ClearDrag when
        /// IsOut reports true.
        /// </summary>
        public Action<object> OnDragModelOut; // 拖动出边界
        public Action<object> OnPositionClick; // 点击
        #region 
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
        #endregion
        #region drag
        /// <summary>
        /// These statics are shared by all rows and cleared by ClearDrag and ClearPetDrag, so only
        /// one hero drag and one pet drag can be tracked at a time.
        /// </summary>
        private static ArenaPetIconItem _currentDragPetItem;
        private static ArenaPetIconItem _currentOverPetItem;
        private static ArenaChampionFormationHeroIcon _currentDragItem;
        private static ArenaChampionFormationHeroIcon _currentOverItem;
        #endregion

        #region -------GetSet--------
        /// <summary>
        /// Takes a one-based position: the sprite comes from UIUtil.GetSprite_FightPos(value) and
        /// the pet item gets the zero-based value - 1, e.g. 1 gives SetIndex(0). Awake must have
        /// run first.
        /// </summary>
        public int index
        {
            set
            {
                _posLabel.spriteName = UIUtil.GetSprite_FightPos(value);
                _arenaPetIconItem.SetIndex(value - 1);
            }
        }
        #endregion

        #region --------IFightHotFixItemInterface--------
        public override void Awake()
        {
            _positionBtn = transform.Find("PositionBtn").gameObject;
            _posLabel = _positionBtn.transform.Find("PosSprite").GetComponent<UISprite>();
            _fightLabel = transform.Find("FightLabel").GetComponent<UILabel>();
            _fightHeroItemList = new List<ArenaChampionFormationHeroIcon>();
            // Looks up Hero0 to Hero5 and skips any that are absent, so the list can hold fewer
            // than six icons and a list index then stops matching the child's number.
            for (int i = 0; i < 6; i++)
            {
                var trans = this.transform.Find("GuildWarHeroFormationItem/Hero" + i);
                if (trans != null)
                {
                    ArenaChampionFormationHeroIcon icon = trans.AddComponent<ArenaChampionFormationHeroIcon>();
                    _fightHeroItemList.Add(icon);
                }
            }

            _petIconParent = this.transform.Find("PetIcon").gameObject;
            HotfixItem item = _petIconParent.GetComponent<HotfixItem>();
            // A HotfixItem already on the object is reused, so lookups find the one that is used.
            if (item == null)
            {
                item = _petIconParent.AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(ArenaPetIconItem).Name);
            }
            _arenaPetIconItem = item.panel as ArenaPetIconItem;
            _petIcon = this.transform.Find("PetIcon/Icon").AddComponent<IconLoad>();

            HotfixItem auraItem = this.transform.Find("AuraButton").AddComponent<HotfixItem>();
            auraItem.InitWithHotfixName(typeof(ArenaFormationAuraItem).Name);
            _auraItem = auraItem.panel as ArenaFormationAuraItem;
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
        /// With a null info the hero slots, label and aura are cleared, but _petInfo keeps its
        /// earlier value, so the pet shown is the one from the previous Init or from the petInfo
        /// setter.
        /// </summary>
        public void Init(FightSettingInfo info, int index, FightParam fightParam)
        {
            _info = info;
            _fightParam = fightParam;
            this.index = index;
            if (info != null)
            {
                RefreshHeroList();
                if (info.petList.Count > 0)
                {
                    _petInfo = PetNewManager.GetPetInfoByUid(info.petList[0].uid);
                }
                else
                {
                    _petInfo = null;
                }
                // Power is read from formationHandler by fightWayType, not summed from the heroes
                // in the slots.
                _fightLabel.text = FightManager.formationHandler.GetFightPower(info.fightWayType).ToString();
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
            // Icon is assigned on every call because the pet drag handlers move Icon.transform.
            _arenaPetIconItem.Icon = _petIcon;
            _arenaPetIconItem.SetIndex(index - 1);
            // PetDependShow is optional; the pet extras are added only when that child exists.
            Transform petDependShow = _arenaPetIconItem.transform.Find("PetDependShow");
            if (petDependShow != null)
            {
                HotfixUIUtil.AddPetDependExpend(petDependShow, _petInfo, UIWidget.Pivot.Center);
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

        private void ClearHeroList()
        {
            for (int i = 0; i < _fightHeroItemList.Count; i++)
            {
                _fightHeroItemList[i].Clear();
            }
        }

        /// <summary>
        /// For each UI slot i, finds the position whose cellIndex maps to UI index i through
        /// UnitFightPlace. A slot with a position whose uid HeroManager does not know is neither
        /// filled nor cleared. The aura is given only the heroes that were found.
        /// </summary>
        private void RefreshHeroList()
        {
            List<HeroInfo> heroList = new List<HeroInfo>();
            for (int i = 0; i < _fightHeroItemList.Count; i++)
            {
                FightPositionInfo fightPositionInfo = _info.list.Find(p => { return UnitFightPlace.GetUIIndexByCellIndex(p.cellIndex) == i; });
                if (fightPositionInfo != null)
                {
                    HeroInfo heroInfo = HeroManager.GetInfoByUid(fightPositionInfo.uid);
                    if (heroInfo != null)
                    {
                        _fightHeroItemList[i].Init(heroInfo);
                        heroList.Add(heroInfo);
                    }
                }
                else
                {
                    _fightHeroItemList[i].Clear();
                }
            }
            _auraItem.Init(heroList);
        }

        /// <summary>
        /// Returns null when index is at or past the number of slots that were found in Awake.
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
        /// Resolves every uid in list order and drops unknown ones, ignoring cell positions.
        /// </summary>
        private List<HeroInfo> ParseHeroList(FightSettingInfo info)
        {
            List<HeroInfo> res = new List<HeroInfo>();
            for (int i = 0; i < info.list.Count; i++)
            {
                HeroInfo hero = HeroManager.GetInfoByUid(info.list[i].uid);
                if (hero != null)
                {
                    res.Add(hero);
                }
            }

            return res;
        }
        #endregion

        #region --------Listener--------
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

        /// <summary>
        /// Each handler added here is removed in OnDisable, so enabling again does not subscribe
        /// twice.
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
            HotfixArenaManager.topArenaHandler.ShowPetSettingPanel(_fightParam);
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
        /// Highlights the hovered slot only while a hero drag is active and the hovered object is
        /// not the dragged one.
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

        private void OnItemDragStart(GameObject go)
        {
            _currentDragItem = go.GetComponent<ArenaChampionFormationHeroIcon>();
            // Starting a drag on an empty slot cancels it, so later drag and drop handlers see no
            // active drag.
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
        /// 该方法结束标识 完成更换
        /// </summary>
        /// <param name="go"></param>
        /// <param name="obj"></param>
        private void OnItemDrop(GameObject go, GameObject obj)
        {
            // NGUI's UIEventListener calls onDrop with the object receiving the drop first and the
            // dropped object second, so sourceItem is the receiver and targetItem the dragged
            // icon. The drop is ignored unless the dragged icon holds a unit; the receiver may be
            // empty.
            ArenaChampionFormationHeroIcon sourceItem = go.GetComponent<ArenaChampionFormationHeroIcon>();
            ArenaChampionFormationHeroIcon targetItem = obj.GetComponent<ArenaChampionFormationHeroIcon>();
            if (targetItem == null || !targetItem.HasUnit())
            {
                ClearDrag();
                return;
            }
            if (sourceItem != null && targetItem != null)
            {
                // Passes (dragged, receiver) to the delegate, then puts both models back at their
                // slot origin.
                DispatchDragReplacing(targetItem, sourceItem);
                sourceItem.GetModel().transform.localPosition = Vector3.zero;
                targetItem.GetModel().transform.localPosition = Vector3.zero;
            }
            ClearDrag();
        }

        private void OnItemDrag(GameObject go, Vector2 delta)
        {
            if (_currentDragItem != null && _currentDragItem.HasUnit())
            {
                // Moves the dragged model by the drag delta, added to its local position.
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

        private void OnItemClick(GameObject go)
        {
            ArenaChampionFormationHeroIcon sourceItem = go.GetComponent<ArenaChampionFormationHeroIcon>();
            if (sourceItem != null && sourceItem.heroInfo != null)
            {
                // A click on a filled slot raises the same delegate as dragging a model out.
                DispatchDragModelOut(sourceItem);
            }
        }

        /// <summary>
        /// Picks six entries per row from tempHeroList: index 1 gives heroStep 2 and entries 6 to
        /// 11 with pet 1; save mode adds 18 and 3, giving entries 24 to 29 with pet 4. The end is
        /// clamped to the list's last entry, and if start is past it no heroes are added and the
        /// power is 0. A pet index past tempPetInfo leaves petUid at 0.
        /// </summary>
        public void RefreshFight(int index, bool isSaveMode)
        {
            if (index < 0)
            {
                return;
            }
            int headIndex = index;
            List<HeroInfo> heroList = new List<HeroInfo>();
            int heroStep = (index + 1);
            int startIndex = 6 * (heroStep - 1);
            int endIndex = 6 * (heroStep) - 1;
            if (isSaveMode)
            {
                var offset = 18;
                startIndex += offset;
                endIndex += offset;
                headIndex += 3;
            }
            if (endIndex >= HotfixArenaManager.topArenaHandler.tempHeroList.Count)
            {
                endIndex = HotfixArenaManager.topArenaHandler.tempHeroList.Count - 1;
            }

            for (int i = startIndex; i <= endIndex; i++)
            {
                heroList.Add(HotfixArenaManager.topArenaHandler.tempHeroList[i]);
            }
            uint petUid = 0;
            if (headIndex < HotfixArenaManager.topArenaHandler.tempPetInfo.Count)
            {
                var pet = HotfixArenaManager.topArenaHandler.tempPetInfo[headIndex];
                if (pet != null)
                {
                    petUid = pet.uid;
                }
            }
            _fightLabel.text = CalcFightPower(heroList, petUid).ToString();
            _auraItem.Init(heroList);
        }

        /// <summary>
        /// For each hero, sets passHotData["Pet"] to the pet uid text before reading fightPower and
        /// removes it after, so the sum is read with the pet entry present. With petUid 0 no entry
        /// is set, but Remove still runs, dropping any "Pet" entry already there.
        /// </summary>
        private int CalcFightPower(List<HeroInfo> heroList, uint petUid)
        {
            int res = 0;
            string petStr = string.Empty;
            if (petUid != 0)
            {
                petStr = petUid.ToString();
            }
            for (int i = 0; i < heroList.Count; i++)
            {
                var heroInfo = heroList[i];
                if (heroInfo != null)
                {
                    if (!string.IsNullOrEmpty(petStr))
                    {
                        heroInfo.passHotData["Pet"] = petStr;
                    }
                    res += heroInfo.fightPower;
                    heroInfo.passHotData.Remove("Pet");
                }
            }
            return res;
        }

        /// <summary>
        /// Runs on both drag end and drop; whichever runs second finds the statics already null and
        /// only calls ShowDelete(false).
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

        #region petIcon
        private void OnPetIconDragOver(GameObject go)
        {
            if (_currentDragPetItem != null && _currentDragPetItem.gameObject != go)
            {
                // The hovered pet item is found through its HotfixItem; objects without one set it
                // to null.
                _currentOverPetItem = this.GetHotfixComponent<ArenaPetIconItem>(go);
            }
        }

        private void OnPetIconDragOut(GameObject go)
        {
        }

        private void OnPetIconDragEnd(GameObject go)
        {
            ClearPetDrag();
        }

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
            _currentDragPetItem = this.GetHotfixComponent<ArenaPetIconItem>(go);
            // A uid of 0 marks an empty pet slot, and a drag started there is cancelled.
            if (_currentDragPetItem.uid == 0)
            {
                _currentDragPetItem = null;
                return;
            }
        }

        /// <summary>
        /// Same NGUI order as hero drops: the first parameter is the receiver, so sourceItem is the
        /// receiving pet item and targetItem the dragged one. Unlike hero drops, no uid check is
        /// made, and both objects only need ArenaPetIconItem panels.
        /// </summary>
        private void OnPetIconDrop(GameObject targetGo, GameObject sourceGo)
        {
            ArenaPetIconItem sourceItem = this.GetHotfixComponent<ArenaPetIconItem>(targetGo);
            ArenaPetIconItem targetItem = this.GetHotfixComponent<ArenaPetIconItem>(sourceGo);
            if (sourceItem != null && targetItem != null)
            {
                DispatchDragPetReplacing(targetItem, sourceItem);
                sourceItem.Icon.transform.localPosition = Vector3.zero;
                targetItem.Icon.transform.localPosition = Vector3.zero;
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
        /// Returns null when the object has no HotfixItem or its panel is not a T.
        /// </summary>
        public T GetHotfixComponent<T>(GameObject go) where T : IGameHotFixItemInterface
        {
            HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
            if (hotfixItem == null)
            {
                return null;
            }
            return hotfixItem.panel as T;
        }

        private void OnPetIconDrag(GameObject go, Vector2 delta)
        {
            if (_currentDragPetItem != null && _currentDragPetItem.uid != 0)
            {
                // Moves the icon only when the drag event comes from the object where the drag
                // started.
                if (go == _currentDragPetItem.gameObject)
                {
                    _currentDragPetItem.Icon.transform.localPosition += (Vector3)delta;
                }
            }
        }
        #endregion
        #endregion
    }
}
