/*
 * Shows a faerie's stats before and after its current phase, side by side. Init takes a
 * FaeriesInfo and stores in _old the advanced definition for the phase one below. It then fills
 * the icon, name, level and level cap, and the attribute and skill rows. Awake has to run first,
 * because it finds the labels by child path and the refresh methods write into those lists by
 * index. RefreshAttr and RefresSkill both compare _old with the info's current adDef. OnDisable
 * hands the pooled icon back, so the next Init borrows a fresh one.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FaeriesBreachResultPanel : IGameHotFixPanelInterface
    {
        private CommonIcon _icon;
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private UILabel _nextLabel;
        /// <summary>
        /// These three lists run in parallel: index i in each belongs to the same attribute row
        /// under the Attr grid.
        /// </summary>
        private List<UILabel> _attrList = new List<UILabel>();
        private List<UILabel> _valueList = new List<UILabel>();
        private List<UILabel> _nextList = new List<UILabel>();
        private UIGrid _attr;
        private GameObject _skill;
        private IconLoad _skillIcon;
        private UILabel _skillNameLabel;
        private UILabel _skillDesLabel;
        private UILabel _skillNextLabel;

        /// <summary>
        /// Holds the advanced definition for phase minus one, cast to byte. It is the "before" side
        /// read by RefreshAttr and RefresSkill.
        /// </summary>
        private FaeriesAdvancedDefinition _old;
        private FaeriesInfo _faeriesInfo;

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _nextLabel = transform.Find("MaxLabel").GetComponent<UILabel>();

            _attr = transform.Find("Attr").GetComponent<UIGrid>();
            // Each child of the Attr grid is one row. The child is itself the attribute name
            // label, with ValueLabel and NextLabel beneath it. Rows that RefreshAttr does not fill
            // are hidden later.
            for (int i = 0; i < _attr.transform.childCount; i++)
            {
                var attr = _attr.transform.GetChild(i).GetComponent<UILabel>();
                _attrList.Add(attr);
                _valueList.Add(attr.transform.Find("ValueLabel").GetComponent<UILabel>());
                _nextList.Add(attr.transform.Find("NextLabel").GetComponent<UILabel>());
            }

            _skill = transform.Find("Skill").gameObject;
            _skillIcon = _skill.transform.Find("Icon").AddComponent<IconLoad>();
            _skillNameLabel = _skill.transform.Find("NameLabel").GetComponent<UILabel>();
            _skillDesLabel = _skill.transform.Find("DesLabel").GetComponent<UILabel>();
            _skillNextLabel = _skill.transform.Find("NextLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Everything below reads this FaeriesInfo.
            _faeriesInfo = obj as FaeriesInfo;
            // The icon is borrowed from the pool only while the panel is enabled. OnDisable drops
            // it and nulls the field, so reopening the panel fetches a new one here.
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
            }

            // This lookup must happen before RefreshAttr and RefresSkill, which both read _old.
            _old = FaeriesDefined.GetInstance().GetAdvancedDef(_faeriesInfo.faeriesId, (byte)(_faeriesInfo.phase - 1));
            HotCommonIcon.Init(_icon, _faeriesInfo);
            _nameLabel.text = _faeriesInfo.def.name;
            _levelLabel.text = _faeriesInfo.level.ToString();
            _nextLabel.text = this.GetMaxLevel().ToString();
            RefreshAttr();
            RefresSkill();
        }

        /// <summary>
        /// Returns the level cap for the current phase. If a next phase is defined, the cap is its
        /// advanceLevel; for example, at phase 2 with phase 3 advancing at 60, the label shows 60.
        /// Otherwise the cap is the level of the last entry in the exp table for this faerie's
        /// quality.
        /// </summary>
        private uint GetMaxLevel()
        {
            FaeriesAdvancedDefinition nextDef = FaeriesDefined.GetInstance().GetAdvancedDef(_faeriesInfo.faeriesId, (byte)(_faeriesInfo.phase + 1));
            if (nextDef == null)
            {
                List<FaeriesExpDefinition> expList = FaeriesDefined.GetInstance().GetExpDefList(_faeriesInfo.def.quality);
                return expList[expList.Count - 1].level;
            }
            return nextDef.advanceLevel;
        }

        /// <summary>
        /// 刷新所有属性
        /// </summary>
        private void RefreshAttr()
        {
            var baseDef = _faeriesInfo.def;
            var advancedDef = _faeriesInfo.adDef;
            var level = _faeriesInfo.level;
            // Growth is applied for level minus one, so level 1 shows the bare base value. Level 0
            // stays at 0 rather than going negative.
            if (level > 0)
            {
                level--;
            }

            var len = 0;
            // dict collects the "before" totals and nextDict the "after" totals. They receive
            // identical base values and differ only in the advanced bonuses added below.
            Dictionary<AttributeDefinition, double> dict = new Dictionary<AttributeDefinition, double>();
            Dictionary<AttributeDefinition, double> nextDict = new Dictionary<AttributeDefinition, double>();
            if (baseDef.baseAttr != null && baseDef.baseAttrValue != null && baseDef.baseAttrGrow != null)
            {
                // Only indices present in all three arrays are read, so arrays of uneven length
                // never index past the shortest one.
                len = Math.Min(baseDef.baseAttr.Length, baseDef.baseAttrValue.Length);
                len = Math.Min(len, baseDef.baseAttrGrow.Length);
            }

            for (int i = 0; i < len; i++)
            {
                var attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(baseDef.baseAttr[i]);
                if (attrDef != null)
                {
                    // Example: base 100, grow 5 and faerie level 10 give 100 + 9 * 5 = 145.
                    double value = (double)(baseDef.baseAttrValue[i] + (float)level * baseDef.baseAttrGrow[i]);
                    ParseAddAttributeValue(dict, attrDef, value);
                    ParseAddAttributeValue(nextDict, attrDef, value);
                }
            }

            len = 0;
            if (advancedDef.addAttr != null && advancedDef.addAttrValue != null)
            {
                len = Math.Min(advancedDef.addAttr.Length, advancedDef.addAttrValue.Length);
            }

            int oldLen = 0;
            // Gives the count of old-phase bonus entries, used below to pair old and new values by
            // index.
            if (_old.addAttr != null && _old.addAttrValue != null)
            {
                oldLen = Math.Min(_old.addAttr.Length, _old.addAttrValue.Length);
            }


            for (int i = 0; i < len; i++)
            {
                var attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(advancedDef.addAttr[i]);
                if (attrDef != null)
                {
                    // Bonuses are paired by index. The old value at i is added under the attribute
                    // id taken from the new phase's addAttr[i]. Indices that exist only in the new
                    // phase feed nextDict alone, so their rows show "0" as the current value.
                    if (i < oldLen)
                    {
                        ParseAddAttributeValue(dict, attrDef, _old.addAttrValue[i]);
                        ParseAddAttributeValue(nextDict, attrDef, advancedDef.addAttrValue[i]);
                    }
                    else
                    {
                        ParseAddAttributeValue(nextDict, attrDef, advancedDef.addAttrValue[i]);
                    }
                }
            }

            var idx = 0;
            // Rows are laid out in nextDict's enumeration order and stop once every label in
            // _attrList is used.
            foreach (var item in nextDict)
            {
                if (_attrList.Count > idx)
                {
                    _attrList[idx].gameObject.SetActive(true);
                    _attrList[idx].text = item.Key.typeName;
                    // Attributes with a baseType hold a multiplier such as 1.1, so 1 is subtracted
                    // to show the bonus itself (0.1). Flat attributes are shown as stored.
                    _nextList[idx].text = AttributeDefined.GetInstance().GetShowValue(item.Key,
                        string.IsNullOrEmpty(item.Key.baseType) ? item.Value : item.Value - 1);
                    double value;
                    if (dict.TryGetValue(item.Key, out value))
                    {
                        _valueList[idx].text = AttributeDefined.GetInstance().GetShowValue(item.Key,
                            string.IsNullOrEmpty(item.Key.baseType) ? value : value - 1);
                    }
                    else
                    {
                        _valueList[idx].text = "0";
                    }
                    idx++;
                }
            }

            // Extra attributes are appended after the regular rows only when FaeriesExDes returns
            // text. Each is labelled "name(exDes)", and its values are shown raw, not through the
            // multiplier form.
            string exDes = HotfixHeroUtil.FaeriesExDes(advancedDef);
            if(!string.IsNullOrEmpty(exDes))
            {
                len = 0;
                if (advancedDef.exAttr != null && advancedDef.exAttrValue != null)
                {
                    len = Math.Min(advancedDef.exAttr.Length, advancedDef.exAttrValue.Length);
                }

                oldLen = 0;
                if (_old.exAttr != null && _old.exAttrValue != null)
                {
                    oldLen = Math.Min(_old.exAttr.Length, _old.exAttrValue.Length);
                }

                for (int i = 0; i < len; i++)
                {
                    var attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(advancedDef.exAttr[i]);
                    if (attrDef != null && _attrList.Count > idx)
                    {
                        _attrList[idx].text = string.Format("{0}({1})", attrDef.typeName, exDes);
                        _attrList[idx].gameObject.SetActive(true);
                        _nextList[idx].text = AttributeDefined.GetInstance().GetShowValue(attrDef, advancedDef.exAttrValue[i]);
                        if (i < oldLen)
                        {
                            _valueList[idx].text = AttributeDefined.GetInstance().GetShowValue(attrDef, _old.exAttrValue[i]);
                        }
                        else
                        {
                            // New extra attributes with no old counterpart show an empty current
                            // value, unlike regular rows, which show "0".
                            _valueList[idx].text = string.Empty;
                        }
                        idx++;
                    }
                }
            }

            // Hides leftover rows from a previous Init. Reposition then closes the gaps the hidden
            // rows leave in the grid.
            for (int i = idx; i < _attrList.Count; i++)
            {
                _attrList[i].gameObject.SetActive(false);
            }

            _attr.Reposition();
        }

        /// <summary>
        /// Merges one value into a totals dictionary. Attributes with a baseType combine
        /// multiplicatively as (1 + value): 0.1 then 0.2 gives 1.1 * 1.2 = 1.32, later shown as
        /// 0.32. Other attributes add: 50 then 30 gives 80. A null attrDef is ignored.
        /// </summary>
        void ParseAddAttributeValue(Dictionary<AttributeDefinition, double> dict, AttributeDefinition attrDef, double value)
        {
            if (attrDef != null)
            {
                if (!string.IsNullOrEmpty(attrDef.baseType))
                {
                    if (dict.ContainsKey(attrDef))
                    {
                        dict[attrDef] *= (1 + value);
                    }
                    else
                    {
                        dict.Add(attrDef, (value + 1));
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



        /// <summary>
        /// Shows the skill granted by the current phase and hides the row when addSkill is 0.
        /// </summary>
        private void RefresSkill()
        {
            var advancedDef = _faeriesInfo.adDef;
            if (advancedDef.addSkill != 0)
            {
                _skill.SetActive(true);
                var def = SkillDefined.GetInstance().GetSkillDefinition(advancedDef.addSkill, 0);
                var desDef = SkillDesDefined.GetInstance().GetSkillDesDefintion(advancedDef.addSkill);
                if (def != null && desDef != null)
                {
                    _skillIcon.Init("Icon/Skill", def.iconId);
                    _skillDesLabel.text = desDef.des;
                    // When the previous phase granted a different nonzero skill, the row is
                    // treated as a level-up. With def.level 3, the name reads "Lv.2", the next
                    // label reads "Lv.3", and the description is the old skill's nextDes.
                    if (_old.addSkill != 0 && _old.addSkill != advancedDef.addSkill)
                    {
                        _skillNameLabel.text = def.name + " Lv." + (def.level-1);
                        _skillNextLabel.gameObject.SetActive(true);
                        _skillNextLabel.text = "Lv." + def.level;

                        var oldDesDef = SkillDesDefined.GetInstance().GetSkillDesDefintion(_old.addSkill);
                        if (oldDesDef != null)
                        {
                            _skillDesLabel.text = oldDesDef.nextDes;
                        }
                        else
                        {
                            _skillDesLabel.text = desDef.des;
                        }
                    }
                    else
                    {
                        _skillDesLabel.text = desDef.des;
                        _skillNextLabel.gameObject.SetActive(false);
                        _skillNameLabel.text = def.name + " Lv." + def.level;
                    }
                }             
            }
            else
            {
                _skill.SetActive(false);
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Returns the borrowed icon to the pool and clears the field, so Init fetches a new one
        /// next time.
        /// </summary>
        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
