/*
 * Shows the outcome of a level-up for one FaeriesInfo, with the old level beside the new level and
 * each attribute's value at both levels. Awake must run first, because it caches the attribute
 * rows from the children of the Attr grid. Init receives an object[] holding the info and the
 * previous level, binds the icon, the name and the two level labels, and then calls RefreshAttr.
 * RefreshAttr builds one attribute dictionary for the old level and one for the new level, merging
 * the fields through ParseAddAttributeValue. It writes one row per attribute, appends conditional
 * extra attributes, and hides the rows left over. OnDisable gives the pooled icon back, so the
 * next Init takes a new one.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Utils;
using Dalnoro.App;
using Dalnoro.App.Faeries;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
    public class FaeriesUpResultPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Pooled icon component, added lazily in Init; OnDisable returns it to the pool and nulls
        /// it, so the next Init adds a fresh one.
        /// </summary>
        private CommonIcon _icon;

        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private UILabel _nextLabel;

        private UIGrid _attr;
        /// <summary>
        /// Entry i of the three lists belongs to the i-th child of the grid, so the lists stay the
        /// same length and RefreshAttr indexes them together.
        /// </summary>
        private List<UILabel> _attrList = new List<UILabel>();
        private List<UILabel> _valueList = new List<UILabel>();
        private List<UILabel> _nextList = new List<UILabel>();

        private FaeriesInfo _faeriesInfo;
        private uint _oldLevel;

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _nextLabel = transform.Find("NextLabel").GetComponent<UILabel>();

            _attr = transform.Find("Attr").GetComponent<UIGrid>();
            // The grid's child count fixes how many attribute rows can ever be shown, and each
            // child needs ValueLabel and NextLabel children.
            for (int i = 0; i < _attr.transform.childCount; i++)
            {
                UILabel item = _attr.transform.GetChild(i).GetComponent<UILabel>();
                _attrList.Add(item);
                _valueList.Add(item.transform.Find("ValueLabel").GetComponent<UILabel>());
                _nextList.Add(item.transform.Find("NextLabel").GetComponent<UILabel>());
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Expects param[0] to be the FaeriesInfo and param[1] to be a boxed uint; unboxing any
            // other boxed type throws. Any other obj keeps the fields from the previous call.
            if (obj is object[])
            {
                object[] param = obj as object[];
                _faeriesInfo = param[0] as FaeriesInfo;
                _oldLevel = (uint)param[1];
            }

            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
            }
            HotCommonIcon.Init(_icon, _faeriesInfo);

            _nameLabel.text = _faeriesInfo.def.name;
            _levelLabel.text = "Lv." + _oldLevel.ToString();
            _nextLabel.text = "Lv." + _faeriesInfo.level.ToString();

            RefreshAttr();
        }

        private void RefreshAttr()
        {
            FaeriesDefinition def = _faeriesInfo.def;
            FaeriesAdvancedDefinition adDef = _faeriesInfo.adDef;

            uint level = _faeriesInfo.level;
            uint oldLevel = _oldLevel;
            // Growth counts from level 1, so level 1 adds no growth, and the guard keeps 0 at 0
            // instead of wrapping the uint. Example: with base 10 and grow 2, old level 3 gives
            // 10+2*2=14 and new level 4 gives 10+3*2=16.
            if (level > 0) level--;
            if (oldLevel > 0) oldLevel--;

            int count = 0;
            Dictionary<AttributeDefinition, double> dic = new Dictionary<AttributeDefinition, double>();
            Dictionary<AttributeDefinition, double> nextDic = new Dictionary<AttributeDefinition, double>();
            // Count is the shortest of the three arrays, so arrays of mismatched length are never
            // read past their end; if any array is null, no base attribute is added.
            if (def.baseAttr != null && def.baseAttrValue != null && def.baseAttrGrow != null)
            {
                count = Math.Min(def.baseAttr.Length, def.baseAttrValue.Length);
                count = Math.Min(count, def.baseAttrGrow.Length);
            }
            for (int i = 0; i < count; i++)
            {
                var attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.baseAttr[i]);
                if (attrDef != null)
                {
                    double value = def.baseAttrValue[i] + oldLevel * def.baseAttrGrow[i];
                    ParseAddAttributeValue(dic, attrDef, value);

                    double nextValue = def.baseAttrValue[i] + level * def.baseAttrGrow[i];
                    ParseAddAttributeValue(nextDic, attrDef, nextValue);
                }
            }

            count = 0;
            // Advanced bonuses come from the current adDef only and go into both dictionaries
            // alike, so they add the same amount to both columns.
            if (adDef.addAttr != null && adDef.addAttrValue != null)
            {
                count = Math.Min(adDef.addAttr.Length, adDef.addAttrValue.Length);
            }
            for (int i = 0; i < count; i++)
            {
                var attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(adDef.addAttr[i]);
                if (attrDef != null)
                {
                    double value = adDef.addAttrValue[i];
                    ParseAddAttributeValue(dic, attrDef, value);
                    ParseAddAttributeValue(nextDic, attrDef, value);
                }
            }

            int index = 0;
            // Entries past the last cached row are not shown.
            foreach (var item in dic)
            {
                if (_attrList.Count > index)
                {
                    _attrList[index].gameObject.SetActive(true);
                    _attrList[index].text = item.Key.typeName;
                    // Attributes with a baseType are stored as a product of (1+value), so 1 is
                    // subtracted for display. Example: 0.1 and 0.2 give 1.1*1.2=1.32, which is
                    // shown as 0.32.
                    _valueList[index].text = AttributeDefined.GetInstance().GetShowValue(item.Key,
                        string.IsNullOrEmpty(item.Key.baseType) ? item.Value : item.Value - 1);
                    if (nextDic.TryGetValue(item.Key, out double nextValue))
                    {
                        _nextList[index].text = AttributeDefined.GetInstance().GetShowValue(item.Key,
                            string.IsNullOrEmpty(item.Key.baseType) ? nextValue : nextValue - 1);
                    }
                    else
                    {
                        _nextList[index].text = _valueList[index].text;
                    }
                    index++;
                }
            }

            // Extra attributes appear only when the condition description is non-empty and rows
            // remain. Each label carries the description in parentheses, and both columns show the
            // same value.
            string attrConditionDesc = HotfixHeroUtil.FaeriesExDes(adDef);
            if (!string.IsNullOrEmpty(attrConditionDesc))
            {
                count = 0;
                if (adDef.exAttr != null && adDef.exAttrValue != null)
                {
                    count = Math.Min(adDef.exAttr.Length, adDef.exAttrValue.Length);
                }
                for (int i = 0; i < count; i++)
                {
                    var attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(adDef.exAttr[i]);
                    if (attrDef != null && _attrList.Count > index)
                    {
                        double value = adDef.exAttrValue[i];
                        _attrList[index].gameObject.SetActive(true);
                        _attrList[index].text = string.Format("{0}({1})", attrDef.typeName, attrConditionDesc);
                        _valueList[index].text = AttributeDefined.GetInstance().GetShowValue(attrDef, value);
                        _nextList[index].text = _valueList[index].text;

                        index++;
                    }
                }
            }

            // Rows switched on by an earlier call are hidden here if this call did not fill them.
            for (int i = index; i < _attrList.Count; i++)
            {
                _attrList[i].gameObject.SetActive(false);
            }

            // Lays the grid out again after rows were turned on or off, so the hidden rows leave
            // no gaps.
            _attr.Reposition();
        }

        /// <summary>
        /// Merges one value into dict. Attributes with a non-empty baseType combine by
        /// multiplication as (1+value) factors, and other attributes add. Example: a flat 5
        /// followed by a flat 3 gives 8, while ratios 0.1 and 0.2 give 1.32.
        /// </summary>
        private void ParseAddAttributeValue(Dictionary<AttributeDefinition, double> dict, AttributeDefinition attrDef, double value)
        {
            if (attrDef == null)
            {
                return;
            }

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

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Gives the icon back to the object pool.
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
