/*
 * Shows the attribute bonuses of the current skill list as rows of name, value and bar. Awake
 * caches the three widgets of each Grid child in index-aligned lists; RefreshUI turns
 * HeroPathDreamManager.SkillList into an attribute table, and GetHeroProDes fills row i from the
 * i-th EternalNightmareBuffDefinition by reading that definition's attribute from the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class SkillAttrGroup : IGameHotFixItemInterface
    {
        private UIGrid _grid;
        List<UILabel> _attrNumList = new List<UILabel>();
        List<UILabel> _attrNameList = new List<UILabel>();
        List<UIProgressBar> _barList = new List<UIProgressBar>();
        private uint[] _skillIds;

        public override void Awake()
        {
            _grid = this.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();

            // Every Grid child must contain ValueLabel, NameLabel and Bar, or the lookup throws
            // and the three lists fall out of step.
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                UnityEngine.Transform t = _grid.transform.GetChild(i);
                _attrNumList.Add(t.Find("ValueLabel").GetComponent<UILabel>());
                _attrNameList.Add(t.Find("NameLabel").GetComponent<UILabel>());
                _barList.Add(t.Find("Bar").GetComponent<UIProgressBar>());
            }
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

        public void RefreshUI()
        {
            var attrTable = HeroPathDreamManager.ParseSkillToAttr(HeroPathDreamManager.SkillList);
            GetHeroProDes(_attrNameList, _attrNumList, attrTable);
        }

        private void GetHeroProDes(List<UILabel> nameList, List<UILabel> valueList,
            Qingame.Collections.DoubleTable fightAttribute)
        {
            List<EternalNightmareBuffDefinition> buffDefs = EternalNightmareBuffDefined.GetInstance().list;

            // Rows past the end of the definition list are hidden; definitions past the last row
            // are not shown.
            for (int i = 0; i < valueList.Count; i++)
            {
                if (i < buffDefs.Count)
                {
                    valueList[i].gameObject.SetActive(true);
                    nameList[i].gameObject.SetActive(true);
                    EternalNightmareBuffDefinition def = buffDefs[i];

                    var attrVal = fightAttribute.GetValue(def.attribute);

                    string attrValStr = null;
                    // The value is a fraction shown as a whole percent: 0.134 becomes 13.4, rounds
                    // to 13 and shows "13%"; Math.Round sends halves to the even number, so 0.125
                    // shows "12%".
                    attrValStr = Math.Round((attrVal * 100)).ToString() + "%";

                    nameList[i].text = def.name;
                    valueList[i].text = attrValStr;
                    // The bar takes the unscaled fraction, so 0.134 fills it to 0.134.
                    _barList[i].value = (float) attrVal;
                }
                else
                {
                    valueList[i].gameObject.SetActive(false);
                    nameList[i].gameObject.SetActive(false);
                    _barList[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
