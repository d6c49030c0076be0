/*
 * Shows the details of one hero fetter definition (`_def`): its name, icon, quality, attributes,
 * required heroes and state, plus buttons to pick heroes, activate or deactivate it, or a text
 * saying how to obtain it. `Init` takes the definition, and optionally an "other show" flag and
 * parameter, then runs `RefreshUI` and `RefreshButton`. With the flag set, the panel ignores the
 * local player's fetter record and draws everything from `otherInfoParm`. Picking heroes builds a
 * `HeroNexusSelectHeroOpenParm` that is shared with the selection panel; its callbacks fill or
 * clear slots in `needList`, and activation later sends the filled slots' uids. Between `OnEnable`
 * and `OnDisable` the panel follows `HeroFetterManager` events and redraws its buttons every
 * second.
 */
using Qingame;
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using hot;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App;

namespace Dalnoro.Module
{
    /// <summary>
    /// Panel controller whose fields are bound to child objects by path in `Awake`, so the prefab
    /// hierarchy must keep these names.
    /// </summary>
    public class HeroNexusDetailPanel : IGameHotFixPanelInterface
    {
        public GameObject activeBtn;
        public GameObject Lock;
        public ToggleButton activeButtonToggle;

        public UILabel _cdLabel;
        // 属性组件
        public HeroNexusDetailAttrGroup attrGroup;
        public List<HeroNexusDetailHeroIcon> heroIcons;
        public UIGrid iconGrid;
        public IconLoad icon;
        public UIGrid stars;
        public UILabel nameLabel;
        public UILabel stateLabel;
        // 状态的数据选择组件
        ItemSelector state;
        public ItemSelector rairtySelecr;
        public GameObject addBtn;
        public GameObject goToBtn;
        public UILabel goToLabel;
        public HeroFetterDefiniton _def;
        public UIScrollView attrSv;
        /// <summary>
        /// Hero-selection state built lazily by `ClickSetHero` and shared by reference with the
        /// selection panel; it is null until the add button is first clicked after `Init`.
        /// </summary>
        HeroNexusSelectHeroOpenParm info;
        /// <summary>
        /// When true, the panel never reads the local fetter record, and every action button stays
        /// hidden.
        /// </summary>
        bool isOtherShow;
        /// <summary>
        /// Read only when `isOtherShow` is set: 1 shows the activated state, any other value shows
        /// the unactivable state, and 0 is also passed to each hero icon as true.
        /// </summary>
        int otherInfoParm;

        /// <summary>
        /// Caches child components once; `maskClickClose` is turned off, so tapping outside the
        /// panel does not close it.
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;
            activeBtn = transform.Find("activeBtn").gameObject;
            activeButtonToggle = activeBtn.GetComponent<ToggleButton>();
            _cdLabel = transform.Find("_cdLabel").GetComponent<UILabel>();
            attrGroup = new HeroNexusDetailAttrGroup();
            attrGroup.Init(transform.Find("AttrSv/AttrGrid"));
            attrSv = transform.Find("AttrSv").GetComponent<UIScrollView>();
            icon = transform.Find("icon").GetOrAddHComponent<IconLoad>();
            stars = transform.Find("Star").GetComponent<UIGrid>();
            nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            stateLabel = transform.Find("_stateLabel").GetComponent<UILabel>();
            // This selector is always added as a new component, while the icon and rarity
            // selectors reuse an existing one through `GetOrAddHComponent`.
            state = stateLabel.transform.Find("State").AddComponent<ItemSelector>();
            state.InitItem();
            Lock = transform.Find("icon/Lock").gameObject;
            rairtySelecr = transform.Find("fettersQuiltyBg").GetOrAddHComponent<ItemSelector>();
            rairtySelecr.InitItem();
            addBtn = transform.Find("AddBtn").gameObject;
            goToBtn = transform.Find("goToBtn").gameObject;
            goToLabel = transform.Find("goToLabel").GetComponent<UILabel>();
            iconGrid = transform.Find("HeroGrid").GetComponent<UIGrid>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The icon list is built only on the first `Init`, in `HeroGrid` child order, so icon
            // i always shows required hero i of the current definition.
            if (heroIcons == null)
            {
                heroIcons = new List<HeroNexusDetailHeroIcon>();
                var heroGrid = transform.Find("HeroGrid");
                for (int i = 0; i < heroGrid.childCount; i++)
                {
                    var attrItem = heroGrid.GetChild(i).GetOrAddHotfixItemComponent<HeroNexusDetailHeroIcon>();
                    heroIcons.Add(attrItem);
                }
            }
            // The first element must be the HeroFetterDefiniton. The second and third elements are
            // read only when the array has exactly three entries. Otherwise isOtherShow and
            // otherInfoParm are reset to false and 0.
            var objs = obj as object[];
            _def = objs[0] as HeroFetterDefiniton;
            if (objs.Length == 3)
            {
                isOtherShow = Convert.ToBoolean(objs[1]);
                otherInfoParm = Convert.ToInt32(objs[2]);
            }
            else
            {
                isOtherShow = false;
                otherInfoParm = 0;
            }
            // Drops any selection made for the previous definition, so the next add-button click
            // rebuilds slots for the new `_def`.
            info = null;
            RefreshUI();
            RefreshButton();
        }

        /// <summary>
        /// Fills the attribute rows, then scrolls the list back to its top, because a new
        /// definition may have a different number of rows.
        /// </summary>
        void ShowAttr()
        {
            attrGroup.ShowAttr(_def);
            attrSv.ResetPosition();
        }

        /// <summary>
        /// Comparison for the candidate list: unlocked heroes come before locked ones, then heroes
        /// with `isFetterFlag` false come before true, then ascending `unitId`, ascending `rank`,
        /// and ascending `level`. For example, an unlocked x against a locked y returns -1, so x is
        /// listed first.
        /// </summary>
        int SortHeroList(HeroNexusSelectHeroInfo x, HeroNexusSelectHeroInfo y)
        {
            if (x.isLockShow && !y.isLockShow)
            {
                return 1;
            }

            if (!x.isLockShow && y.isLockShow)
            {
                return -1;
            }

            if (x.isFetterFlag && !y.isFetterFlag)
            {
                return 1;
            }

            if (!x.isFetterFlag && y.isFetterFlag)
            {
                return -1;
            }

            if (x.heroInfo.unitId > y.heroInfo.unitId)
            {
                return 1;
            }

            if (x.heroInfo.unitId < y.heroInfo.unitId)
            {
                return -1;
            }

            if (x.heroInfo.rank < y.heroInfo.rank)
            {
                return -1;
            }

            if (x.heroInfo.rank > y.heroInfo.rank)
            {
                return 1;
            }

            if (x.heroInfo.level < y.heroInfo.level)
            {
                return -1;
            }

            if (x.heroInfo.level > y.heroInfo.level)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Runs after `Init`, after every fetter event and once per second through `Tick`, so the
        /// cooldown text counts down while the panel is enabled.
        /// </summary>
        public void RefreshButton()
        {
            if (!isOtherShow)
            {
                var info = HeroFetterManager.GetInfo(_def.id);
                // With no local record, the fetter cannot be acted on; only the acquisition text
                // from `getWay` is shown, if there is one.
                if (info == null)
                {
                    activeBtn.gameObject.SetActive(false);
                    _cdLabel.gameObject.SetActive(false);
                    addBtn.gameObject.SetActive(false);
                    goToBtn.gameObject.SetActive(false);
                    if (!string.IsNullOrEmpty(_def.getWay))
                    {
                        goToLabel.gameObject.SetActive(true);
                        goToLabel.text = _def.getWay;
                    }
                    else
                    {
                        goToLabel.gameObject.SetActive(false);
                    }
                    return;
                }
                goToBtn.gameObject.SetActive(false);
                goToLabel.gameObject.SetActive(false);
                // The add-heroes button appears only for an owned fetter that is not active.
                addBtn.gameObject.SetActive(!info.active);
                if (info.active)
                {
                    var nowTime = TimeManager.GetServerLocalDateTime();
                    var infoTime = info.startTime.ToServerLocalDateTime();
                    var diff = nowTime - infoTime;
                    // Cooldown is measured from the record's `startTime` on server-local time.
                    // This branch needs strictly more than the cooldown, while `OnCLickActive`
                    // accepts equal, so at exactly the limit the label still shows 0 while a click
                    // already goes through.
                    if (diff.TotalSeconds > HeroFetterManager.GetCdTime())
                    {
                        activeBtn.gameObject.SetActive(true);
                        activeButtonToggle.selected = true;
                        _cdLabel.gameObject.SetActive(false);
                    }
                    else
                    {
                        activeBtn.gameObject.SetActive(false);
                        _cdLabel.gameObject.SetActive(true);
                        // Remaining seconds are cast to `uint`, which drops the fraction; for
                        // example, with a 3600 s cooldown and 600.7 s elapsed, 2999.3 is cast to
                        // 2999.
                        _cdLabel.text = TimeUtil.Format((uint)(HeroFetterManager.GetCdTime() - diff.TotalSeconds));
                    }
                }
                else
                {

                    activeBtn.gameObject.SetActive(true);
                    activeButtonToggle.selected = false;
                    _cdLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                // Another player's fetter: no countdown, toggle, add or shop button, only the
                // optional acquisition text.
                _cdLabel.gameObject.SetActive(false);
                activeBtn.gameObject.SetActive(false);
                addBtn.gameObject.SetActive(false);
                goToBtn.gameObject.SetActive(false);
                if (!string.IsNullOrEmpty(_def.getWay))
                {
                    goToLabel.gameObject.SetActive(true);
                    goToLabel.text = _def.getWay;
                }
                else
                {
                    goToLabel.gameObject.SetActive(false);
                }
            }
        }

        public void RefreshUI()
        {
            nameLabel.text = _def.name;
            icon.Init(HotfixAssetChildPath.IconFetterBig, _def.icon);
            // The rarity selector is zero-based from the lowest quality, so a fetter whose quality
            // equals `MinQuilty` selects index 0.
            rairtySelecr.SelectIndex = _def.quality - HeroFetterManager.MinQuilty;
            if (!isOtherShow)
            {
                var info = HeroFetterManager.GetInfo(_def.id);
                // Icons beyond the definition's hero count are hidden; `heroRank` is indexed
                // alongside `heroId`, so it must be at least as long.
                for (int i = 0; i < heroIcons.Count; i++)
                {
                    if (i < _def.heroId.Length)
                    {
                        heroIcons[i].gameObject.SetActive(true);
                        // The local record is passed as is and may be null when the fetter is not
                        // owned.
                        heroIcons[i].Show(_def.heroId[i], _def.heroRank[i], info);
                    }
                    else
                    {
                        heroIcons[i].gameObject.SetActive(false);
                    }
                }
                if (info != null)
                {
                    Lock.SetActive(false);
                    // Owned fetters draw the icon at full colour; unowned ones are dimmed to 60%
                    // grey with the lock overlay shown.
                    icon.GetComponent<UITexture>().color = Color.white;
                }
                else
                {
                    Lock.SetActive(true);
                    icon.GetComponent<UITexture>().color = new Color(0.6f, 0.6f, 0.6f, 1f);
                }

                stateLabel.text = HeroFetterManager.GetFetterStateStr(_def.id);
                // The state enum value is used directly as the selector index, so the selector's
                // children must follow the enum's order.
                state.SelectIndex = (int)HeroFetterManager.GetFetterState(_def.id);
            }
            else
            {
                for (int i = 0; i < heroIcons.Count; i++)
                {
                    if (i < _def.heroId.Length)
                    {
                        heroIcons[i].gameObject.SetActive(true);
                        heroIcons[i].Show(_def.heroId[i], _def.heroRank[i], otherInfoParm == 0);
                    }
                    else
                    {
                        heroIcons[i].gameObject.SetActive(false);
                    }
                    // Called for every icon, including hidden ones, so no hero counts appear when
                    // viewing another player's fetter.
                    heroIcons[i].CloseHeroCountShow();
                }
                if (otherInfoParm == 1)
                {
                    Lock.SetActive(false);
                    icon.GetComponent<UITexture>().color = Color.white;
                    stateLabel.text = HeroFetterManager.GetFetterStateDes((uint)HotFetterState.Activation);
                    state.SelectIndex = (int)HotFetterState.Activation;
                }
                else
                {
                    Lock.SetActive(true);
                    icon.GetComponent<UITexture>().color = new Color(0.6f, 0.6f, 0.6f, 1f);
                    stateLabel.text = HeroFetterManager.GetFetterStateDes((uint)HotFetterState.UnActiveble);
                    state.SelectIndex = (int)HotFetterState.UnActiveble;
                }
            }
            ShowAttr();
            // One star child is shown for each quality point; for example, quality 3 with five
            // star children shows the first three.
            for (int i = 0; i < stars.transform.childCount; i++)
            {
                stars.transform.GetChild(i).gameObject.SetActive(i < _def.quality);
            }
            // Re-lays out the grid so the visible stars are packed together after some were
            // hidden.
            stars.Reposition();
        }

        // 刷新一下英雄信息
        public void RefreshIconTemp()
        {
            // Slot i of `needList` lines up with `_def.heroId[i]` because `ClickSetHero` builds
            // the slots in that order. A filled slot is drawn with false and an empty one with
            // true.
            if (info != null)
            {
                for (int i = 0; i < heroIcons.Count; i++)
                {
                    if (i < _def.heroId.Length)
                    {
                        var needInfo = info.needList[i];
                        heroIcons[i].gameObject.SetActive(true);
                        if (needInfo.heroInfo != null)
                        {
                            heroIcons[i].Show(_def.heroId[i], _def.heroRank[i], false);
                        }
                        else
                        {
                            heroIcons[i].Show(_def.heroId[i], _def.heroRank[i], true);
                        }
                    }
                    else
                    {
                        heroIcons[i].gameObject.SetActive(false);
                    }
                }
            }
            // Runs even when no selection exists, so the grid is laid out again in either case.
            iconGrid.Reposition();
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Mirrors `OnEnable` one for one; any handler added there must be removed here, or it
        /// would still be called after the panel is disabled.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(goToBtn).onClick -= OnClickGoTo;
            UIEventListener.Get(addBtn).onClick -= ClickSetHero;
            UIEventListener.Get(activeBtn).onClick -= OnCLickActive;
            HeroFetterManager.OnAddInfoEvent -= OnAddEvent;
            HeroFetterManager.OnReqSetActiveBack -= OnActivedFetter;
            HeroFetterManager.OnReqSetInactiveBack -= OnInactiveFetter;
            // Stops the per-second button refresh started in `OnEnable`.
            Tick.RemoveSecondsInvoke(RefreshButton);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(goToBtn).onClick += OnClickGoTo;
            UIEventListener.Get(addBtn).onClick += ClickSetHero;
            UIEventListener.Get(activeBtn).onClick += OnCLickActive;
            HeroFetterManager.OnAddInfoEvent += OnAddEvent;
            HeroFetterManager.OnReqSetActiveBack += OnActivedFetter;
            HeroFetterManager.OnReqSetInactiveBack += OnInactiveFetter;
            Tick.AddSecondsInvoke(RefreshButton);
        }

        public override void Start()
        {

        }

        /// <summary>
        /// The fetter id is ignored; any added record redraws the whole panel.
        /// </summary>
        void OnAddEvent(uint obj)
        {
            RefreshUI();
            RefreshButton();
        }

        /// <summary>
        /// Opens the shop on its fetter tab, although the button that calls this is hidden in every
        /// branch of `RefreshButton`.
        /// </summary>
        void OnClickGoTo(GameObject go)
        {
            UIManager.ShowModule("ShopNewPanel", HotfixShopType.Fetter);
        }

        /// <summary>
        /// Does nothing for an unowned fetter. An inactive one is activated with the heroes picked
        /// in the selection panel, and an active one is deactivated once its cooldown has passed.
        /// </summary>
        void OnCLickActive(GameObject go)
        {
            var info = HeroFetterManager.GetInfo(_def.id);
            if (info != null)
            {
                if (!info.active)
                {
                    if (this.info != null)
                    {
                        var uids = new List<uint>();
                        // The uids are collected in slot order. The first empty slot shows a tip
                        // and returns, so a request is sent only when every required hero is
                        // filled.
                        foreach(var _info in this.info.needList)
                        {
                            if (_info.heroInfo != null)
                            {
                                uids.Add(_info.heroInfo.uid);
                            }
                            else
                            {
                                UIManager.ShowFloatTips("缺少英雄");
                                return;
                            }
                        }
                        HeroFetterManager.ReqActiveFetter(_def.id, uids, true);
                    }
                    else
                    {
                        // The player has not opened the selection panel since `Init`, so no heroes
                        // are chosen.
                        UIManager.ShowFloatTips("缺少英雄");
                    }
                }
                else
                {
                    // 激活状态下 切换至取消激活
                    var nowTime = TimeManager.GetServerLocalDateTime();
                    var infoTime = info.startTime.ToServerLocalDateTime();
                    var diff = nowTime - infoTime;
                    // Uses `>=`, so deactivation is allowed at exactly the cooldown length.
                    if (diff.TotalSeconds >= HeroFetterManager.GetCdTime())
                    {
                        HeroFetterManager.ReqSetInactiveInfo(_def.id);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("冷却中"));
                    }
                }
            }
        }

        /// <summary>
        /// Active fetters cannot change heroes. Otherwise the selection state is built once and
        /// reused, so reopening the selection panel keeps earlier picks until the next `Init`.
        /// </summary>
        public void ClickSetHero(GameObject go)
        {
            var info = HeroFetterManager.GetInfo(_def.id);
            if (info != null && info.active)
            {
                return;
            }
            if (this.info == null)
            {
                this.info = new HeroNexusSelectHeroOpenParm();
                this.info.needList = new List<HeroNexusNeedHeroInfo>();
                // One empty slot is created for each required hero, holding the unit id and rank
                // it needs.
                for (int i = 0; i < _def.heroId.Length; i++)
                {
                    var needInfo = new HeroNexusNeedHeroInfo();
                    needInfo.unitid = _def.heroId[i];
                    needInfo.rank = _def.heroRank[i];
                    this.info.needList.Add(needInfo);
                }

                this.info.sourceData = new List<HeroNexusSelectHeroInfo>();
                var allHeroes = HeroManager.GetList();
                // A hero becomes a candidate when its unit id and rank match any slot. The `break`
                // adds each hero at most once, even when two slots need the same unit and rank.
                foreach (var _info in allHeroes)
                {
                    for (int i = 0; i < this.info.needList.Count; i++)
                    {
                        var id = this.info.needList[i].unitid;
                        var rank = this.info.needList[i].rank;
                        if (_info.unitId == id && _info.rank == rank)
                        {
                            var selectInfo = new HeroNexusSelectHeroInfo();
                            var isLock = HotHeroInfo.LockTeam(_info.uid, _info.team);
                            this.info.sourceData.Add(selectInfo);
                            selectInfo.heroInfo = _info;
                            // A non-zero result from `LockTeam` marks the hero as locked, which
                            // sorts it after unlocked heroes.
                            selectInfo.isLockShow = isLock != 0;
                            selectInfo.isFetterFlag = !HotHeroManager.CheckInFetter(_info);
                            // -1 表示为null值
                            selectInfo.selectIndex = -1;
                            break;
                        }
                    }
                }

                this.info.sourceData.Sort(SortHeroList);
                // Click handler used by the selection panel. It ignores heroes that fail the
                // team-lock or fetter checks, and otherwise toggles the hero in or out of a slot.
                this.info.clickItemCallback = (selectInfo) =>
                {
                    if (!HotHeroManager.CheckLockTeam(selectInfo.heroInfo, true))
                    {
                        return;
                    }

                    if (!HotHeroManager.CheckInFetter(selectInfo.heroInfo, true))
                    {
                        return;
                    }

                    // 选中 和 未选中
                    if (selectInfo.selectIndex >= 0)
                    {
                        // 找到选中的下标对应去掉信息
                        selectInfo.selectIndex = -1;
                        // Slots are matched by reference to the hero object, which clears only the
                        // slot this hero filled.
                        foreach (var _info in this.info.needList)
                        {
                            if (_info.heroInfo == selectInfo.heroInfo)
                            {
                                _info.heroInfo = null;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Fills the first empty slot whose rank and unit id match, and stores that
                        // slot index on the candidate. If no matching slot is free, `selectIndex`
                        // stays -1 and nothing changes.
                        int nIndex = 0;
                        foreach (var _info in this.info.needList)
                        {
                            // 找一个位置没有英雄并且是同样的rank和unitid的
                            if (_info.rank == selectInfo.heroInfo.rank
                            && _info.unitid == selectInfo.heroInfo.unitId
                            && _info.heroInfo == null)
                            {
                                _info.heroInfo = selectInfo.heroInfo;
                                selectInfo.selectIndex = nIndex;
                                break;
                            }
                            nIndex++;
                        }
                    }
                    // Lets the selection panel redraw, if it has subscribed.
                    this.info.RefreshShowEvent?.Invoke();
                };
                // Confirming closes the selection panel and redraws this panel's icons from the
                // filled slots.
                this.info.clickConfimCallback = () => {
                    UIManager.HideModule(HotfixUIModuleName.HeroNexusSelectHeroPanel, true);
                    this.RefreshIconTemp();
                };
            }
            // The same object is passed on every open, so both panels read and change one shared
            // selection.
            UIManager.ShowModule(HotfixUIModuleName.HeroNexusSelectHeroPanel, this.info);
        }

        /// <summary>
        /// Any deactivation event redraws the panel, whichever fetter it was for.
        /// </summary>
        private void OnInactiveFetter(uint obj)
        {
            RefreshUI();
            RefreshButton();
        }

        /// <summary>
        /// After an activation event, the panel redraws and then opens the activation result panel
        /// for the currently shown fetter id.
        /// </summary>
        private void OnActivedFetter(uint obj)
        {
            RefreshUI();
            RefreshButton();
            UIManager.ShowModule(HotfixUIModuleName.HeroFetterActivePanel, _def.id);
        }
    }
}
