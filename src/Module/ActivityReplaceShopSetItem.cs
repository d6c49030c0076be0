/*
 * Two NGUI list items for an activity exchange shop, driven through the hotfix item lifecycle
 * (Awake, OnEnable, OnDisable). ActivityReplaceShopSetItem renders one cost slot, picked by index,
 * of an ActivityReplaceShopInfo: either a hero requirement with a selected/required counter or,
 * when only an AwardInfoDefinition is bound, a plain item icon. Tapping a hero slot opens
 * HeroSelectPanel. The chosen heroes come back through OnHeroSelect, which may switch the info's
 * active definition and stores the choice in HotfixActivityManager.activityReplaceHandler, the
 * state that all slots read. ActivityReplaceShopTargetItem shows the exchange target and, when
 * several targets exist, lets the player pick one through the same panel, writing it to
 * info.targetId.
 */
using Qingame;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityReplaceShopSetItem : IGameHotFixItemInterface
    {
        private IconLoad _heroIcon;
        private UILabel _numLabel;
        private UISprite _camp;
        private UISprite _porSelector;
        private CommonIconHeroStar _star;
        private GameObject _satisfy;
        private GameObject _noSatisfy;
        private UISprite _bg;
        private GameObject _hero;
        private GameObject _item;
        private CommonIcon _itemIcon;
        /// <summary>
        /// Number of heroes the displayed requirement asks for; set by RefreshUI and used as the
        /// counter's denominator and as the pick count when the panel opens in its wide mode.
        /// </summary>
        private uint costHeroNum;
        /// <summary>
        /// Position of this slot in heroCost.list; it must be set before Init, and every definition
        /// in defList is indexed at this same position by GetHeroIds, IsIdInList and OnHeroSelect.
        /// </summary>
        public int index;

        private ActivityReplaceShopInfo _info;
        private AwardInfoDefinition _costDef;

        public Action OnSchemeChanhe;

        public ActivityReplaceShopInfo info { get { return _info; } }

        /// <summary>
        /// Caches child widgets; Star and Icon get CommonIconHeroStar and IconLoad added here, the
        /// rest are expected on the prefab. RefreshUI relies on these fields, so this runs before
        /// any Init.
        /// </summary>
        public override void Awake()
        {
            _hero = transform.Find("Hero").gameObject;
            _numLabel = _hero.transform.Find("NumLabel").GetComponent<UILabel>();
            _camp = _hero.transform.Find("CampSelector").GetComponent<UISprite>();
            _star = _hero.transform.Find("Star").AddComponent<CommonIconHeroStar>();
            _heroIcon = _hero.transform.Find("Icon").AddComponent<IconLoad>();
            _bg = _hero.transform.Find("Bg").GetComponent<UISprite>();
            _porSelector = _hero.transform.Find("PorSelector").GetComponent<UISprite>();
            _satisfy = _hero.transform.Find("Satisfy").gameObject;
            _noSatisfy = _hero.transform.Find("NoSatisfy").gameObject;
            _item = transform.Find("Item").gameObject;
        }

        /// <summary>
        /// Binds the slot to shop info and drops any item cost set earlier, so only the hero branch
        /// of RefreshUI is used.
        /// </summary>
        public void Init(ActivityReplaceShopInfo info)
        {
            this._costDef = null;
            this._info = info;
            RefreshUI();
        }

        /// <summary>
        /// Shows an item cost; _info is left untouched, so the item icon only appears when no shop
        /// info is bound, for example after OnDisable cleared it.
        /// </summary>
        public void Init(AwardInfoDefinition costDef)
        {
            this._costDef = costDef;
            RefreshUI();
        }

        public void RefreshUI()
        {
            // Hero branch: the info re-evaluates its exclusion state first, then the item view is
            // hidden and any tip registered on this object is removed.
            if (this._info != null)
            {
                this._info.CheckExclusion();

                this._hero.SetActive(true);
                this._item.SetActive(false);

                TipsManager.UnRegister(this.gameObject);

                ActivityReplaceHeroDefinition info;
                // With a chosen definition the requirement comes from it; each camp, star and
                // profession badge is shown only when that field is nonzero, since 0 means no
                // constraint.
                if (this._info.def != null)
                {
                    info = this._info.def.heroCost.list[index];
                    this.costHeroNum = info.num;

                    if (info.camp == 0)
                    {
                        _camp.gameObject.SetActive(false);
                    }
                    else
                    {
                        _camp.gameObject.SetActive(true);
                        _camp.spriteName = UIUtil.GetCommonIconCamp(info.camp);
                    }

                    if (info.rank == 0)
                    {
                        _star.gameObject.SetActive(false);
                    }
                    else
                    {
                        _star.gameObject.SetActive(true);
                        _star.Init(info.rank);
                    }
                    if (info.pro == 0)
                    {
                        _porSelector.gameObject.SetActive(false);
                    }
                    else
                    {
                        _porSelector.gameObject.SetActive(true);
                        _porSelector.spriteName = UIUtil.GetCommonIconProfession(info.pro);
                    }

                    // The icon appears only for a requirement naming a specific hero with a
                    // rank-up entry. Without a required rank the unit's base rank is used, e.g.
                    // rank 0 and unitDef.rank 4 loads the rank-4 icon.
                    _heroIcon.gameObject.SetActive(false);
                    if (info.heroId != 0)
                    {
                        UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(info.heroId);
                        HeroRankUpDefinition defini = null;
                        if (info.rank == 0)
                        {
                            defini = HeroUpgradeDefined.GetInstance().GetRankUpDef(info.heroId, unitDef.rank);
                        }
                        else
                        {
                            defini = HeroUpgradeDefined.GetInstance().GetRankUpDef(info.heroId, info.rank);
                        }

                        if (defini != null)
                        {
                            _heroIcon.gameObject.SetActive(true);
                            _heroIcon.Init("Icon/Unit", defini.iconId);
                        }
                    }

                    // The shared handler tracks selections for one definition at a time; this slot
                    // shows its stored selection only when that definition is this info's,
                    // otherwise the counter reads zero.
                    if (HotfixActivityManager.activityReplaceHandler.selectDef == this._info.def)
                    {
                        RefreshProgress(HotfixActivityManager.activityReplaceHandler.SelectListByIndex(this.index));
                    }
                    else
                    {
                        RefreshProgress(null);
                    }
                }
                else
                {
                    // No definition chosen yet: the first definition is used for display. Camp and
                    // star come from the unit's own data, and profession and icon are hidden
                    // because the final hero is still open.
                    info = this._info.defList[0].heroCost.list[index];
                    this.costHeroNum = info.num;

                    UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(info.heroId);
                    if (unitDef != null)
                    {
                        _camp.gameObject.SetActive(true);
                        _star.gameObject.SetActive(true);

                        _camp.spriteName = UIUtil.GetCommonIconCamp(unitDef.camp);
                        if (info.rank == 0)
                        {
                            _star.Init(unitDef.rank);
                        }
                        else
                        {
                            _star.Init(info.rank);
                        }
                    }

                    _porSelector.gameObject.SetActive(false);
                    _heroIcon.gameObject.SetActive(false);

                    RefreshProgress(null);
                }
            }
            else
            {
                // Item branch, reached only when no shop info is bound.
                if (this._costDef != null)
                {
                    this._hero.SetActive(false);
                    this._item.SetActive(true);

                    // The CommonIcon is taken from the shared icon pool on first use and returned
                    // to it in OnDisable.
                    if (_itemIcon == null)
                    {
                        _itemIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(_item, _itemIcon);
                    }
                    UIUtil.UpdateIcon(_itemIcon, this._costDef.id, this._costDef.type, this._costDef.count, true, true, 0);
                }
            }
        }

        /// <summary>
        /// Updates the counter and satisfied state. Fewer heroes than costHeroNum turns the text
        /// red, shows NoSatisfy and greys background and icon; e.g. 2 of 3 gives a red "2/3", while
        /// 3 of 3 gives "3/3" with Satisfy shown. Does nothing without bound info.
        /// </summary>
        public void RefreshProgress(List<HeroInfo> heroList)
        {
            if (this._info != null)
            {
                if (heroList != null)
                {
                    this._numLabel.text = heroList.Count.ToString() + "/" + this.costHeroNum.ToString();

                    if (heroList.Count < this.costHeroNum)
                    {
                        this._numLabel.text = TextColorUtil.GetRed(heroList.Count.ToString() + "/" + this.costHeroNum.ToString());
                        _satisfy.SetActive(false);
                        _noSatisfy.SetActive(true);
                        _bg.SetGray(true);
                        _heroIcon.SetGray(true);
                    }
                    else
                    {
                        this._numLabel.text = heroList.Count.ToString() + "/" + this.costHeroNum.ToString();
                        _satisfy.SetActive(true);
                        _noSatisfy.SetActive(false);
                        _bg.SetGray(false);
                        _heroIcon.SetGray(false);
                    }
                }
                else
                {
                    // A null list means nothing counts for this slot, so it reads zero of
                    // costHeroNum in red.
                    this._numLabel.text = TextColorUtil.GetRed("0/" + this.costHeroNum.ToString());
                    _satisfy.SetActive(false);
                    _noSatisfy.SetActive(true);
                    _bg.SetGray(true);
                    _heroIcon.SetGray(true);
                }
            }
        }

        /// <summary>
        /// Tap handler, registered in OnEnable. It refuses with a float tip when the activity is no
        /// longer running, the exchange is locked or no exchanges remain; the exclusion check
        /// between these refreshes the slot when it reports a change, before the lock is read.
        /// </summary>
        void OnItemClick(GameObject go)
        {
            if (this._info != null)
            {
                if (ActivityManager.GetActivityOpenState(this._info.activityInfo) != ActivityOpenState.Activity)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                    return;
                }

                if(this._info.CheckExclusion())
                {
                    RefreshUI();
                }

                if (this._info.isLock == true)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("兑换后不可更换消耗"));
                    return;
                }

                if (this._info.leftTimes <= 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已达上限"));
                    return;
                }

                // Tells the shared handler which definition is being edited; this may be null when
                // none is chosen yet.
                HotfixActivityManager.activityReplaceHandler.HeroSelect(this._info.def);

                // True opens the panel in wide mode, offering heroes named by any definition for
                // this slot; false filters by the current definition. It is true with no
                // definition, or with several mutual definitions (or no exclusion definition) when
                // this is the only slot or no other slot has a selection.
                bool isShowExclusionDes = false;

                if(this._info.def == null)
                {
                    isShowExclusionDes = true;
                }
                else if(this._info.defList.Count > 1 && (this._info.type == ActivityReplaceDefinition.Mutual || this._info.exclusionDef == null))
                {
                    ActivityReplaceDefinition def = this._info.defList[0];
                    if(def.heroCost.list.Count == 1)
                    {
                        isShowExclusionDes = true;
                    }
                    else
                    {
                        isShowExclusionDes = true;
                        // With several slots, a selection in any other slot ties the exchange to
                        // the current definition, so the panel uses the filtered mode.
                        for (int i = 0; i < def.heroCost.list.Count; i++)
                        {
                            if(i != index)
                            {
                                List<HeroInfo> temp = HotfixActivityManager.activityReplaceHandler.SelectListByIndex(i);
                                if (temp != null && temp.Count > 0)
                                {
                                    isShowExclusionDes = false;
                                    break;
                                }
                            }
                        }
                    }
                    
                }

                HeroSelectPassData pass = this.CreateHeroSelectPassData(isShowExclusionDes);
                pass.needDes = this.GetDes();
                pass.list = this.GetHeroList(isShowExclusionDes);
                // Wide mode also passes every definition's requirement for this slot and, for
                // exclusion type, the localized note shown on lock.
                if(isShowExclusionDes)
                {
                    UIManager.ShowModule("HeroSelectPanel", new object[] { pass, this.GetHeroIds(), this._info.type == ActivityReplaceDefinition.Exclusion ? LangDefined.GetText("兑换后不可更换消耗") : string.Empty });
                }
                else
                {
                    UIManager.ShowModule("HeroSelectPanel", pass);
                }
            }
        }

        /// <summary>
        /// Callback from HeroSelectPanel; it acts only while the shared handler edits this info's
        /// definition or none is chosen. With several mutual definitions (or no exclusion
        /// definition), the first picked hero selects the definition whose slot names that hero; an
        /// empty pick with no other slot in use clears the handler, unsets the definition and
        /// returns before any progress update.
        /// </summary>
        void OnHeroSelect(object obj, List<HeroSelectItemData> dataList)
        {
            if (HotfixActivityManager.activityReplaceHandler.selectDef == this._info.def || this._info.def == null)
            {
                if (this._info.defList.Count > 1)
                {
                    if (this._info.type == ActivityReplaceDefinition.Mutual || this._info.exclusionDef == null)
                    {
                        if(dataList.Count > 0 && dataList[0].heroInfo != null)
                        {
                            for (int i = 0; i < this._info.defList.Count; i++)
                            {
                                // Match is by unitId against this slot's heroId; if no definition
                                // matches, the current definition stays.
                                if(this._info.defList[i].heroCost.list[this.index].heroId == dataList[0].heroInfo.unitId)
                                {
                                    if (this._info.def == this._info.defList[i])
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        this._info.def = this._info.defList[i];
                                        HotfixActivityManager.activityReplaceHandler.HeroSelect(this._info.def);
                                        break;
                                    }
                                }
                            }
                        }
                        else if (this._info.def != null)
                        {
                            bool isClear = true;
                            for (int i = 0; i < this._info.def.heroCost.list.Count; i++)
                            {
                                if (i != index)
                                {
                                    List<HeroInfo> temp = HotfixActivityManager.activityReplaceHandler.SelectListByIndex(i);
                                    if (temp != null && temp.Count > 0)
                                    {
                                        isClear = false;
                                        break;
                                    }
                                }
                            }

                            // No slot holds a selection, so the exchange returns to having no
                            // chosen definition.
                            if(isClear)
                            {
                                HotfixActivityManager.activityReplaceHandler.ClearHeroSelect();
                                this._info.def = null;
                                return;
                            }
                        }
                    }
                    // The icon is swapped only when visible, that is when RefreshUI found a
                    // rank-up entry for the requirement.
                    if (dataList.Count > 0 && dataList[0].heroInfo != null && this._heroIcon.gameObject.activeSelf)
                    {
                        this._heroIcon.Init("Icon/Unit", dataList[0].heroInfo.iconId);
                    }
                }

                // Null entries are dropped; the rest drives the counter and is stored as this
                // slot's selection, which RefreshUI, OnItemClick and GetHeroList read back through
                // SelectListByIndex.
                List<HeroInfo> list = new List<HeroInfo>();
                for(int i=0;i<dataList.Count;i++)
                {
                    if(dataList[i].heroInfo != null)
                    {
                        list.Add(dataList[i].heroInfo);
                    }
                }
                this.RefreshProgress(list);
                HotfixActivityManager.activityReplaceHandler.SetHeroBack(this.index, list);
            }
        }

        /// <summary>
        /// Filtered mode takes pick count and camp from the current definition, which is non-null
        /// whenever OnItemClick chooses that mode; wide mode uses costHeroNum from the last
        /// RefreshUI and camp 0, meaning no camp restriction.
        /// </summary>
        private HeroSelectPassData CreateHeroSelectPassData(bool flag)
        {
            if (flag == false)
            {
                ActivityReplaceHeroDefinition info = this._info.def.heroCost.list[index];

                return new HeroSelectPassData(this.OnHeroSelect, info.num, null, info.camp, this.IsCanSelect);
            }
            else
            {
                return new HeroSelectPassData(this.OnHeroSelect, this.costHeroNum, null, 0, this.IsCanSelect);
            }
        }

        /// <summary>
        /// Collects this slot's requirement from every definition, in defList order, for the wide
        /// mode of the panel.
        /// </summary>
        private List<ActivityReplaceHeroDefinition> GetHeroIds()
        {
            List<ActivityReplaceHeroDefinition> list = new List<ActivityReplaceHeroDefinition>();
            for(int i=0;i<this._info.defList.Count;i++)
            {
                list.Add(this._info.defList[i].heroCost.list[this.index]);
            }
            return list;
        }

        /// <summary>
        /// A hero qualifies only if HeroManager.IsHeroCanDelete accepts it; isTips is passed
        /// through unchanged.
        /// </summary>
        private bool IsCanSelect(HeroInfo info, bool isTips)
        {
            return HeroManager.IsHeroCanDelete(info, isTips);
        }

        /// <summary>
        /// Appends camp, profession and rank text in that order, skipping zero fields, then wraps
        /// the result in a further localized pattern. Empty when no definition is chosen or the
        /// requirement has no constraints.
        /// </summary>
        string GetDes()
        {
            string des = string.Empty;
            if(this._info.def != null)
            {
                ActivityReplaceHeroDefinition info = this._info.def.heroCost.list[index];

                if (info.camp != 0)
                {
                    des += string.Format(LangDefined.GetText("{0}阵营"), UnitCamp.GetName(info.camp));
                }
                if (info.pro != 0)
                {
                    des += string.Format(LangDefined.GetText("{0}职业"), UnitProfession.GetName(info.pro));
                }
                if (info.rank != 0)
                {
                    des += string.Format(LangDefined.GetText("{0}星"), info.rank);
                }
                if (string.IsNullOrEmpty(des) == false)
                {
                    des = string.Format(LangDefined.GetText("需{0}英雄"), des);
                }
            }
            return des;
        }

        /// <summary>
        /// Filtered mode keeps option heroes matching every nonzero requirement field (hero, rank,
        /// camp, profession); wide mode applies the first definition's rank, then keeps heroes
        /// named by any definition. After sorting with HeroActiveSort the slot's current selection
        /// is put in front and flagged, e.g. 2 selected and 5 candidates give 7 entries with the
        /// first 2 marked selected.
        /// </summary>
        List<HeroSelectItemInfo> GetHeroList(bool flag)
        {
            List<HeroInfo> infolist = HotfixActivityManager.activityReplaceHandler.optionList;
            if (flag == false)
            {
                ActivityReplaceHeroDefinition info = this._info.def.heroCost.list[index];
                if (info.heroId != 0)
                {
                    infolist = infolist.FindAll(p => { return p.unitId == info.heroId; });
                }
                if (info.rank != 0)
                {
                    infolist = infolist.FindAll(p => { return p.rank == info.rank; });
                }
                if (info.camp != 0)
                {
                    infolist = infolist.FindAll(p => { return p.definition.camp == info.camp; });
                }
                if (info.pro != 0)
                {
                    infolist = infolist.FindAll(p => { return p.definition.profession == info.pro; });
                }
            }
            else
            {
                ActivityReplaceHeroDefinition info = this._info.defList[0].heroCost.list[this.index];
                if (info.rank != 0)
                {
                    infolist = infolist.FindAll(p => { return p.rank == info.rank; });
                }
                infolist = infolist.FindAll(this.IsIdInList);
            }
            
            infolist.Sort(UnitSortUtil.HeroActiveSort);

            List<HeroInfo> selectlist = HotfixActivityManager.activityReplaceHandler.SelectListByIndex(this.index);
            List<HeroInfo> sortedlist = new List<HeroInfo>();
            int hasSelectNum = 0;
            if (selectlist != null)
            {
                sortedlist.AddRange(selectlist);
                hasSelectNum = selectlist.Count;
            }
            sortedlist.AddRange(infolist);

            List<HeroSelectItemInfo> passlist = new List<HeroSelectItemInfo>();
            for (int i = 0; i < sortedlist.Count; i++)
            {
                HeroSelectItemInfo heroSelectItemInfo = new HeroSelectItemInfo(sortedlist[i], i < hasSelectNum);
                passlist.Add(heroSelectItemInfo);
            }
            return passlist;
        }

        /// <summary>
        /// True when the hero's unitId equals this slot's heroId in any definition.
        /// </summary>
        private bool IsIdInList(HeroInfo p)
        {
            for (int i = 0; i < this._info.defList.Count; i++)
            {
                if (this._info.defList[i].heroCost.list[this.index].heroId == p.unitId)
                {
                    return true;
                }
            }
            return false;
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Removes the tap handler, returns the pooled icon and clears both bindings, so a reused
        /// item must be bound with Init again.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnItemClick;

            if (_itemIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_itemIcon);
                _itemIcon = null;
            }
            this._costDef = null;
            this._info = null;
        }

        /// <summary>
        /// Taps are handled only while enabled; OnDisable removes this same subscription.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        public override void Start()
        {

        }
    }

    /// <summary>
    /// Shows the exchange target hero. targetId lives on the bound ActivityReplaceShopInfo, so a
    /// pick here changes that shared info.
    /// </summary>
    public class ActivityReplaceShopTargetItem : IGameHotFixItemInterface
    {
        private GameObject _hero;
        private CommonIcon _heroIcon;
        private GameObject _addBg;
        private ActivityReplaceShopInfo _info;

        public override void Awake()
        {
            _hero = transform.Find("Hero").gameObject;
            _addBg = _hero.transform.Find("AddBg").gameObject;
        }

        /// <summary>
        /// The add background marks a choosable target; it is hidden only when exactly one target
        /// id exists.
        /// </summary>
        public void Init(ActivityReplaceShopInfo info)
        {
            this._info = info;

            if (this._info.targetIdList.Count == 1)
            {
                this._addBg.SetActive(false);
            }
            else
            {
                this._addBg.SetActive(true);
            }

            RefreshUI();
        }

        /// <summary>
        /// targetId 0 means no target and clears the icon. Otherwise a pooled CommonIcon is
        /// obtained on first use and filled at 85x85 from the activation definition with a
        /// long-press tip; an id without a definition leaves the icon as it was.
        /// </summary>
        void RefreshUI()
        {
            if (_info.targetId == 0)
            {
                if (_heroIcon != null)
                {
                    _heroIcon.Clear();
                }
            }
            else
            {
                if (_heroIcon == null)
                {
                    _heroIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(_hero.transform.Find("Icon").gameObject, _heroIcon);
                }

                UnitActivationDefinition def = UnitDefined.GetInstance().GetActivationDefinition(this._info.targetId);
                if (def != null)
                {
                    _heroIcon.SetSize(85, 85, false);
                    _heroIcon.Init(UnitType.Hero, def.unitId, def.rank, 0, true);
                    TipsManager.RegisterLongPress("HeroMainPanelTipsSkin", this.gameObject, TriggerType.PRESS_SHOW_MIDDLE, def);
                }
            }
        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Returns the pooled icon and removes the long-press tip; the info stays bound.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnItemClick;

            if (_heroIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_heroIcon);
                _heroIcon = null;
            }
            TipsManager.UnRegister(this.gameObject);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        /// <summary>
        /// Taps are ignored without info or with at most one target; the same end, lock and
        /// remaining-count checks as the cost slot then apply before the panel opens.
        /// </summary>
        private void OnItemClick(GameObject go)
        {
            if (this._info == null || this._info.targetIdList.Count <= 1)
            {
                return;
            }

            if (ActivityManager.GetActivityOpenState(this._info.activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }

            if (this._info.isLock == true)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换后不可更换消耗"));
                return;
            }

            if (this._info.leftTimes <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已达上限"));
                return;
            }

            HeroSelectPassData pass = this.CreateHeroSelectPassData();
            pass.list = this.GetHeroList();
            UIManager.ShowModule("HeroSelectPanel", pass);
        }

        /// <summary>
        /// Exactly one hero may be picked and no camp is imposed.
        /// </summary>
        private HeroSelectPassData CreateHeroSelectPassData()
        {
            return new HeroSelectPassData(this.OnHeroSelect, 1, null, 0, this.IsCanSelect);
        }

        /// <summary>
        /// The picked entry carries the activation id written by GetHeroList; an empty or multiple
        /// pick, or an entry without that key, resets targetId to 0.
        /// </summary>
        void OnHeroSelect(object arg1, List<HeroSelectItemData> select)
        {
            if (select != null && select.Count == 1 && select[0].heroInfo.passHotData.TryGetValue("UnitActivation", out var temp))
            {
                uint id = temp.ToUInt32();
                this._info.targetId = id;
            }
            else
            {
                this._info.targetId = 0;
            }

            RefreshUI();
        }

        /// <summary>
        /// Every listed target can be picked, since the entries are built from definitions rather
        /// than owned heroes.
        /// </summary>
        private bool IsCanSelect(HeroInfo arg1, bool arg2)
        {
            return true;
        }

        /// <summary>
        /// Creates a level 1 HeroInfo per activation definition found, storing its id as text under
        /// "UnitActivation" so OnHeroSelect can map the pick back; the current target is marked
        /// selected and ids without a definition are skipped.
        /// </summary>
        List<HeroSelectItemInfo> GetHeroList()
        {
            List<HeroSelectItemInfo> plist = new List<HeroSelectItemInfo>();
            for (int i = 0; i < _info.targetIdList.Count; i++)
            {
                UnitActivationDefinition def = UnitDefined.GetInstance().GetActivationDefinition(this._info.targetIdList[i]);
                if (def != null)
                {
                    HeroInfo hl = new HeroInfo() { unitId = def.unitId, rank = def.rank, level = 1 };
                    hl.passHotData["UnitActivation"] = def.id.ToString();
                    bool isSelect = _info.targetIdList[i] == _info.targetId;
                    HeroSelectItemInfo heroSelectItemInfo = new HeroSelectItemInfo(hl, isSelect);
                    plist.Add(heroSelectItemInfo);
                }
            }
            return plist;
        }

        public override void Start()
        {

        }
    }
}
