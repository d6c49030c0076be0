/*
 * Shows a confirmation panel that either decomposes a faerie or rolls it back, listing what the
 * player would receive and, for rollback, what it costs. Init reads the faerie and the mode and
 * clears the shared _itemList. The Refresh methods then add reward entries to that list through
 * AddItem, which merges repeats by type and id. RefreshUI passes the list to the loop scroll view.
 * RefreshAttr and RefreshSkill set current figures beside the level 1 and advanced entry 1 figures
 * shown as the next state. OnOkClick checks costs, asks for confirmation on senior faeries, sends
 * the request and closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
{ 
    public class FaeriesBlackPanel : IGameHotFixPanelInterface
    {
        private CommonIcon _icon;
        private UILabel _titleLabel;
        private UILabel _desLabel;
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private UILabel _nextLevelLabel;

        private UIGrid _attr;
        /// <summary>
        /// Parallel lists filled in Awake with one entry per child row of Attr, so index i in each
        /// list refers to the same row.
        /// </summary>
        private List<UILabel> _attrList = new List<UILabel>();
        private List<UILabel> _valueList = new List<UILabel>();
        private List<UILabel> _nextList = new List<UILabel>();
        
        private GameObject _skill;
        private IconLoad _skillIcon;
        private UILabel _skillNameLabel;
        private UILabel _nextSkillLabel;
        private UILabel _skillDesLabel;
        
        private GameObject _okButton;
        
        private UIGrid _grid;
        private HotfixCurrencyLoopScrollView _sv;

        private PrefabMount _mount;
        private FaeriesInfo _faeriesInfo;
        /// <summary>
        /// True in decompose mode. It is reset to false on every Init and set only from the
        /// object[] form of the argument.
        /// </summary>
        private bool _isDecompos;

        /// <summary>
        /// Cost item views created under _grid. They are kept across openings and hidden when
        /// unused.
        /// </summary>
        private List<FaeriesBlackCost> _costList = new List<FaeriesBlackCost>();
        private GameObject FaeriesBlackCost;
        
        /// <summary>
        /// Rewards gathered for the current opening. Init clears them and RefreshUI reads them.
        /// </summary>
        private List<ItemGetInfo> _itemList = new List<ItemGetInfo>();
        
        private GameObject FaeriesBlackItem;
        /// <summary>
        /// The exp item definition. Its effectNum1 converts raw exp into a count of this item.
        /// </summary>
        private ItemDefinition _expDef;

        public override void Awake()
        {
            _mount = transform.GetComponent<PrefabMount>();
            FaeriesBlackCost = _mount.GetGameObject("FaeriesBlackCost");
            FaeriesBlackItem = _mount.GetGameObject("FaeriesBlackItem");
            
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _nextLevelLabel = transform.Find("NextLevelLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _attr = transform.Find("Attr").GetComponent<UIGrid>();
            // Every child of Attr needs ValueLabel and NextLabel children, otherwise Find returns
            // null and the GetComponent call throws.
            for (int i = 0; i < _attr.transform.childCount; i++)
            {
                var attrLabel = _attr.transform.GetChild(i).GetComponent<UILabel>();
                _attrList.Add(attrLabel);
                _valueList.Add(attrLabel.transform.Find("ValueLabel").GetComponent<UILabel>());
                _nextList.Add(attrLabel.transform.Find("NextLabel").GetComponent<UILabel>());
            }
            _skill = transform.Find("Skill").gameObject;
            _skillIcon = _skill.transform.Find("Icon").AddComponent<IconLoad>();
            _skillNameLabel = _skill.transform.Find("NameLabel").GetComponent<UILabel>();
            _nextSkillLabel = _skill.transform.Find("NextSkillLabel").GetComponent<UILabel>();
            _skillDesLabel = _skill.transform.Find("DesLabel").GetComponent<UILabel>();
            
            _okButton = transform.Find("OkButton").gameObject;
            
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.isImmediately = true;
            _sv.immediatelyNum = 12;
            var uiGrid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // Cell size and per-line count come from the scroll view's own Grid when it has a
            // UIGrid. Otherwise 100 by 100 cells with 3 per line are used.
            if (uiGrid != null)
            {
                _sv.ConfigScrollView(FaeriesBlackItem, ArrangeDirection.Horizontal, uiGrid.cellWidth, uiGrid.cellHeight, 0, uiGrid.maxPerLine);
            }
            else
            {
                _sv.ConfigScrollView(FaeriesBlackItem, ArrangeDirection.Horizontal, 100, 100, 0, 3);
            }
            _titleLabel = transform.Find("Title/TitleLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();

            _expDef = ItemDefined.GetInstance().GetItemDefinition(HotProjectDefined.faeriesExp);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _isDecompos = false;
            // The icon is taken from the pool only when absent, because OnDisable returns it and
            // nulls the field.
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
            }
            
            // obj is either a bare FaeriesInfo, which gives rollback mode, or object[]
            // {FaeriesInfo, bool}, where the bool selects decompose mode. Any other value keeps
            // the previous _faeriesInfo.
            if (obj is FaeriesInfo)
            {
                _faeriesInfo = obj as FaeriesInfo;
            }
            else if (obj is object[])
            {
                var args = obj as object[];
                _faeriesInfo = args[0] as FaeriesInfo;
                _isDecompos = (bool) args[1];
            }

            // Cleared before gathering so that rewards from a previous opening are not counted
            // again.
            _itemList.Clear();
            if (_isDecompos)
            {
                // Decompose has no cost, so every cost item under _grid is hidden.
                NGUITools.SetActiveChildren(_grid.gameObject, false);
                RefreshDecompos();
                RefreshUI();
                _titleLabel.text = LangDefined.GetText("仙灵分解");
                _desLabel.text = LangDefined.GetText("分解获得");
            }
            else
            {
                RefreshBlackCost();
                RefreshBlack();
                RefreshUI();
                _titleLabel.text = LangDefined.GetText("仙灵回退");
                _desLabel.text = LangDefined.GetText("回退获得");
            }
        }

        private void RefreshDecompos()
        {
            // Adds the decompose returns and then calls RefreshBlack, so decompose mode lists the
            // decompose returns and the rollback returns merged together.
            var decomposeDef = FaeriesDefined.GetInstance().GetDecomposeDef(_faeriesInfo.def.quality);
            if (decomposeDef != null)
            {
                //分解返回经验道具
                if (decomposeDef.provideExp > 0 && _expDef != null)
                {
                    // Exp is returned as exp items. provideExp 250 with effectNum1 100 gives 2.5,
                    // which the uint cast truncates to 2.
                    AddItem(5, _expDef.id, (uint) ((double) decomposeDef.provideExp / _expDef.effectNum1));
                }

                var len = 0;
                // Only index pairs present in both arrays are used, and a null array yields no
                // returns.
                if (decomposeDef.returnId != null && decomposeDef.returnNum != null)
                {
                    len = Math.Min(decomposeDef.returnId.Length, decomposeDef.returnNum.Length);
                }

                for (int i = 0; i < len; i++)
                {
                    AddItem(5, decomposeDef.returnId[i], decomposeDef.returnNum[i]);
                }
            }
            RefreshBlack();
        }

        private void AddItem(byte type, uint id, uint num)
        {
            // Zero counts are skipped and never create an entry.
            if (num <= 0)
            {
                return;
            }
            // Counts for the same type and id are summed so that each item appears in one row.
            // Every caller here passes type 5.
            var getInfo = _itemList.Find((p) => { return p.type == type && p.id == id; });
            if (getInfo == null)
            {
                getInfo = new ItemGetInfo() {type = type, id = id};
                _itemList.Add(getInfo);
            }
            getInfo.count += num;
        }
        
        /// <summary>
        /// 刷新回退消耗
        /// </summary>
        private void RefreshBlackCost()
        {
            var decomposeDef = FaeriesDefined.GetInstance().GetDecomposeDef(_faeriesInfo.def.quality);
            if (decomposeDef != null)
            {
                var len = 0;
                if (decomposeDef.backCostId != null && decomposeDef.backCostNum != null)
                {
                    len = Math.Min(decomposeDef.backCostId.Length, decomposeDef.backCostNum.Length);
                }

                for (int i = 0; i < len; i++)
                {
                    GetCostItem(i).Init(decomposeDef.backCostId[i], decomposeDef.backCostNum[i]);
                }

                // Items beyond the current cost count are hidden rather than destroyed, so that
                // GetCostItem can reuse them.
                for (int i = len; i < _costList.Count; i++)
                {
                    _costList[i].gameObject.SetActive(false);
                }
                
                _grid.Reposition();
            }
        }

        private FaeriesBlackCost GetCostItem(int index)
        {
            // Callers request indexes in order from 0, so a new item is always appended at the
            // position it was asked for.
            FaeriesBlackCost item = null; 
            if (index < _costList.Count)
            {
                item = _costList[index];
                item.gameObject.SetActive(true);
            }
            else
            {
                var go = NGUITools.AddChild(_grid.gameObject, FaeriesBlackCost);
                var hotfixItem = go.GetComponent<HotfixItem>();
                // The hotfix logic object is created by class name only when the instance does not
                // already carry one.
                if (hotfixItem.panel == null)
                {
                    hotfixItem.InitWithHotfixName(typeof(FaeriesBlackCost).Name);
                }
                item = hotfixItem.panel as FaeriesBlackCost;
                _costList.Add(item);
            }

            return item;
        }

        /// <summary>
        /// 刷新回退获得
        /// </summary>
        private void RefreshBlack()
        {
            var decomposeDef = FaeriesDefined.GetInstance().GetDecomposeDef(_faeriesInfo.def.quality);
            
            // The entry for the faerie's quality and level supplies costItemDict, and every item
            // in it is returned. All the returns below run only when this entry exists.
            var expDef = FaeriesDefined.GetInstance().GetLevelCostAll(_faeriesInfo.def.quality, _faeriesInfo.level);
            if (expDef != null && expDef.def != null)
            {
                foreach (var pair in expDef.def.costItemDict)
                {
                    AddItem(5, pair.Key, pair.Value);
                }

                //回退返回经验道具
                if (_faeriesInfo.exp > 0 && _expDef != null)
                {
                    // The faerie's exp is returned as exp items, using the same truncating
                    // division as RefreshDecompos.
                    AddItem(5, _expDef.id, (uint) ((double) _faeriesInfo.exp / _expDef.effectNum1));
                }

                var adList = FaeriesDefined.GetInstance().GetAdvancedDefList(_faeriesInfo.faeriesId);
                if (adList != null)
                {
                    for (int i = 0; i < adList.Count; i++)
                    {
                        var def = adList[i];
                        // Every advanced step up to and including the current phase returns its
                        // item costs. Faeries consumed by a step come back as backRewardId items,
                        // which are skipped when there is no decompose definition.
                        if (def.phase <= _faeriesInfo.phase)
                        {
                            var len = 0;
                            if (def.costItems != null && def.costNum != null)
                            {
                                len = Math.Min(def.costItems.Length, def.costNum.Length);
                            }

                            for (int j = 0; j < len; j++)
                            {
                                AddItem(5, def.costItems[j], def.costNum[j]);
                            }
                            
                            if (def.costFaeriesNum > 0 && decomposeDef != null)
                            {
                                AddItem(5, decomposeDef.backRewardId, def.costFaeriesNum);
                            }
                        }
                    }
                }
            }
        }
        
        private void RefreshUI()
        {
            HotCommonIcon.Init(_icon, _faeriesInfo);
            _nameLabel.text = _faeriesInfo.def.name;
            _levelLabel.text = "Lv." + _faeriesInfo.level;
            if (!_isDecompos)
            {
                _nextLevelLabel.gameObject.SetActive(true);
                // The next level shown in rollback mode is fixed at 1. This matches RefreshAttr,
                // which computes next values at zero growth steps.
                _nextLevelLabel.text = "Lv." + 1;

            }
            else
            {
                _nextLevelLabel.gameObject.SetActive(false);
            }
            
            RefreshAttr();
            RefreshSkill();
            
            var len = _itemList.Count;
            List<HotfixCurrencyLoopBaseInfo> listInfo = new List<HotfixCurrencyLoopBaseInfo>();
            for (var i = 0; i < len; i++)
            {
                var curInfo = new HotfixCurrencyLoopBaseInfo();
                curInfo.hotfixExtendedDict = new Dictionary<string, object>();
                // Each reward is wrapped under the "info" key of the entry's extended dictionary.
                curInfo.hotfixExtendedDict["info"] = _itemList[i];
                listInfo.Add(curInfo);
            }

            _sv.Init(listInfo);
        }

        private void RefreshSkill()
        {
            var adDef = _faeriesInfo.adDef;
            if (adDef.addSkill != 0)
            {
                _skill.SetActive(true);
                var skillDef = SkillDefined.GetInstance().GetSkillDefinition(adDef.addSkill, 0);
                var skillDes = SkillDesDefined.GetInstance().GetSkillDesDefintion(adDef.addSkill);
                if (skillDef != null && skillDes != null)
                {
                    _skillIcon.Init("Icon/Skill", skillDef.iconId);
                    // Advanced entry 1 is shown as the next state. Its skill appears as the next
                    // skill only when it differs from the current skill and the panel is in
                    // rollback mode.
                    var nextAdDef = FaeriesDefined.GetInstance().GetAdvancedDef(_faeriesInfo.faeriesId, 1);
                    _skillNameLabel.text = skillDef.name + " Lv."+skillDef.level;
                    if (adDef.addSkill != nextAdDef.addSkill && !_isDecompos)
                    {
                        _nextSkillLabel.gameObject.SetActive(true);
                        if (nextAdDef.addSkill == 0)
                        {
                            // When entry 1 grants no skill, the next skill level is shown as 0
                            // with the not-activated text.
                            _nextSkillLabel.text = "Lv." + 0;
                            _skillDesLabel.text = LangDefined.GetText("未激活技能");
                        }
                        else
                        {
                            var nextSkillDef = SkillDefined.GetInstance().GetSkillDefinition(nextAdDef.addSkill, 0);
                            if (SkillDesDefined.GetInstance().GetSkillDesDefintion(nextAdDef.addSkill) != null && nextSkillDef != null)
                            {
                                _skillDesLabel.text = nextSkillDef.des;
                                _nextSkillLabel.text = "Lv." + nextSkillDef.level;
                            }
                        }
                    }
                    else
                    {
                        // Used when the skill stays the same or the panel is in decompose mode.
                        // Only the current skill description is shown.
                        _nextSkillLabel.gameObject.SetActive(false);
                        _skillDesLabel.text = skillDes.des;
                    }
                }
            }
            else
            {
                _skill.SetActive(false);
            }
        }

        private void RefreshAttr()
        {
            var level = _faeriesInfo.level;
            uint nextLevel = 0;
            // Level L uses L-1 growth steps and next values use 0 steps. For example, base 100,
            // grow 10 and level 5 give 100 + 4*10 = 140 now and 100 next.
            if (level > 0)
            {
                level -= 1;
            }

            var def = _faeriesInfo.def;
            var adDef = _faeriesInfo.adDef;
            var nextAdDef = FaeriesDefined.GetInstance().GetAdvancedDef(_faeriesInfo.faeriesId, 1);
            var len = 0;
            Dictionary<AttributeDefinition, double> valueDic = new Dictionary<AttributeDefinition, double>();
            Dictionary<AttributeDefinition, double> nextDic = new Dictionary<AttributeDefinition, double>();
            if (def.baseAttr != null && def.baseAttrValue != null && def.baseAttrGrow != null)
            {
                len = Math.Min(def.baseAttr.Length, def.baseAttrValue.Length);
                len = Math.Min(len, def.baseAttrGrow.Length);
            }
            
            for (int i = 0; i < len; i++)
            {
                var defin = AttributeDefined.GetInstance().GetAttributeDefinition(def.baseAttr[i]);
                if (defin != null)
                {
                    ParseAddAttributeValue(valueDic, defin, def.baseAttrValue[i] + level * def.baseAttrGrow[i]);
                    if (!_isDecompos)
                    {
                        ParseAddAttributeValue(nextDic, defin, def.baseAttrValue[i] + nextLevel * def.baseAttrGrow[i]);
                    }
                }
            }
            
            // Current advanced bonuses are added only to the current values.
            len = 0;
            if (adDef.addAttr != null && adDef.addAttrValue != null)
            {
                len = Math.Min(adDef.addAttr.Length, adDef.addAttrValue.Length);
            }
            for (int i = 0; i < len; i++)
            {
                var defin = AttributeDefined.GetInstance().GetAttributeDefinition(adDef.addAttr[i]);
                if (defin != null)
                {
                    ParseAddAttributeValue(valueDic, defin, adDef.addAttrValue[i]);
                }
            }
            
            if (!_isDecompos)
            {
                // In rollback mode, bonuses from advanced entry 1 go into nextDic.
                len = 0;
                if (nextAdDef.addAttr != null && nextAdDef.addAttrValue != null)
                {
                    len = Math.Min(nextAdDef.addAttr.Length, nextAdDef.addAttrValue.Length);
                }

                for (int i = 0; i < len; i++)
                {
                    var defin = AttributeDefined.GetInstance().GetAttributeDefinition(nextAdDef.addAttr[i]);
                    if (defin != null)
                    {
                        ParseAddAttributeValue(nextDic, defin, nextAdDef.addAttrValue[i]);
                    }
                }
            }

            var index = 0;
            // Rows follow valueDic order, and attributes beyond the number of rows are not shown.
            // Multiplicative attributes are stored as 1 + bonus, so 1 is subtracted before
            // display.
            foreach (var pair in valueDic)
            {
                if (_attrList.Count > index)
                {
                    _attrList[index].gameObject.SetActive(true);
                    _attrList[index].text = pair.Key.typeName;
                    _valueList[index].text = AttributeDefined.GetInstance().GetShowValue(pair.Key,
                        string.IsNullOrEmpty(pair.Key.baseType) ? pair.Value : pair.Value - 1);
                    // A next value appears only for attributes that are also present in nextDic.
                    if (!_isDecompos && nextDic.TryGetValue(pair.Key, out var value))
                    {
                        _nextList[index].gameObject.SetActive(true);
                        _nextList[index].text = AttributeDefined.GetInstance().GetShowValue(pair.Key,
                            string.IsNullOrEmpty(pair.Key.baseType) ? value : value - 1);
                    }
                    else
                    {
                        _nextList[index].gameObject.SetActive(false);
                    }

                    index++;
                }
            }

            // Unused slots are hidden. Used slots are turned back on above, so a slot hidden once
            // shows again when needed.
            for (int i = index; i < _attrList.Count; i++)
            {
                _attrList[i].gameObject.SetActive(false);
            }
            
            _attr.Reposition();
        }
        
        private static void ParseAddAttributeValue(Dictionary<AttributeDefinition, double> dict, AttributeDefinition attrDef, double value)
        {
            if (attrDef != null)
            {
                // Attributes with a baseType compound. Bonuses 0.1 and 0.2 give 1.1 * 1.2 = 1.32,
                // which RefreshAttr displays as 0.32. Other attributes are summed.
                if (!string.IsNullOrEmpty(attrDef.baseType))
                {
                    if (dict.ContainsKey(attrDef))
                    {
                        dict[attrDef] *= (1 + value);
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
                        dict[attrDef] += value;
                    }
                    else
                    {
                        dict.Add(attrDef, value);
                    }
                }
            }
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Paired with the subscription in OnEnable so that the handler is not added twice
            // after the panel is re-enabled.
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
            
            if (_icon != null)
            {
                // The icon goes back to the pool and the field is nulled so that the next Init
                // fetches a new one.
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_okButton).onClick += OnOkClick;
        }
        
        private void OnOkClick(GameObject go)
        {
            if (_isDecompos)
            {
                // Senior faeries need confirmation. The request and the close happen in the alert
                // callback, and the early return keeps the panel open until then.
                if (_faeriesInfo.def.isSenior)
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("此仙灵为稀有仙灵，分解后无法复原，是否继续分解？"), (o) =>
                    {
                        FaeriesManager.ReqDecompose(new List<FaeriesInfo>(){_faeriesInfo});
                        UIManager.HideModule(HotfixUIModuleName.FaeriesBlackPanel, true);
                    });
                    return;
                }
                else
                {
                    FaeriesManager.ReqDecompose(new List<FaeriesInfo>(){_faeriesInfo});
                }
            }
            else
            {
                var decomposeDef = FaeriesDefined.GetInstance().GetDecomposeDef(_faeriesInfo.def.quality);
                if (decomposeDef != null)
                {
                    var len = 0;
                    if (decomposeDef.backCostId != null && decomposeDef.backCostNum != null)
                    {
                        len = Math.Min(decomposeDef.backCostId.Length, decomposeDef.backCostNum.Length);
                    }

                    for (int i = 0; i < len; i++)
                    {
                        // Each rollback cost is checked against the held count before anything is
                        // sent. One shortfall shows a tip and leaves the panel open.
                        if (ItemManager.GetItemCount(decomposeDef.backCostId[i]) <
                            decomposeDef.backCostNum[i])
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("消耗不足,无法回退"));
                            return;
                        }
                    }
                }
                
                if (_faeriesInfo.def.isSenior)
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("此仙灵为稀有仙灵，是否继续回退？"), (o) =>
                    {
                        FaeriesManager.ReqBlack(_faeriesInfo);
                        UIManager.HideModule(HotfixUIModuleName.FaeriesBlackPanel, true);
                    });
                    return;
                }
                else
                {
                    FaeriesManager.ReqBlack(_faeriesInfo);
                }
            }
            
            // Reached only when a non-senior request was sent directly.
            UIManager.HideModule(HotfixUIModuleName.FaeriesBlackPanel, true);
        }

        public override void Start()
        {
        }
    }
}
