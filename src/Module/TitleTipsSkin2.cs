/*
 * Sums the attributes granted by every owned title or honor and lists the totals, one row per
 * attribute type. Init turns its argument into a customization type byte, sets a localized heading
 * for the TITLE or HONOR case and calls RefreshUI. Any other type is ignored. RefreshUI grows or
 * shrinks the background with the number of attributes. GetWidth and GetHeight report the outer
 * bound plus 20.
 */
namespace Dalnoro.Module
{
    using UnityEngine;
    using Dalnoro.Hotfix;
    using Dalnoro.App.UI;
    using System;
    using System.Collections.Generic;
    using Dalnoro.App.Loader;
    using Dalnoro.Defined;
    using Dalnoro.Enums;
    using Dalnoro.App.Property;
    public class TitleTipsSkin2 :  IGameHotFixTipsSkinInterface
    {
        private UIGrid _titleGroup;
        private UILabel _titleLabel;
        private UIPanel _panel;
        private List<UILabel> _nameLabels = new List<UILabel>();
        private List<UILabel> _valueLabels = new List<UILabel>();
        private UILabel _desLabel;
        private UIWidget _bg1;
        /// <summary>
        /// Running totals keyed by attribute type name. They are cleared at the start of each
        /// RefreshUI.
        /// </summary>
        Dictionary<string, double> attrValue = new Dictionary<string, double>();
        UIWidget _bound;
        Transform _noLabel;
        public override void Awake()
        {
            _panel = transform.GetComponentInParent<UIPanel>();
            _bound = transform.Find("Bg").GetComponent<UIWidget>();
            _bg1 = _bound.transform.Find("Bg").GetComponent<UIWidget>();
            _titleGroup = _bound.transform.Find("TitleGroup").GetComponent<UIGrid>();
            _titleLabel = _bound.transform.Find("TitleLabel").GetComponent<UILabel>();
            for (int i = 0; i < _titleGroup.transform.childCount; i++)
            {
                var attrLabel = _titleGroup.transform.Find("AttrLabel" + i);
                if (attrLabel != null)
                {
                    _nameLabels.Add(attrLabel.GetComponent<UILabel>());
                    _valueLabels.Add(attrLabel.Find("ValueLabel").GetComponent<UILabel>());
                }
            }
            _noLabel = transform.Find("Bg/NoLabel");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Convert.ToByte accepts a boxed number of any numeric type, so callers can pass the
            // enum value as an int or a byte. A null argument becomes 0.
            byte  cType = Convert.ToByte(obj);
            if (cType == (byte)CustomizeShowType.TITLE)
            {
                _titleLabel.text = LangDefined.GetText("称号属性");
                RefreshUI(cType);
            }
            else if(cType==(byte)CustomizeShowType.HONOR)
            {
                _titleLabel.text = LangDefined.GetText("荣誉属性");
                RefreshUI(cType);
            }
            
        }

        /// <summary>
        /// Collects only entries whose item the player owns at least one of and whose attribute
        /// lists parse to the same length. Values of the same type are added together. For example,
        /// one title giving x=10 and another giving x=5 produce a single row showing 15.
        /// </summary>
        public void RefreshUI(byte customType)
        {
            attrValue.Clear();
            var customDatas = CustomizeShowDefined.GetInstance().GetList((CustomizeShowType)customType);
            foreach (var item in customDatas)
            {
                if (ItemManager.GetItemCount(item.itemId) > 0 && item.passHotData.TryGetValue("attrTypes", out string attrTypes) && item.passHotData.TryGetValue("attrValues", out string attrValues))
                {
                    var attrTypesArr = attrTypes.ToStringArray(',');
                    var attrValuesArr = attrValues.ToDoubleArray(',');
                    if (attrTypesArr != null && attrValuesArr != null && attrTypesArr.Length == attrValuesArr.Length)
                    {
                        for (int i = 0; i < attrTypesArr.Length; i++)
                        {
                            if (attrValue.ContainsKey(attrTypesArr[i]))
                            {
                                attrValue[attrTypesArr[i]] += attrValuesArr[i];
                            }
                            else
                            {
                                attrValue[attrTypesArr[i]] = attrValuesArr[i];
                            }
                        }
                    }
                }
            }
            int rowIndex = 0;
            foreach (var item in attrValue)
            {
                // When there are more attribute types than rows in the prefab, the extra types are
                // not shown.
                if (rowIndex >= _nameLabels.Count)
                {
                    break;
                }
                UILabel nl = _nameLabels[rowIndex];
                nl.gameObject.SetActive(true);
                var attr = AttributeDefined.GetInstance().GetAttributeDefinition(item.Key);
                // An unknown attribute type fills no row and does not advance rowIndex, so the
                // next type takes that row.
                if (attr != null)
                {
                    nl.text = attr.typeName;
                    if (rowIndex < _nameLabels.Count)
                    {
                        _valueLabels[rowIndex].text = AttributeDefined.GetInstance().GetShowValue(attr, attrValue[item.Key]);
                    }
                    rowIndex++;
                }
            }
            // The height is a fixed 145 plus one grid cell per summed attribute. For example, with
            // a cell height of 30 and 3 attributes, both widgets become 235 high.
            _bg1.height = (int)(145 + _titleGroup.cellHeight*attrValue.Count);
            _bound.height= (int)(145 + _titleGroup.cellHeight * attrValue.Count);
            for (int j = attrValue.Count; j < _nameLabels.Count; j++)
            {
                _nameLabels[j].gameObject.SetActive(false);
            }
            if (_noLabel!=null)
            {
                // The fallback label appears only when no owned item grants any attribute.
                _noLabel.gameObject.SetActive(attrValue.Count <= 0);
            }
            _titleGroup.Reposition();
        }

        public override int GetWidth()
        {
            if (_bg1 != null)
            {
                return _bound.width+20;
            }
            return 20;
        }
        public override int GetHeight()
        {
            if (_bg1 != null)
            {
                return _bound.height + 20;
            }
            return 20;
        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
