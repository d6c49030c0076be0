/*
 * Extends DuplicateChangeFightingPanel: each ReplaceFunction method takes the place of the
 * same-named panel method, first calls the matching __Hotfix_ field, then adds its own work. Awake
 * resizes the fixed drop icons and attaches a second drop list under NextFirstDropList. RefreshUI
 * later fetches that list with GetComponent, so Awake must have run first. RefreshUI fills the
 * regular list with non-empty, de-duplicated drops plus activity drops, writes per-minute income
 * labels, fills the first-clear list, then updates the boss countdown. OnEnable and OnDisable keep
 * the static panel reference that RefreshBoss uses to find the Hero model.
 */
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.Item;
using Dalnoro.Enums;
using Dalnoro.App.User;
using Dalnoro.Module;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using wxb;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DuplicateChangeFightingPanel))]
    class HotDuplicateChangeFightingPanel
    {
        /// <summary>
        /// Set while the panel is enabled and null after OnDisable; RefreshBoss reads Hero from
        /// this field rather than from its source argument.
        /// </summary>
        private static DuplicateChangeFightingPanel panel;
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_RefreshUI;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        /// <summary>
        /// One shared comparer instance, used by Distinct in RefreshUI to collapse drop definitions
        /// it treats as equal.
        /// </summary>
        private static DuplicateDropPreviewBasePanel.DropItemComparer _dropComparer = new DuplicateDropPreviewBasePanel.DropItemComparer();



        [ReplaceFunction]
        public static void Awake(DuplicateChangeFightingPanel source)
        {
            __Hotfix_Awake.Invoke(source);
            var fixDropList = (DuplicateFixDropList)source.GetPrivateField("_fixDropList");
            fixDropList.SetIconSize(64,64);
            // AddComponent runs on every Awake call; RefreshUI relies on finding this component
            // with GetComponent under the same path.
            var nextFirstDropList = source.transform.Find("NextFirstDropList").AddComponent<DuplicateFixDropList>();
            nextFirstDropList.itemObject = source.transform.GetComponent<PrefabMount>().GetGameObject("randomDropItem");
            nextFirstDropList.SetIconSize(64,64);
        }

        [ReplaceFunction]
        public static void OnEnable(DuplicateChangeFightingPanel source)
        {
            __Hotfix_OnEnable.Invoke(source);
            panel = source;
        }

        [ReplaceFunction]
        public static void OnDisable(DuplicateChangeFightingPanel source)
        {
            __Hotfix_OnDisable.Invoke(source);
            panel = null;
        }

        [ReplaceFunction]
        protected static void RefreshUI(DuplicateChangeFightingPanel source)
        {
            __Hotfix_RefreshUI.Invoke(source);
            var def = (LevelDefinition)source.GetPrivateField("_def");

            List<DropDefinition> defines = new List<DropDefinition>();
            List<DropDefinition> firstDropDefines = new List<DropDefinition>();

            if (def.drops != null)
            {
                for (var i = 0; i < def.drops.Length; i++)
                {
                    // Each drop id in the level can expand into several definitions, so the list
                    // is built by appending every expansion in order.
                    defines.AddRange(DropDefined.GetInstance().GetDropDefinitionList(def.drops[i]));
                }
            }

            //获取活动掉落
            source.CallPrivateMethod(typeof(DuplicateDropPreviewBasePanel), "AddActivityDropList", defines);

            // Filtering comes after AddActivityDropList, so empty entries added by activity drops
            // are removed too, and before Distinct so they never count as duplicates.
            defines = defines.FindAll(FilterDropItems);
            defines = defines.Distinct(_dropComparer).ToList();

            var fixDropList = (DuplicateFixDropList)source.GetPrivateField("_fixDropList");
            fixDropList.InitListWithCache(defines);
            // The list items exist only after InitListWithCache, so the FirstPass marker can be
            // hidden only at this point; regular drops never show it.
            SetFirstPassItem(fixDropList,false);

            //收集数量增加
            double vipAdd = 0;
            VIPDefinition vipDefinition = VIPDefined.GetInstance().GetVIPDefinition(UserManager.vipLevel);
            if (vipDefinition != null)
            {
                vipAdd = vipDefinition.dropAddRatio;
            }
            List<IconLabel> _iconLabels = (List<IconLabel>)source.GetPrivateField("_iconLabels");
            for ( int i = 0;i < _iconLabels.Count;++i)
            {
                IconLabel label = _iconLabels[i];
                // Labels and income entries are matched by index; labels beyond the income count
                // are hidden.
                if (i < def.income.Count )
                {
                    label.gameObject.SetActive(true);
                    // Rate per minute, rounded up: count*60*(1+vipAdd+ratio)/dropTime. For example
                    // count 5, vipAdd 0.5, ratio 0, dropTime 40 gives 450/40 = 11.25, shown as
                    // "12/m".
                    var value = Mathf.CeilToInt((float)(def.income[i].count*60*(vipAdd+1+DuplicateManager.adventureHandler.GetDropInfoRatio(def.income[i]))/def.dropTime));
                    label.Init(def.income[i].type,def.income[i].id,string.Format("{0}/m",value),40);
                }
                else
                {
                    label.gameObject.SetActive(false);
                }
            }

            if (def.firstDrops != null)
            {
                for (var i = 0; i < def.firstDrops.Length; i++)
                {
                    firstDropDefines.AddRange(DropDefined.GetInstance().GetDropDefinitionList(def.firstDrops[i]));
                }
            }

            var nextFirstDropList =  source.transform.Find("NextFirstDropList").GetComponent<DuplicateFixDropList>();
            nextFirstDropList.InitListWithCache(firstDropDefines);
            // Only the first-clear list shows the FirstPass marker on its items.
            SetFirstPassItem(nextFirstDropList,true);

            RefreshBoss(source);

        }

        /// <summary>
        /// Predicate for FindAll that keeps a drop only when it is not marked empty.
        /// </summary>
        protected static bool FilterDropItems(DropDefinition def)
        {
            return !def.isEmpty;
        }

        /// <summary>
        /// Takes the first level in the current section's list, in list order, whose id is at least
        /// the current fight id and whose bossId is non-zero. The label shows how many ids remain,
        /// e.g. current 12 and boss level 15 gives "3"; a boss on the current level gives "0". With
        /// no match, the label and model are left as they were.
        /// </summary>
        private static void RefreshBoss(DuplicateChangeFightingPanel source)
        {     
             var fightDef = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
             var defList = DuplicateDefined.GetInstance().GetLevelDefinitionList(fightDef.sectionId,(byte)DuplicateType.Act);
             LevelDefinition def = null;
             for (int i = 0; i < defList.Count; i++)
             {
                 var tempDef = defList[i];
                 if (fightDef.id <= tempDef.id && tempDef.bossId != 0)
                 {
                     def = tempDef;
                     break;
                 }
             }

             if (def != null)
             {
                 var label = source.transform.Find("BossLevel/NumberLabel").GetComponent<UILabel>();
                 label.text = (def.id - fightDef.id).ToString();
                 var model = panel.transform.Find("Hero").GetComponent<UIModelView>();
                 // A UIModelView is added only when Hero has none, so later refreshes reuse the
                 // same component.
                 if (model == null)
                 {
                     model = panel.transform.Find("Hero").gameObject.AddComponent<UIModelView>();
                 }
                 model.InitNew(def.bossId, (byte)PilotLoadType.Role, 90, null, null, "idle");
             }
        }

        /// <summary>
        /// Every item in the list must have a FirstPass child; isFirst sets all of them to the same
        /// visibility.
        /// </summary>
        private static void SetFirstPassItem(DuplicateFixDropList dropList , bool isFirst)
        {
            var items = dropList.GetItems();
            for (int i = 0; i < items.Count ; i++)
            {
                var item = items[i];
                item.transform.Find("FirstPass").gameObject.SetActive(isFirst);
            }
        }
    }
}
