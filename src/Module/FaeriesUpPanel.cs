/*
 * Drives the faerie level-up screen: the player picks feed materials (exp items and spare
 * faeries), and the panel previews the level, exp bar, attribute gains and extra item costs those
 * picks would reach, then sends the level-up request. Awake caches widget references once. Init
 * takes a FaeriesInfo, fixes the level cap of the current phase and calls RefreshSkill and
 * RefreshUI, which rebuilds the material list and then runs RefreshExp. RefreshExp turns the
 * selection into a preview level that feeds RefreshAttr, RefresCost, IsMax and _nextOneDef, while
 * the click handlers read and write the selections kept as useCount in _infoList.
 */
using System;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.App.Util;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using System.Collections.Generic;
//数据模块_仙灵升级专用界面
namespace Dalnoro.Module
{
    /// <summary>
    /// All view state lives in the fields below and is rebuilt by Init; OnEnable and OnDisable pair
    /// the event subscriptions.
    /// </summary>
    public class FaeriesUpPanel : IGameHotFixPanelInterface
    {
        private CommonIcon _icon;
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private UILabel _nextLevelLabel;
        private UISlider _expBar;
        private UILabel _expLabel;
        private UILabel _expNextLabel;
        private UIGrid _attr;
        private GameObject _skill;
        private IconLoad _skillIcon;
        private UILabel _skillNameLabel;
        private UILabel _skillDesLabel;

        private GameObject _moreButton;
        private GameObject _upButton;
        private UILabel _needLabel;
        private HotfixCurrencyLoopScrollView _svList;
        private GameObject _resetButton;
        private UIGrid _grid;

        private GameObject _effect;

        /// <summary>
        /// _attrList, _valueList and _nextList are parallel: entry i of each belongs to the i-th
        /// child of Attr, so the number of attribute rows that can be shown is fixed by that child
        /// count.
        /// </summary>
        private List<UILabel> _attrList = new List<UILabel>();
        private List<NumberAddLabel> _valueList = new List<NumberAddLabel>();
        private List<UILabel> _nextList = new List<UILabel>();
        /// <summary>
        /// Pool of cost widgets under _grid; GetCostItem reuses entries by index and only ever
        /// grows the list, so surplus entries are hidden rather than removed.
        /// </summary>
        private List<FaeriesUpCost> _costList = new List<FaeriesUpCost>();

        /// <summary>
        /// Feed candidates in display order, exp items first and then spare faeries; their useCount
        /// fields hold the current selection and are read by RefreshExp, OnUpClick and OnMoreClick.
        /// </summary>
        private List<FaeriesUpItemInfo> _infoList = new List<FaeriesUpItemInfo>();

        private FaeriesInfo _faeriesInfo;

        private PrefabMount _mount;

        /// <summary>
        /// Definition of the next phase, or null when the faerie has no further phase.
        /// </summary>
        private FaeriesAdvancedDefinition _nextAdDef;
        /// <summary>
        /// Exp definition of the level previewed by RefreshExp or targeted by OnMoreClick; null
        /// when the selection reaches no new level.
        /// </summary>
        private FaeriesExpDefinition _nextOneDef;
        /// <summary>
        /// Set by Init from the next phase's advanceLevel, or from the last exp entry for the
        /// quality when there is no next phase.
        /// </summary>
        private uint _maxLevel = 0;//仙灵等级上限

        /// <summary>
        /// Static, so one value is shared across instances; Init and RefreshExp set it from the
        /// current or previewed level against _maxLevel.
        /// </summary>
        public static bool IsMax = false;
        /// <summary>
        /// Cost widget prefab taken from the PrefabMount in Awake and cloned by GetCostItem.
        /// </summary>
        public GameObject FaeriesUpCost;
        public override void Awake()
        {
            _mount = transform.GetComponent<PrefabMount>();
            FaeriesUpCost = _mount.GetGameObject("FaeriesUpCost");
            //上面的信息
            var up = transform.Find("Up");
            _levelLabel = up.Find("LevelLabel").GetComponent<UILabel>();
            _nextLevelLabel = _levelLabel.transform.Find("Label").GetComponent<UILabel>();
            _nameLabel = up.Find("NameLabel").GetComponent<UILabel>();
            _expBar = up.Find("ExpBar").GetComponent<UISlider>();
            _expLabel = _expBar.transform.Find("ExpLabel").GetComponent<UILabel>();
            _expNextLabel = _expBar.transform.Find("ExpNextLabel").GetComponent<UILabel>();
            _moreButton = up.Find("MoreButton").gameObject;
            _upButton = up.Find("UpButton").gameObject;
            _attr = up.Find("Attr").GetComponent<UIGrid>();
            // Each child of Attr becomes one row, and the three lists are filled together so they
            // always have the same length.
            for (int i = 0; i < _attr.transform.childCount; i++)
            {
                UILabel label = _attr.transform.GetChild(i).GetComponent<UILabel>();
                _attrList.Add(label);
                _valueList.Add(label.transform.Find("ValueLabel").AddComponent<NumberAddLabel>());
                _nextList.Add(label.transform.Find("NextLabel").GetComponent<UILabel>());
            }
            _grid = up.Find("Grid").GetComponent<UIGrid>();
            _needLabel = up.Find("NeedLabel").GetComponent<UILabel>();

            _skill = up.Find("Skill").gameObject;
            _skillIcon = _skill.transform.Find("Icon").AddComponent<IconLoad>();
            _skillNameLabel = _skill.transform.Find("NameLabel").GetComponent<UILabel>();
            _skillDesLabel = _skill.transform.Find("DesLabel").GetComponent<UILabel>();
            //下面的信息
            Transform bag = transform.Find("Bag");
            _resetButton = bag.Find("ResetButton").gameObject;
            // The scroll view component is added at runtime and configured with the FaeriesUpItem
            // prefab as its cell template.
            _svList = bag.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            GameObject itemObj = _mount.GetGameObject("FaeriesUpItem");
            _svList.ConfigScrollView(itemObj, ArrangeDirection.VERTICAL, 115, 115, 0, 3);

            _effect = transform.Find("Effect").gameObject;
            // The level-up effect starts hidden; OnLevelUp toggles it to play it.
            _effect.gameObject.SetActive(false);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _nextOneDef = null;
            // obj must be a FaeriesInfo: the cast gives null otherwise, and every refresh below
            // reads its fields.
            _faeriesInfo = obj as FaeriesInfo;
            // OnDisable returns _icon to the pool and nulls it, so it is fetched again from the
            // icon cache on the next Init.
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Up/Icon").gameObject);
            }
            // The cap is the entry level of the next phase: for a faerie in phase 2 whose phase-3
            // definition has advanceLevel 40, _maxLevel becomes 40.
            _nextAdDef = FaeriesDefined.GetInstance().GetAdvancedDef(_faeriesInfo.faeriesId, (byte)(_faeriesInfo.phase + 1));
            if (_nextAdDef != null)
            {//存在下阶时,当前阶段的上限等级
                _maxLevel = _nextAdDef.advanceLevel;
            }
            else
            {
                // At the last phase the cap is the level of the final entry in the quality's exp
                // table, so that table must not be empty.
                List<FaeriesExpDefinition> expList = FaeriesDefined.GetInstance().GetExpDefList(_faeriesInfo.def.quality);
                _maxLevel = expList[expList.Count - 1].level;//最后一条是上限
            }
            // Provisional value; RefreshExp, reached through RefreshUI, overwrites it with the
            // value for the previewed level.
            IsMax = _faeriesInfo.level >= _maxLevel;

            FaeriesDefinition fd = _faeriesInfo.def;
            _nameLabel.text = fd.name;
            // The skill depends only on the current phase, not on selections, so it is refreshed
            // here and not on every selection change.
            RefreshSkill();
            RefreshUI();
        }

        private void RefreshUI(bool isUp = false)
        {
            HotCommonIcon.Init(_icon, _faeriesInfo);
            _levelLabel.text = "Lv." + _faeriesInfo.level;
            // RefreshList must run before RefreshExp, because RefreshExp sums useCount over the
            // rebuilt _infoList.
            RefreshList();
            RefreshExp(isUp);
        }
        /// <summary>
        /// 刷新消耗 lv当前等级 next满足经验后的预计等级
        /// </summary>
        /// <param name="lv"></param>
        /// <param name="next"></param>
        private void RefresCost(uint lv, uint next)
        {
            if (next > lv)
            {
                Dictionary<uint, long> costCountDict = new Dictionary<uint, long>();
                List<FaeriesExpDefinition> expList = FaeriesDefined.GetInstance().GetExpDefList(_faeriesInfo.def.quality);
                for (int i = 0; i < expList.Count; i++)
                {
                    FaeriesExpDefinition def = expList[i];
                    if (def.level > lv && def.level <= next)
                    {
                        int count = 0;
                        if (def.needItem != null && def.needNum != null)
                        {//按 array的短的取
                            count = Math.Min(def.needItem.Length, def.needNum.Length);
                        }
                        for (int j = 0; j < count; j++)
                        {
                            if (costCountDict.TryGetValue(def.needItem[j], out long value))
                            {
                                costCountDict[def.needItem[j]] = value + def.needNum[j];
                            }
                            else
                            {
                                costCountDict[def.needItem[j]] = def.needNum[j];
                            }
                        }
                    }
                }
                // Widgets are filled in dictionary enumeration order; pooled widgets past the last
                // cost are cleared and hidden.
                int index = 0;
                foreach (var pair in costCountDict)
                {
                    GetCostItem(index).Init(pair.Key, pair.Value);
                    index++;
                }
                for (int i = index; i < _costList.Count; i++)
                {
                    _costList[i].Clear();
                    _costList[i].gameObject.SetActive(false);
                }
                _grid.Reposition();
            }
            else
            {
                for (int i = 0; i < _costList.Count; i++)
                {
                    _costList[i].Clear();
                }
                // With no level gain, every cost widget is cleared and all children of the grid
                // are hidden.
                NGUITools.SetActiveChildren(_grid.gameObject, false);
            }
        }
        /// <summary>
        /// Returns the pooled widget at index and reactivates it, or clones FaeriesUpCost under
        /// _grid and appends it; the caller asks for indices in sequence, so index never skips past
        /// _costList.Count.
        /// </summary>
        private FaeriesUpCost GetCostItem(int index)
        {
            FaeriesUpCost ret = null;
            if (index < _costList.Count)
            {
                ret = _costList[index];
                ret.gameObject.SetActive(true);
            }
            else
            {
                HotfixItem item = NGUITools.AddChild(_grid.gameObject, FaeriesUpCost).GetComponent<HotfixItem>();
                // The hotfix panel is bound by type name only when the clone does not already
                // carry one.
                if (item.panel == null)
                {
                    item.InitWithHotfixName(typeof(FaeriesUpCost).Name);
                }
                ret = item.panel as FaeriesUpCost;
                _costList.Add(ret);
            }
            return ret;
        }
        /// <summary>
        /// 刷新经验
        /// </summary>
        /// <param name="isUp">是否有提升效果</param>
        private void RefreshExp(bool isUp = false)
        {
            long addCount = 0;
            //按选中获取经验
            for (int i = 0; i < _infoList.Count; i++)
            {
                FaeriesUpItemInfo info = _infoList[i];
                if (info.useCount > 0)
                {
                    addCount += info.exp * info.useCount;
                }
            }
            // The label shows only the exp coming from selections; the faerie's own exp is added
            // afterwards for the threshold comparison.
            _needLabel.text = string.Format(LangDefined.GetText("已添加经验：{0}"), addCount);
            addCount += _faeriesInfo.exp;
            List<FaeriesExpDefinition> expList = FaeriesDefined.GetInstance().GetExpDefList(_faeriesInfo.def.quality);
            FaeriesExpDefinition nextDef = null;//下级
            FaeriesExpDefinition curDef = null;//当前等级
            // Scans levels above the current one; the first whose threshold is not reached becomes
            // nextDef, with the entry before it as curDef. For example, at level 5 with thresholds
            // 100, 250 and 500 for levels 6, 7 and 8 and a total of 300, curDef is level 7 and
            // nextDef is level 8.
            for (int i = 0; i < expList.Count; i++)
            {
                FaeriesExpDefinition def = expList[i];
                if (def.level > _faeriesInfo.level)
                {//大于当前等级(不等于当前等级)
                    if (addCount < def.exp)
                    {//仅显示下级
                        nextDef = def;
                        if (i > 0)
                        {
                            curDef = expList[i - 1];
                        }
                        break;
                    }
                    else
                    {
                        // When a reached level lies past the phase cap, the preview stops one
                        // entry earlier, so nextDef is the last reachable level and the total is
                        // at or above its threshold.
                        if (def.level > _maxLevel)
                        {
                            if (i > 0)
                            {
                                nextDef = expList[i - 1];
                                if (i > 1)
                                {
                                    curDef = expList[i - 2];
                                }
                            }
                            break;
                        }
                    }
                }
            }
            // Reached when every remaining threshold is met without passing the cap; the preview
            // is pinned to the final entry.
            if (nextDef == null)
            {
                nextDef = expList[expList.Count - 1];
                curDef = expList[expList.Count - 2];//上个节点一定会存在
            }
            // curDef is still null when the very first entry of the table is the band, so the
            // current level's own definition serves as the lower bound.
            if (curDef == null)
            {
                curDef = FaeriesDefined.GetInstance().GetExpDef(_faeriesInfo.def.quality, _faeriesInfo.level);
            }
            _expLabel.text = curDef.exp.ToString();
            _expNextLabel.text = nextDef.exp.ToString();
            // Fraction of the band that is filled: with curDef 250, nextDef 500 and a total of 300
            // the bar is (300 - 250) / 250 = 0.2. In the pinned cases the value can be 1 or more.
            _expBar.value = (addCount - curDef.exp) / (float)(nextDef.exp - curDef.exp);

            // Three outcomes: nextDef itself is reached (the pinned cases); at least one level is
            // gained below nextDef (+2 to level 7 in the example above); or there is no gain,
            // where 0 tells RefreshAttr and RefresCost to show no preview.
            if (addCount >= nextDef.exp)
            {//达成等级
                _nextLevelLabel.text = "+" + (nextDef.level - _faeriesInfo.level);
                RefreshAttr(nextDef.level, isUp);
                RefresCost(_faeriesInfo.level, nextDef.level);
                IsMax = nextDef.level >= _maxLevel;
                _nextOneDef = nextDef;
            }
            else if (curDef.level > _faeriesInfo.level)
            {//当前等级是大于配表等级 用于显示更多信息
                _nextLevelLabel.text = "+" + (curDef.level - _faeriesInfo.level);
                RefreshAttr(curDef.level, isUp);
                RefresCost(_faeriesInfo.level, curDef.level);
                IsMax = curDef.level >= _maxLevel;
                _nextOneDef = curDef;
            }
            else
            {
                _nextLevelLabel.text = string.Empty;
                RefreshAttr(0, isUp);//0不存在的等级，作为不显示使用
                RefresCost(_faeriesInfo.level, 0);
                IsMax = false;
                _nextOneDef = null;
            }
        }
        /// <summary>
        /// 刷新属性 和下个等级的属性 0为直接获取属性 大于0的等级有对比属性数值
        /// </summary>
        /// <param name="nextLv"></param>
        private void RefreshAttr(uint nextLv, bool isUp = false)
        {
            uint lv = _faeriesInfo.level;
            uint next = nextLv;
            // The guard keeps level 0 from wrapping the unsigned value.
            if (lv > 0)
            {
                lv -= 1;
            }
            bool canNext = false;
            // A nextLv of 0, or one not above the current level, leaves canNext false, so the next
            // labels are hidden.
            if (nextLv > _faeriesInfo.level)
            {
                canNext = true;
                if (next > 0)
                {
                    next -= 1;
                }
            }
            //属性累加
            FaeriesDefinition def = _faeriesInfo.def;
            FaeriesAdvancedDefinition ad = _faeriesInfo.adDef;
            int count = 0;
            //当前等级属性，和下级属性
            Dictionary<AttributeDefinition, double> dict = new Dictionary<AttributeDefinition, double>();
            Dictionary<AttributeDefinition, double> dictNext = new Dictionary<AttributeDefinition, double>();
            if (def.baseAttr != null && def.baseAttrValue != null && def.baseAttrGrow != null)
            {//按长度最小去取
                count = Math.Min(def.baseAttr.Length, def.baseAttrValue.Length);
                count = Math.Min(count, def.baseAttrGrow.Length);
            }
            for (int i = 0; i < count; i++)
            {
                AttributeDefinition attDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.baseAttr[i]);
                if (attDef != null)
                {
                    double allValue = def.baseAttrValue[i] + lv * def.baseAttrGrow[i];
                    ParseAddAttributeValue(dict, attDef, allValue);
                    if (canNext)
                    {//计算
                        double nextValue = def.baseAttrValue[i] + next * def.baseAttrGrow[i];
                        ParseAddAttributeValue(dictNext, attDef, nextValue);
                    }
                }
            }
            // Phase bonuses do not depend on level, so the same value is added to both the current
            // and the preview totals.
            count = 0;
            if (ad.addAttr != null && ad.addAttrValue != null)
            {//按长度最小去取
                count = Math.Min(ad.addAttr.Length, ad.addAttrValue.Length);
            }
            for (int i = 0; i < count; i++)
            {
                AttributeDefinition attDef = AttributeDefined.GetInstance().GetAttributeDefinition(ad.addAttr[i]);
                if (attDef != null)
                {
                    double value = ad.addAttrValue[i];
                    ParseAddAttributeValue(dict, attDef, value);
                    if (canNext)
                    {
                        ParseAddAttributeValue(dictNext, attDef, value);
                    }
                }
            }
            int curIndex = 0;
            // Rows are filled in dictionary order; attributes beyond the available rows are not
            // shown.
            foreach (var pair in dict)
            {
                if (_attrList.Count > curIndex)
                {
                    _attrList[curIndex].gameObject.SetActive(true);
                    _attrList[curIndex].text = pair.Key.typeName;
                    // A typed stat is kept as the factor 1 + value; the value is shown.
                    double value = string.IsNullOrEmpty(pair.Key.baseType) ? pair.Value : pair.Value - 1;
                    string showStr = AttributeDefined.GetInstance().GetShowValue(pair.Key, value);
                    string valueTo = AttributeDefinedUtil.ValueTOString(pair.Key, value);
                    if (pair.Key.isPercentage)
                    {
                        _valueList[curIndex].SetLabel(showStr, value / 100, isUp, valueTo);
                    }
                    else
                    {
                        _valueList[curIndex].SetLabel(showStr, value, isUp, valueTo);
                    }
                    // When canNext is true, dictNext received the same keys as dict, so the lookup
                    // succeeds and the preview is shown.
                    if (canNext && dictNext.TryGetValue(pair.Key, out double nx))
                    {
                        _nextList[curIndex].gameObject.SetActive(true);
                        _nextList[curIndex].text = AttributeDefined.GetInstance().GetShowValue(pair.Key,
                            string.IsNullOrEmpty(pair.Key.baseType) ? nx : nx - 1);
                    }
                    else
                    {
                        _nextList[curIndex].gameObject.SetActive(false);
                    }
                    curIndex++;
                }
            }
            //额外属性
            string ex = HotfixHeroUtil.FaeriesExDes(ad);
            if (!string.IsNullOrEmpty(ex))
            {
                count = 0;
                if (ad.exAttr != null && ad.exAttrValue != null)
                {//按长度最小去取
                    count = Math.Min(ad.exAttr.Length, ad.exAttrValue.Length);
                }
                for (int i = 0; i < count; i++)
                {
                    AttributeDefinition attDef = AttributeDefined.GetInstance().GetAttributeDefinition(ad.exAttr[i]);
                    if (attDef != null && _attrList.Count > curIndex)
                    {
                        double value = ad.exAttrValue[i];
                        _attrList[curIndex].gameObject.SetActive(true);
                        _attrList[curIndex].text = string.Format("{0}({1})", attDef.typeName, ex);
                        string showStr = AttributeDefined.GetInstance().GetShowValue(attDef, value);
                        string valueTo = AttributeDefinedUtil.ValueTOString(attDef, value);
                        if (attDef.isPercentage)
                        {
                            _valueList[curIndex].SetLabel(showStr, value / 100, isUp, valueTo);
                        }
                        else
                        {
                            _valueList[curIndex].SetLabel(showStr, value, isUp, valueTo);
                        }
                        if (canNext)
                        {
                            _nextList[curIndex].gameObject.SetActive(true);
                            // Extra attributes do not change with level, so the preview repeats
                            // the current value string.
                            _nextList[curIndex].text = showStr;
                        }
                        else
                        {
                            _nextList[curIndex].gameObject.SetActive(false);
                        }
                        curIndex++;
                    }
                }
            }

            // Hides rows left over from an earlier refresh that showed more attributes.
            for (int i = curIndex; i < _attrList.Count; i++)
            {
                _attrList[i].gameObject.SetActive(false);
            }
            _attr.Reposition();
        }
        /// <summary>
        /// Accumulates value into dict for attrDef. Attributes with a baseType are multiplicative:
        /// the entry holds a product of (1 + value) factors, so 0.1 then 0.2 gives 1.1 * 1.2 =
        /// 1.32, which RefreshAttr shows as 0.32. All other attributes are summed, and a null
        /// attrDef is ignored.
        /// </summary>
        private void ParseAddAttributeValue(Dictionary<AttributeDefinition, double> dict, AttributeDefinition attrDef, double value)
        {
            if (attrDef != null)
            {
                if (!string.IsNullOrEmpty(attrDef.baseType))
                {//计算成乘的属性
                    if (dict.ContainsKey(attrDef))
                    {
                        dict[attrDef] = dict[attrDef] * (1 + value);
                    }
                    else
                    {
                        dict.Add(attrDef, value + 1);
                    }
                }
                else
                {
                    if (dict.ContainsKey(attrDef))
                    {
                        dict[attrDef] = dict[attrDef] + value;
                    }
                    else
                    {
                        dict.Add(attrDef, value);
                    }
                }
            }
        }
        /// <summary>
        /// Shows the skill granted by the current phase, where addSkill 0 means none. The skill is
        /// looked up with 0 as the second argument; when either the skill or its description is
        /// missing, the section is made visible and its texts stay as they were.
        /// </summary>
        private void RefreshSkill()
        {
            FaeriesAdvancedDefinition ad = _faeriesInfo.adDef;
            if (ad.addSkill != 0)
            {
                _skill.SetActive(true);
                SkillDefinition sd = SkillDefined.GetInstance().GetSkillDefinition(ad.addSkill, 0);
                SkillDesDefintion sdd = SkillDesDefined.GetInstance().GetSkillDesDefintion(ad.addSkill);
                if (sd != null && sdd != null)
                {
                    _skillIcon.Init("Icon/Skill", sd.iconId);
                    _skillNameLabel.text = sd.name + " Lv." + sd.level;
                    _skillDesLabel.text = sdd.des;
                }
            }
            else
            {
                _skill.SetActive(false);
            }
        }

        /// <summary>
        /// Rebuilds _infoList from scratch, so selections stored on the old entries are dropped,
        /// then hands it to the scroll view with each entry wrapped under the key "info".
        /// </summary>
        private void RefreshList()
        {
            _infoList.Clear();
            List<FaeriesInfo> faeriesList = FaeriesManager.list;
            for (int i = 0; i < faeriesList.Count; i++)
            {
                FaeriesInfo faeriesInfo = faeriesList[i];
                if (faeriesInfo.heroUid == 0 && !faeriesInfo.isLock && faeriesInfo.uid != _faeriesInfo.uid)
                {
                    //过滤掉上阵中的和加锁的和自己
                    FaeriesUpItemInfo info = new FaeriesUpItemInfo(faeriesInfo, faeriesInfo.provideExp, _faeriesInfo.def.type);
                    // index is quality minus 1 and drives ListSort, so lower-quality faeries come
                    // first.
                    info.index = faeriesInfo.def.quality - 1;
                    _infoList.Add(info);
                }
            }
            _infoList.Sort(ListSort);
            List<ItemInfo> itemList = ItemManager.GetItemListBySection(ItemSection.FaeriesExp);
            itemList.Sort(ItemSort);
            for (int i = 0; i < itemList.Count; i++)
            {
                FaeriesUpItemInfo info = new FaeriesUpItemInfo(itemList[i], _faeriesInfo.def.type);
                // Inserting each item at position 0 reverses the sorted order: items sorted as 30,
                // 20, 10 by effectNum1 end up as 10, 20, 30 at the head of the list, ahead of all
                // faeries.
                _infoList.Insert(0, info);
            }
            List<HotfixCurrencyLoopBaseInfo> logList = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < _infoList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo rowInfo = new HotfixCurrencyLoopBaseInfo();
                rowInfo.hotfixExtendedDict = new Dictionary<string, object>();
                rowInfo.hotfixExtendedDict["info"] = _infoList[i];
                logList.Add(rowInfo);
            }
            _svList.Init(logList);
        }
        /// <summary>
        /// Orders by effectNum1, highest first; ties return 0, and List.Sort is not stable, so
        /// equal items keep no defined order.
        /// </summary>
        private int ItemSort(ItemInfo x, ItemInfo y)
        {
            if (x.definition.effectNum1 > y.definition.effectNum1)
            {
                return -1;
            }
            else if (x.definition.effectNum1 < y.definition.effectNum1)
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Orders by index ascending, then by id ascending; only fully equal pairs return 0.
        /// </summary>
        private int ListSort(FaeriesUpItemInfo x, FaeriesUpItemInfo y)
        {
            if (x.index > y.index)
            {
                return 1;
            }
            else if (x.index < y.index)
            {
                return -1;
            }
            else
            {
                if (x.id > y.id)
                {
                    return 1;
                }
                else if (x.id < y.id)
                {
                    return -1;
                }
            }
            return 0;
        }
        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removes exactly the handlers OnEnable adds, so nothing fires while the panel is
            // hidden and re-enabling does not add handlers twice.
            UIEventListener.Get(_moreButton).onClick -= OnMoreClick;
            UIEventListener.Get(_upButton).onClick -= OnUpClick;
            UIEventListener.Get(_resetButton).onClick -= OnResetClick;
            FaeriesUpItem.OnChange -= OnChange;
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
            FaeriesManager.OnLevelUp -= OnLevelUp;
            FaeriesManager.OnBreach -= OnBreach;
            _effect.gameObject.SetActive(false);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_moreButton).onClick += OnMoreClick;
            UIEventListener.Get(_upButton).onClick += OnUpClick;
            UIEventListener.Get(_resetButton).onClick += OnResetClick;
            FaeriesManager.OnLevelUp += OnLevelUp;
            FaeriesManager.OnBreach += OnBreach;
            FaeriesUpItem.OnChange += OnChange;
        }

        /// <summary>
        /// Every breach event re-runs Init with the stored faerie, recomputing the phase cap, the
        /// skill and the whole view; the event argument is not checked.
        /// </summary>
        private void OnBreach(FaeriesInfo obj)
        {
            Init(_faeriesInfo);
        }

        /// <summary>
        /// Raised when a material's selection changes; only the exp preview is recomputed, reading
        /// useCount from _infoList.
        /// </summary>
        private void OnChange()
        {
            RefreshExp();
        }

        /// <summary>
        /// Closes the panel once the faerie reaches the phase cap; otherwise it replays the effect
        /// and rebuilds the view with isUp true, which is passed down to the value labels.
        /// </summary>
        private void OnLevelUp(FaeriesInfo obj)
        {
            if (_faeriesInfo.level >= _maxLevel)
            {//自动退出
                UIManager.HideModule(HotfixUIModuleName.FaeriesUpPanel);
            }
            else
            {
                // Turning the effect off before turning it on lets it play again even if it is
                // still active from an earlier level-up.
                _effect.gameObject.SetActive(false);
                _effect.gameObject.SetActive(true);
                RefreshUI(true);
            }
        }

        /// <summary>
        /// Clears every selection and resets _nextOneDef, so OnMoreClick starts again from the
        /// current level.
        /// </summary>
        private void OnResetClick(GameObject go)
        {
            _nextOneDef = null;
            for (int i = 0; i < _infoList.Count; i++)
            {
                _infoList[i].useCount = 0;
            }
            _svList.UpdateAllItem();
            RefreshExp();
        }

        /// <summary>
        /// Checks the costs, collects the selected materials and sends ReqLevelUp, asking for
        /// confirmation first when any selected material is isSenior. Nothing is sent when no
        /// material is selected.
        /// </summary>
        private void OnUpClick(GameObject go)
        {
            // One cost widget failing IsEnough is enough to abort with a tip.
            for (int i = 0; i < _costList.Count; i++)
            {
                if (!_costList[i].IsEnough())
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足无法升级"));
                    return;//有一个材料不足就退出
                }
            }
            List<FaeriesUpItemInfo> addList = new List<FaeriesUpItemInfo>();
            bool canTips = false;
            for (int i = 0; i < _infoList.Count; i++)
            {
                FaeriesUpItemInfo info = _infoList[i];
                if (info.useCount > 0)
                {
                    addList.Add(info);
                    if (info.isSenior)
                    {//选中的仙灵材料里面存在高级物品需要二次确认
                        canTips = true;
                    }
                }
            }
            if (addList.Count > 0)
            {
                if (canTips)
                {
                    string tips = LangDefined.GetText("当前选中了稀有仙灵，是否确认升级?");
                    // The request is sent only from the confirm callback, which captures addList.
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", tips, (object o) =>
                    {
                        FaeriesManager.ReqLevelUp(_faeriesInfo, addList);
                    });
                }
                else
                {
                    FaeriesManager.ReqLevelUp(_faeriesInfo, addList);
                }
            }
        }
        /// <summary>
        /// 一键选中最少材料
        /// </summary>
        /// <param name="go"></param>
        private void OnMoreClick(GameObject go)
        {
            long addCount = _faeriesInfo.exp;
            //按选中重计算获取经验
            for (int i = 0; i < _infoList.Count; i++)
            {
                FaeriesUpItemInfo info = _infoList[i];
                if (info.useCount > 0)
                {
                    addCount += info.exp * info.useCount;
                }
            }
            FaeriesExpDefinition nextDef = null;
            if (_nextOneDef != null)
            {
                // Refuses when the preview already reaches the cap.
                if (_nextOneDef.level >= _maxLevel)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("仙灵等级已达上限"));
                    return;
                }
                nextDef = FaeriesDefined.GetInstance().GetExpDef(_faeriesInfo.def.quality, _nextOneDef.level + 1);
            }
            else
            {
                nextDef = FaeriesDefined.GetInstance().GetExpDef(_faeriesInfo.def.quality, _faeriesInfo.level + 1);
            }
            if (nextDef == null)
            {
                return;
            }
            // A target level past the phase cap is refused as well.
            if (nextDef.level > _maxLevel)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("仙灵等级已达上限"));
                return;
            }
            _nextOneDef = nextDef;
            if (_nextOneDef != null && _nextOneDef.exp > addCount)
            {
                // Greedy fill: each entry adds ceil(need / exp) more picks, limited by what it has
                // left. With need 250, an item worth 100 with 2 left gives canCount 3, so both are
                // taken and need drops to 50; an item worth 30 with 5 left then gives canCount 2,
                // need reaches -10 and the loop stops.
                long needAdd = _nextOneDef.exp - addCount;
                for (int i = 0; i < _infoList.Count; i++)
                {
                    FaeriesUpItemInfo info = _infoList[i];
                    if (info.useCount < info.count)
                    {//加到足够就可以结束
                        long canCount = (long)Math.Ceiling(needAdd / (double)info.exp);
                        long leftCount = info.count - info.useCount;
                        if (canCount >= leftCount)
                        {
                            needAdd -= leftCount * (long)info.exp;
                            info.useCount = info.count;
                        }
                        else
                        {
                            needAdd -= canCount * (long)info.exp;
                            info.useCount += canCount;
                        }
                        if (needAdd <= 0)
                        {
                            break;
                        }
                    }
                }
                // RefreshExp recomputes _nextOneDef from the new totals, and UpdateAllItem redraws
                // the selection counts in the list.
                RefreshExp();
                _svList.UpdateAllItem();
            }
        }

        public override void Start()
        {
        }
    }
}
