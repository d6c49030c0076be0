/*
 * Fills a fixed set of skill icon slots, one per Grid child found at Awake. Init shows an icon and
 * registers a click tip for each skill id that has a definition, hides the unused slots and
 * repositions the grid. OnDisable unregisters the tips, so they return only after Init runs again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class EquipAttrSkillShow : IGameHotFixItemInterface
    {
        UIGrid _grid;
        List<IconLoad> _iconList = new List<IconLoad>();

        public override void Awake()
        {
            this._grid = transform.Find("Grid").GetComponent<UIGrid>();
            // The number of slots is fixed by the grid's child count at Awake.
            for (int i = 0; i < this._grid.transform.childCount; i++)
            {
                this._iconList.Add(this._grid.transform.GetChild(i).AddComponent<IconLoad>());
            }
        }
        public void Init(List<uint> skillList)
        {
            int index = 0;
            for (int i = 0; i < skillList.Count; i++)
            {
                SkillDefinition skillDef = SkillDefined.GetInstance().GetSkillDefinition(skillList[i]);
                // Unknown ids use no slot, and skills beyond the slot count are dropped. Example:
                // 4 ids with 1 unknown and 5 slots shows 3 icons and hides 2.
                if (skillDef != null && index < _iconList.Count)
                {
                    var icon = this._iconList[index];
                    icon.gameObject.SetActive(true);
                    icon.Init("Icon/Skill", skillDef.iconId);
                    TipsManager.RegisterClick("SkillTipsSkin", icon.gameObject, 2, skillDef);
                    index++;
                }
            }
            for (int j = index; j < this._iconList.Count; j++)
            {
                this._iconList[j].gameObject.SetActive(false);
            }
            _grid.Reposition();
        }

        public override void OnDestory()
        {

        }
        public override void OnDisable()
        {
            for (int i = 0; i < this._iconList.Count; i++)
            {
                TipsManager.UnRegister(this._iconList[i].gameObject);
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
