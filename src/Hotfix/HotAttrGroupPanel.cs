/*
 * Supplies Awake and RefreshUI for AttrGroupPanel. Awake collects the name label and the value
 * label of each row under Scroll View/Grid, and RefreshUI fills those labels from an attribute
 * table. Value labels go into the panel's private _attrNumList and name labels into the static
 * _nameList, both in grid-child order, so their indices line up. RefreshUI uses the panel's
 * _dataTable when it has one; otherwise it builds a pooled UnitParam from the hero and derives the
 * table from that. Awake has to run first, because it is the only place that fills the label
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils.Pool;
using Dalnoro.App.Unit;
using Dalnoro.App.FairArena;
using Dalnoro.App.Property;
using Dalnoro.Module;
using Dalnoro.App.UI;
using Dalnoro.App.Guild;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(AttrGroupPanel))]
    class HotAttrGroupPanel
    {
        // 适配5列属性排序
        [ReplaceFunction]
        protected static void Awake(AttrGroupPanel source)
        {
            // Runs BasePanel's BaseAwake through ClassPrivateTool before the panel's own setup.
            ClassPrivateTool.CallPrivateMethod(source, typeof(BasePanel), "BaseAwake");
            source.maskClickClose = true;
            // 各属性Label
            var attrNumList = ClassPrivateTool.GetPrivateField(source, "_attrNumList") as List<UILabel>; ;
            var grid = source.transform.Find("Scroll View/Grid").transform;

            // _nameList is static and shared by every panel instance, so it is cleared here;
            // _attrNumList is only appended to.
            _nameList.Clear();
            for (int i = 0; i < grid.childCount; i++)
            {
                // Each row needs ValueLabel and NameLabel children, and both are added at the same
                // index i.
                Transform item = grid.transform.GetChild(i);
                attrNumList.Add(item.Find("ValueLabel").GetComponent<UILabel>());
                _nameList.Add(item.Find("NameLabel").GetComponent<UILabel>());
            }
        }
        
        // 适配5列属性排序、属性帮助按钮事件
        [ReplaceFunction]
        static void RefreshUI(AttrGroupPanel panel)
        {
            var heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as HeroInfo;
            var dataTable = ClassPrivateTool.GetPrivateField(panel, "_dataTable") as Qingame.Collections.DoubleTable;
            var attrNumList = ClassPrivateTool.GetPrivateField(panel, "_attrNumList") as List<UILabel>;
            var grid = panel.transform.Find("Scroll View/Grid").transform;
            // The HelpButton handler is assigned again on every refresh and replaces any earlier
            // one.
            UIEventListener.Get(panel.transform.Find("HelpButton")).onClick = ClickHelp;
            Qingame.Collections.DoubleTable  _localDataTable = null;
            if (dataTable != null)
                _localDataTable = dataTable;
            else
            {
                UnitParam ap = PoolCache.GetObject<UnitParam>();
                // An active hero uses its own full attributes. A hero whose FairArena pass data is
                // "1" takes FairArenaManager's param, so the pooled object goes back to the pool
                // first. Any other hero is built from its definition, rank and level.
                if (heroInfo.isActive)
                    CreateUnitParam.CreateMyUnitParamAllAttr(ap, heroInfo);
                else if (heroInfo.passHotData.TryGetValue("FairArena",out string hotParamValue)&&hotParamValue=="1")
                {
                    PoolCache.PutObject(ap);
                    ap= FairArenaManager.NewUnitParam(heroInfo);
                }
                else
                    CreateUnitParam.CreateUnitParamAfferent(ap, heroInfo.unitId, heroInfo.definition, heroInfo.rankDef, heroInfo.rankDef.dataDefinition, heroInfo.level,
                    heroInfo.rank, heroInfo.advanced, null);
                // ap goes back to the pool right after the fixed attribute table is built from it.
                _localDataTable = UnitAttributeUtil.CreateFixedAttribute(ap);
                PoolCache.PutObject(ap);
            }
            // Names and values are written by index into the two aligned label lists.
            HeroUtil.GetHeroProDes(_nameList, attrNumList, HeroUtil.heroShow, _localDataTable);
        }
        // 新增查看属性帮助信息按钮
        static void ClickHelp(GameObject go)
        {
            UIManager.ShowModule("HeroAttrDesPanel");
        }
        static List<UILabel> _nameList = new List<UILabel>();
    }
}
