/*
 * Lets the player pick materials to feed into one socketed gemstone and previews the level and
 * attributes they would give. Init takes the hero, gemstone, slot and equipment, and builds a
 * sorted list of candidate materials from the item and equipment inventories. It hands that list
 * to the scroll view as the same GemstoneUpItemInfo objects, so the use counts changed by the list
 * items are read directly here. The GemstoneUpItem.OnChange, reset and auto-fill handlers all end
 * in RefreshExp, which recomputes the preview. The upgrade button sends the whole list to
 * GemstoneManager.ReqUpGemstone, and the OnUpGemstone callback rebuilds the list afterwards. Awake
 * must run before Init, and the handlers are only subscribed between OnEnable and OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// Panel controller: Awake caches the UI, Init loads a gemstone, and the handlers keep the exp
    /// preview and the material list in step.
    /// </summary>
    public class GemstoneUpPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// These three lists are parallel, with one entry per child row of "Attr". Row 0 shows the
        /// base attribute and row 1 the camp attribute; RefreshExp hides every later row.
        /// </summary>
        List<UILabel> _nameList = new List<UILabel>();
        List<UILabel> _valueList = new List<UILabel>();
        List<UILabel> _valueNextList = new List<UILabel>();
        /// <summary>
        /// Candidate materials in sorted order. The same instances are stored in the scroll view
        /// entries, so a useCount set by an item is visible here.
        /// </summary>
        List<GemstoneUpItemInfo> _infoList = new List<GemstoneUpItemInfo>();

        /// <summary>
        /// Static flag set by RefreshExp when the previewed level reaches the gemstone's max level.
        /// It is cleared again at the start of each RefreshExp and in OnDisable.
        /// </summary>
        public static bool IsMax = false;
        private CommonIcon _icon;

        private UILabel _nameLabel;

        private UILabel _levelLabel;

        private UILabel _levelAddLabel;

        private UISlider _expBar;

        private UILabel _expNowLabel;

        private UILabel _expLabel;

        private UILabel _expNextLabel;

        private UILabel _typeLabel1;
        private UILabel _typeLabel2;

        private UILabel _nameLabel2;

        private UILabel _valueLabel2;

        private UILabel _valueNextLabel2;

        private GameObject _moreButton;
        /// <summary>
        /// Target level chosen by OnMoreClick; it is cleared by Init and by OnResetClick.
        /// </summary>
        private GemstoneQualityDefinition _nextOneDef;

        private GameObject _upButton;
        private UILabel _needLabel;

        private GameObject _resetButton;
        private HotfixCurrencyLoopScrollView _svList;

        private PrefabMount _prefabMount;
        private HeroInfo _heroInfo;
        /// <summary>
        /// The part and index are never read by this panel; they are only passed through to
        /// ReqUpGemstone to identify the slot.
        /// </summary>
        private byte _part;
        private int _index;
        private EquipInfo _equipInfo;
        private EquipGemstoneInfo _gemstoneInfo;

        private GameObject _effect;
        private TabBar _quickBar;

        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            Transform content = transform.Find("GemstoneUp");
            _nameLabel = content.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = content.Find("LevelLabel").GetComponent<UILabel>();
            _levelAddLabel = _levelLabel.transform.Find("Label").GetComponent<UILabel>();
            _expNowLabel = content.Find("ExpLabel").GetComponent<UILabel>();
            _icon = AssetManager.AddUIComponent<CommonIcon>(content.Find("Icon").gameObject);

            _expBar = content.Find("ExpBar").GetComponent<UISlider>();
            _expLabel = _expBar.transform.Find("ExpLabel").GetComponent<UILabel>();
            _expNextLabel = _expBar.transform.Find("ExpNextLabel").GetComponent<UILabel>();
            _moreButton = content.Find("MoreButton").gameObject;
            _upButton = content.Find("UpButton").gameObject;
            _needLabel = content.Find("NeedLabel").GetComponent<UILabel>();
            _typeLabel1 = content.Find("TypeLabel1").GetComponent<UILabel>();
            _typeLabel2 = content.Find("TypeLabel2").GetComponent<UILabel>();

            _nameLabel2 = content.Find("NameLabel2").GetComponent<UILabel>();
            _valueLabel2 = _nameLabel2.transform.Find("ValueLabel").GetComponent<UILabel>();
            _valueNextLabel2 = _nameLabel2.transform.Find("NextLabel").GetComponent<UILabel>();
            Transform attrGroup = content.Find("Attr");
            // Each child of "Attr" must have ValueLabel and NextLabel children, or this lookup
            // fails.
            for (int i = 0; i < attrGroup.childCount; i++)
            {
                UILabel nameLabel = attrGroup.GetChild(i).GetComponent<UILabel>();
                _nameList.Add(nameLabel);
                _valueList.Add(nameLabel.transform.Find("ValueLabel").GetComponent<UILabel>());
                _valueNextList.Add(nameLabel.transform.Find("NextLabel").GetComponent<UILabel>());
            }

            _quickBar = content.Find("QuickBar").AddComponent<TabBar>();
            _quickBar.Initialize(0);

            Transform gemstoneBag = transform.Find("GemstoneBag");
            _resetButton = gemstoneBag.Find("ResetButton").gameObject;
            _svList = gemstoneBag.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            GameObject itemObj = _prefabMount.GetGameObject("GemstoneUpItem");
            // The scroll view cells are GemstoneUpItem prefabs laid out vertically.
            _svList.ConfigScrollView(itemObj, ArrangeDirection.VERTICAL, 124, 124, 0, 4, false);

            _effect = transform.Find("Effect").gameObject;
            // The effect stays hidden until OnUpGemstone restarts it after a successful upgrade.
            _effect.gameObject.SetActive(false);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Tab 0 means quick-add is on; the choice is restored from player prefs each time the
            // panel opens.
            _quickBar.SelectIndex = HotfixPlayerPrefsUtil.GetGemUpQuickAdd() ? 0 : 1;
            
            _nextOneDef = null;
            _effect.gameObject.SetActive(false);
            _infoList.Clear();

            // Expected order is hero, gemstone, part (byte), index (int), equipment; the unboxing
            // casts throw if the part or index has another type. When obj is not an array, the
            // previous fields are kept.
            if (obj is object[])
            {
                object[] param = obj as object[];
                _heroInfo = param[0] as HeroInfo;
                _gemstoneInfo = param[1] as EquipGemstoneInfo;
                _part = (byte)param[2];
                _index = (int) param[3];
                _equipInfo = param[4] as EquipInfo;
            }
            // The panel cannot work without a gemstone, so it closes itself instead.
            if (_gemstoneInfo != null)
            {
                // The equipment's resonance value is a fraction and is shown as a percent with at
                // most two decimals; for example 0.125 gives 12.5 and "12.5%". A value of zero or
                // below is shown as not in effect.
                double discounvt = GetgemStoneDiscount() * 100;
                if (discounvt <= 0)
                {
                    _typeLabel1.text = LangDefined.GetText("装备属性(未生效)");
                    _typeLabel2.text = LangDefined.GetText("宝石属性(未生效)");
                }
                else
                {
                    _typeLabel1.text = string.Format(LangDefined.GetText("装备属性({0}%)"), discounvt.ToString("0.##"));
                    _typeLabel2.text = string.Format(LangDefined.GetText("宝石属性({0}%)"), discounvt.ToString("0.##"));
                }

                RefreshInit();
            }
            else
            {
                UIManager.HideModule(HotfixUIModuleName.GemstoneUpPanel, true);
            }
        }

        /// <summary>
        /// 獲取 宝石共鸣值
        /// </summary>
        /// <returns></returns>
        private double GetgemStoneDiscount()
        {
            // Requires _equipInfo to be set, which Init only does through the parameter array.
            return _equipInfo.definition.gemStoneDiscount;
        }

        /// <summary>
        /// Rebuilds the candidate list, wraps each entry under the key "info" for the scroll view,
        /// then redraws the header and the exp preview.
        /// </summary>
        private void RefreshInit()
        {
            RefhreshList();

            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();

            for (int i = 0; i < _infoList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = _infoList[i];
                infos.Add(info);
            }

            _svList.Init(infos, -1, false);

            RefreshUI();
        }

        /// <summary>
        /// Collects gemstone materials, exp scrolls and any equipment with gemStoneExp above 0,
        /// then sorts them by index and id.
        /// </summary>
        private void RefhreshList()
        {
            _infoList.Clear();

            List<ItemInfo> itemInfos = ItemManager.list;
            for (int i = 0; i < itemInfos.Count; i++)
            {
                ItemInfo info = itemInfos[i];
                if (info.definition.section == ItemSectionEnum.GemstoneMaterial)
                {//宝石升级材料
                    GemstoneUpItemInfo upInfo = new GemstoneUpItemInfo(info);
                    // Sort key; for example quality 3 with qualityAdd 2 gives 32.
                    upInfo.index = info.definition.quality * 10 + info.definition.qualityAdd;
                    if (HotItemInfoEx.IsLock(info))
                    {
                        // Adding 100 moves locked materials after unlocked entries whose key is
                        // below 100.
                        upInfo.index += 100;//锁定物品，优化排序
                    }
                    _infoList.Add(upInfo);
                }
                else if (info.definition.effectType == ItemEffectEnum.AddGemstoneExp)
                {//宝石经验卷
                    GemstoneUpItemInfo upInfo = new GemstoneUpItemInfo(info);
                    // Exp scrolls keep the default index of 0, so they sort ahead of materials and
                    // equipment with higher keys.
                    _infoList.Add(upInfo);
                }
            }
            List<EquipInfo> equipInfoList = EquipManager.list;
            for (int index = 0; index < equipInfoList.Count; index++)
            {
                EquipInfo equipInfo = equipInfoList[index];
                if (equipInfo.definition.gemStoneExp > 0)
                {//宝石升级材料
                    GemstoneUpItemInfo upInfo = new GemstoneUpItemInfo(equipInfo, equipInfo.definition.gemStoneExp);
                    // Quality 3 equipment gets 29, just before the quality 3 materials that start
                    // at 30.
                    upInfo.index = equipInfo.definition.quality * 10 - 1;
                    _infoList.Add(upInfo);
                }
            }
            _infoList.Sort(ListSort);
        }

        /// <summary>
        /// Sorts ascending by index, then by id, and returns 0 only when both are equal.
        /// </summary>
        private int ListSort(GemstoneUpItemInfo x, GemstoneUpItemInfo y)
        {
            if (x.index > y.index)
            {
                return 1;
            }
            else if (x.index < y.index)
            {
                return -1;
            }
            else if (x.id > y.id)
            {
                return 1;
            }
            else if (x.id < y.id)
            {
                return -1;
            }
            return 0;
        }

        private void RefreshUI()
        {
            _nameLabel.text = _gemstoneInfo.itemDef.name;
            _icon.Init((byte)CurrencyType.EquipGemstone, _gemstoneInfo.id);
            RefreshExp();
        }

        #region Override
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removes every handler added in OnEnable; GemstoneUpItem.OnChange and
            // GemstoneManager.OnUpGemstone are accessed through their types, so an unpaired
            // subscription would outlive this panel.
            UIEventListener.Get(_moreButton).onClick -= OnMoreClick;
            UIEventListener.Get(_upButton).onClick -= OnUpClick;
            UIEventListener.Get(_resetButton).onClick -= OnResetClick;
            _quickBar.OnSelectChanged -= OnSelectChanged;
            _quickBar.SelectIndex = -1;
            GemstoneUpItem.OnChange -= OnChange;
            _infoList.Clear();
            GemstoneManager.OnUpGemstone -= OnUpGemstone;
            IsMax = false;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_moreButton).onClick += OnMoreClick;
            UIEventListener.Get(_upButton).onClick += OnUpClick;
            UIEventListener.Get(_resetButton).onClick += OnResetClick;
            _quickBar.OnSelectChanged += OnSelectChanged;
            GemstoneUpItem.OnChange += OnChange;
            GemstoneManager.OnUpGemstone += OnUpGemstone;

        }

        /// <summary>
        /// Saves the quick-add choice, then updates every built cell; tips are turned on when
        /// quick-add is off.
        /// </summary>
        private void OnSelectChanged(int obj)
        {
            HotfixPlayerPrefsUtil.SetGemUpQuickAdd(_quickBar.SelectIndex == 0);
            if (_svList.itemsList != null)
            {
                for (int i = 0; i < _svList.itemsList.Count; i++)
                {
                    for (int j = 0; j < _svList.itemsList[i].Count; j++)
                    {
                        // itemsList is a list of rows of cells, and the panel of each cell is cast
                        // to GemstoneUpItem.
                        GemstoneUpItem item = _svList.itemsList[i][j].panel as GemstoneUpItem;
                        if (item != null)
                            item.SetTips(!HotfixPlayerPrefsUtil.isGemUpQuickAdd);
                    }
                }
            }
        }

        /// <summary>
        /// Raised for any gemstone upgrade. Only a matching hero uid and gemstone id gets the
        /// success tip and the effect, but the list is rebuilt either way.
        /// </summary>
        private void OnUpGemstone(uint uid, uint id)
        {
            if (_heroInfo.uid == uid && _gemstoneInfo.id == id)
            {
                // A maxed gemstone cannot be upgraded further, so the panel closes and skips the
                // rebuild.
                if(_gemstoneInfo.isMax)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("升级成功,宝石已满级"), 1);
                    UIManager.HideModule(HotfixUIModuleName.GemstoneUpPanel, true);
                    return;
                }

                UIManager.ShowFloatTips(LangDefined.GetText("升级成功"), 1);


                // Turning the effect off and then on restarts it even if it is still playing.
                _effect.gameObject.SetActive(false);
                _effect.gameObject.SetActive(true);
            }
            // The rebuild creates new entries, which drops consumed materials and clears every
            // useCount.
            RefreshInit();
        }

        private void OnChange()
        {
            RefreshExp();
        }

        /// <summary>
        /// Sums the exp of the selected materials, adds the gemstone's current exp, and finds the
        /// first level above the current one whose threshold the total does not reach, or that is
        /// at the max level. The previous table entry becomes the lower bound of the bar.
        /// </summary>
        private void RefreshExp()
        {
            IsMax = false;
            long exp = 0;
            for (int i = 0; i < _infoList.Count; i++)
            {
                GemstoneUpItemInfo info = _infoList[i];
                if (info.useCount > 0)
                {
                    exp += info.exp * info.useCount;
                }
            }
            _needLabel.text = string.Format(LangDefined.GetText("已添加经验：{0}"), exp);
            // From here on, exp is the total the gemstone would have after the upgrade, not only
            // the added part.
            exp += _gemstoneInfo.exp;

            List<GemstoneQualityDefinition> qualityList = GemstoneDefined.GetInstance().GetGemstoneQualityDefList(_gemstoneInfo.def.quality);
            GemstoneQualityDefinition nextQualityDef = null;
            GemstoneQualityDefinition preQualityDef = null;
            for (int i = 0; i < qualityList.Count; i++)
            {
                GemstoneQualityDefinition definition = qualityList[i];
                if (definition.level > _gemstoneInfo.level)
                {
                    if (exp < definition.exp || definition.level >= _gemstoneInfo.maxLevel)
                    {
                        nextQualityDef = definition;
                        if (i > 0)
                        {
                            preQualityDef = qualityList[i - 1];
                        }
                        break;
                    }
                }
            }
            // The total passes every threshold, so the last two table entries are used; this needs
            // at least two entries.
            if (nextQualityDef == null)
            {
                nextQualityDef = qualityList[qualityList.Count - 1];
                preQualityDef = qualityList[qualityList.Count - 2];
            }
            GemstoneDefinition nowDef = _gemstoneInfo.def;
            GemstoneDefinition tempDef = GemstoneDefined.GetInstance().GetGemstoneDefinition(_gemstoneInfo.id, nextQualityDef.level);
            GemstoneDefinition preDef = GemstoneDefined.GetInstance().GetGemstoneDefinition(_gemstoneInfo.id, preQualityDef.level);
            _expLabel.text = preQualityDef.exp.ToString();
            _expNextLabel.text = nextQualityDef.exp.ToString();
            // Progress within the current span; for example, a lower bound of 100, a next
            // threshold of 300 and a total of 250 give 0.75.
            _expBar.value = (exp - preQualityDef.exp) / (float)(nextQualityDef.exp - preQualityDef.exp);
            if (exp > _gemstoneInfo.exp)
            {
                _expNowLabel.text = string.Format("Exp.{0} +{1}", _gemstoneInfo.exp, exp - _gemstoneInfo.exp);
            }
            else
            {
                _expNowLabel.text = "Exp." + _gemstoneInfo.exp;
            }
            // Rows 0 and 1 are drawn by SetAttr below, so only the extra rows are hidden.
            for (int i = 2; i < _nameList.Count; i++)
            {
                _nameList[i].gameObject.SetActive(false);
            }

            GemstoneDefinition showDef = tempDef;
            GemstoneQualityDefinition showQuaDef = nextQualityDef;
            // Chooses which level's values to preview. For example, at level 2 with thresholds
            // L3=100, L4=300 and L5=600, a total of 350 picks L5 as next and L4 as previous.
            // Because 350 is below 600 and L4 is above 2, L4 is shown as "+2". Reaching next's
            // threshold only happens when it was picked by the max-level clause.
            if (tempDef.level > nowDef.level)
            {
                if (exp >= nextQualityDef.exp)
                {
                    showDef = tempDef;
                    showQuaDef = nextQualityDef;
                    IsMax = _gemstoneInfo.maxLevel <= showDef.level;
                    _levelLabel.text = string.Format("Lv.{0}", _gemstoneInfo.level);
                    _levelAddLabel.text = string.Format("+{0}", tempDef.level - _gemstoneInfo.level);
                }
                else if (preQualityDef.level > nowDef.level)
                {
                    showDef = preDef;
                    showQuaDef = preQualityDef;
                    _levelLabel.text = string.Format("Lv.{0}", _gemstoneInfo.level, preQualityDef.level - _gemstoneInfo.level);
                    _levelAddLabel.text = string.Format("+{0}", preQualityDef.level - _gemstoneInfo.level);
                }
                else
                {
                    showDef = nowDef;
                    showQuaDef = _gemstoneInfo.qualityDef;
                    _levelLabel.text = "Lv." + _gemstoneInfo.level;
                    _levelAddLabel.text = string.Empty;
                }
            }
            else
            {
                showDef = nowDef;
                showQuaDef = _gemstoneInfo.qualityDef;
                _levelLabel.text = "Lv." + _gemstoneInfo.level;
                _levelAddLabel.text = string.Empty;
            }


            // The base attribute has no camp; its next value comes from the previewed level.
            if (_nameList.Count > 0)
            {
                SetAttr(_nameList[0], _valueList[0], _valueNextList[0], nowDef.baseAttr, nowDef.baseValue, 0, showDef.baseValue);
            }
            if (_nameList.Count > 1)
            {
                // The camp attribute is grayed out by SetAttr when the hero's camp differs.
                SetAttr(_nameList[1], _valueList[1], _valueNextList[1], nowDef.exCampAttr, nowDef.exCampValue, nowDef.exCamp, showDef.exCampValue);
            }
            // The third row uses the equipment's first type, and its values come from the quality
            // attrList indexed by part minus 1, so parts are 1-based.
            if (_equipInfo.definition.typeList != null && _equipInfo.definition.typeList.Length > 0)
            {
                SetAttr(_nameLabel2, _valueLabel2, _valueNextLabel2, _equipInfo.definition.typeList[0], _gemstoneInfo.qualityDef.attrList[_equipInfo.definition.part - 1], 0, showQuaDef.attrList[_equipInfo.definition.part - 1]);
            }
            else
            {
                _nameLabel2.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the row when there is no attribute type. Otherwise it shows the current value and,
        /// only when next is larger, the increase; a nonzero camp adds the camp name.
        /// </summary>
        private void SetAttr(UILabel nameLabel, UILabel valueLabel, UILabel nextLabel, string type, double value, byte camp = 0, double next = 0)
        {
            if (string.IsNullOrEmpty(type))
            {
                nameLabel.gameObject.SetActive(false);
                return;
            }
            nameLabel.gameObject.SetActive(true);

            AttributeDefinition atd = AttributeDefined.GetInstance().GetAttributeDefinition(type);
            if (atd != null)
            {
                nameLabel.text = atd.typeName;
                double upValue = next - value;
                string upStr = string.Empty;
                if (upValue > 0)
                {
                    upStr = "+" + AttributeDefined.GetInstance().GetShowValue(atd, upValue);
                }

                if (camp != 0)
                {
                    string valueStr = string.Format("+{0}({1})", AttributeDefined.GetInstance().GetShowValue(atd, value), UnitCamp.GetName(camp));
                    if (_heroInfo.definition.camp == camp)
                    {
                        valueLabel.text = valueStr;
                        nextLabel.text = upStr;
                    }
                    else
                    {
                        valueLabel.text = GetGray(valueStr);
                        nextLabel.text = GetGray(upStr);
                        nameLabel.text = GetGray(nameLabel.text);
                    }
                }
                else
                {
                    valueLabel.text = "+" + AttributeDefined.GetInstance().GetShowValue(atd, value);
                    nextLabel.text = upStr;
                }
            }
        }

        /// <summary>
        /// Wraps text in NGUI color markup to dim attributes for a camp that does not match the
        /// hero's.
        /// </summary>
        private string GetGray(string text)
        {
            return "[C][999999]" + text + "[-][-]";
        }

        /// <summary>
        /// Clears every selection, redraws all cells, and recomputes the preview.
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
        /// Sends nothing when the gemstone is already max or no material is selected. If any
        /// high-quality entry is selected, the request waits for the player to confirm.
        /// </summary>
        private void OnUpClick(GameObject go)
        {
            if(_gemstoneInfo.isMax)
            {
                return;
            }

            bool hasUse = false;
            bool hasSenior = false;
            for (int i = 0; i < _infoList.Count; i++)
            {
                GemstoneUpItemInfo info = _infoList[i];
                if (info.useCount > 0)
                {
                    hasUse = true;
                    if (info.isSenior)
                    {
                        hasSenior = true;
                        // hasUse is already true at this point, so the scan can stop at the first
                        // high-quality entry.
                        break;
                    }
                }
            }
            if (hasUse)
            {
                if (hasSenior)
                {
                    UIManager.ShowAlert(HotfixUIModuleName.DefaultConfirmAlertPanel, LangDefined.GetText("当前选中了高品质宝石或装备，是否确认升级"), o =>
                    {
                        // The whole list is sent; the request reads each entry's useCount.
                        GemstoneManager.ReqUpGemstone(_heroInfo, _part, _index, _gemstoneInfo, _infoList);
                    });
                }
                else
                {
                    GemstoneManager.ReqUpGemstone(_heroInfo, _part, _index, _gemstoneInfo, _infoList);
                }
            }
        }

        /// <summary>
        /// Auto-fills the selection to reach the next level threshold. It takes materials greedily
        /// in sorted list order, skips locked items and may overshoot.
        /// </summary>
        private void OnMoreClick(GameObject go)
        {
            long exp = _gemstoneInfo.exp;
            for (int i = 0; i < _infoList.Count; i++)
            {
                GemstoneUpItemInfo info = _infoList[i];
                if (info.useCount > 0)
                {
                    exp += info.exp * info.useCount;
                }
            }
            _nextOneDef = null;
            List<GemstoneQualityDefinition> qualityList = GemstoneDefined.GetInstance().GetGemstoneQualityDefList(_gemstoneInfo.def.quality);
            for (int i = 0; i < qualityList.Count; i++)
            {
                GemstoneQualityDefinition definition = qualityList[i];
                // Unlike RefreshExp this uses >=, so the current level's own entry can be the
                // target if its threshold is not yet met.
                if (definition.level >= _gemstoneInfo.level)
                {
                    if (exp < definition.exp || definition.level >= _gemstoneInfo.maxLevel)
                    {
                        _nextOneDef = definition;
                        break;
                    }
                }
            }
            if (_nextOneDef == null)
            {
                _nextOneDef = qualityList[qualityList.Count - 1];
            }
            // Nothing is added when the total already meets the target threshold.
            if (_nextOneDef != null && _nextOneDef.exp > exp)
            {
                long needExp = _nextOneDef.exp - exp;
                for (int i = 0; i < _infoList.Count; i++)
                {
                    GemstoneUpItemInfo info = _infoList[i];
                    // Equipment entries have no itemInfo and are never treated as locked.
                    if (info.itemInfo == null || !HotItemInfoEx.IsLock(info.itemInfo))
                    {
                        if (info.useCount < info.count)
                        {
                            // For example, 250 exp still needed at 100 exp per unit with 5 left
                            // gives 3 units. Need drops to -50 and the loop stops.
                            long needCount = (long)Math.Ceiling(needExp / (double)info.exp);
                            long remainCount = info.count - info.useCount;
                            if (needCount >= remainCount)
                            {
                                needExp -= remainCount * info.exp;
                                info.useCount = info.count;
                            }
                            else
                            {
                                needExp -= needCount * info.exp;
                                info.useCount += needCount;
                            }
                            if (needExp <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
                _svList.UpdateAllItem();
                RefreshExp();
            }
        }
        #endregion
        public override void Start()
        {
        }
    }

    /// <summary>
    /// One feedable stack, either an inventory item or a piece of equipment, with its per-unit exp,
    /// the chosen count, a sort key and a flag for high quality.
    /// </summary>
    public class GemstoneUpItemInfo
    {
        public uint id;
        public ItemInfo itemInfo;
        public EquipInfo equipInfo;
        private long _useCount;

        public int index;
        private long _exp;
        /// <summary>
        /// Equipment gives its gemStoneExp per unit and counts as high quality from quality 6.
        /// </summary>
        public GemstoneUpItemInfo(EquipInfo equipInfo, uint exp)
        {
            this.equipInfo = equipInfo;
            this.id = equipInfo.equipId;
            this._exp = exp;
            isSenior = equipInfo.definition.quality >= 6;
        }

        /// <summary>
        /// Exp scrolls give effectNum1 per unit. Materials give the provideExp of level 1 for their
        /// quality, or 0 if no definition exists. Quality 5 and above counts as high quality.
        /// </summary>
        public GemstoneUpItemInfo(ItemInfo itemInfo)
        {
            this.itemInfo = itemInfo;
            this.id = itemInfo.itemId;
            if (itemInfo.definition.effectType == ItemEffectEnum.AddGemstoneExp)
            {
                this._exp = itemInfo.definition.effectNum1;
            }
            else
            {
                GemstoneQualityDefinition definition = GemstoneDefined.GetInstance().GetGemstoneQualityDefinition(itemInfo.definition.quality, 1);
                if (definition != null)
                {
                    this._exp = definition.provideExp;
                }
            }
            isSenior = itemInfo.definition.quality >= 5;
        }

        /// <summary>
        /// Clamped to count on both set and get, because count reads live inventory that can shrink
        /// after an upgrade consumes materials.
        /// </summary>
        public long useCount
        {
            get
            {
                if (_useCount > count)
                {
                    _useCount = count;
                }
                return _useCount;//使用数量总不能大于总数量，利用这个来刷新使用数量
            }
            set
            {
                _useCount = value;
                if (_useCount > count)
                {
                    _useCount = count;
                }
            }
        }
        /// <summary>
        /// Live owned quantity from whichever source is set, or 0 when neither is set.
        /// </summary>
        public long count
        {
            get
            {
                if (itemInfo != null)
                {
                    return itemInfo.count;
                }
                else if (equipInfo != null)
                {
                    return equipInfo.count;
                }
                return 0;
            }
        }
        public long exp
        {
            get
            {
                return this._exp;
            }
        }

        public bool isSenior;
    }
}
