/*
 * Replaces two members of the fight-setting aura item. RefreshUI runs the original body through
 * __Hotfix_RefreshUI and then unregisters tips from the item's game object. GetNum counts the
 * non-null heroes of a lineup per camp and returns the aura definitions the lineup satisfies,
 * keeping one per group.
 */
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.FightSettingAuraItem))]
    class HotFightSettingAuraItem
    {
        /// <summary>
        /// Holds the original RefreshUI, which the replacement invokes before doing its own step.
        /// </summary>
        static wxb.Hotfix __Hotfix_RefreshUI;

        /// <summary>
        /// The parameter type matches the replaced class; the body only uses gameObject and
        /// passes source to the original.
        /// </summary>
        [ReplaceFunction]
        static void RefreshUI(Dalnoro.Module.FightSettingAuraItem source, List<Dalnoro.Defined.AuraDefinition> defList)
        {
            __Hotfix_RefreshUI.Invoke(source, defList);
            // Runs after the original body, so it acts on whatever state that body left on the
            // object.
            App.UI.TipsManager.UnRegister(source.gameObject);
        }

        [ReplaceFunction]
        public static List<Dalnoro.Defined.AuraDefinition> GetNum(List<Dalnoro.App.Property.HeroInfo> unitList)
        {
            int currentStage = -1;
            var dicCamp = new Dictionary<byte, int>();
            int maxCamp = 0;
            int unitCount = 0;
            List<AuraDefinition> result = new List<AuraDefinition>();
            
            // Null slots are not counted by camp, nor in unitCount checked below against allNum.
            for (int i = 0; i < unitList.Count; i++)
            {
                Dalnoro.App.Property.HeroInfo unit = unitList[i];
                if (unit != null)
                {
                    unitCount++;
                    if (dicCamp.ContainsKey(unit.definition.camp))
                        dicCamp[unit.definition.camp]++;
                    else
                    {
                        dicCamp[unit.definition.camp] = 1;
                        // maxCamp counts distinct camps, so it grows only when a camp is first
                        // seen.
                        maxCamp++;
                    }
                }
            }


            List<AuraDefinition> definitions = AuraDefined.GetInstance().list;
            for (int i = 0; i < definitions.Count; ++i)
            {
                AuraDefinition aDef = definitions[i];
                bool effect = false;
                // A definition needing more distinct camps than are present, or more heroes than
                // unitCount, is rejected up front. Otherwise each needCamp[j] must have at least
                // needNum[j] heroes. For example, with needCamp {1,2} and needNum {2,1}, camps
                // 1,1,2 pass while 1,2,2 fail. An empty needCamp passes on allNum alone.
                if (aDef.needCamp.Length <= maxCamp && aDef.allNum <= unitCount)
                {
                    effect = true;
                    for (int j = 0; j < aDef.needCamp.Length; j++)
                    {
                        if (!dicCamp.ContainsKey(aDef.needCamp[j]) || dicCamp[aDef.needCamp[j]] < aDef.needNum[j])
                        {
                            effect = false;
                            break;
                        }
                    }
                }
                
                
                if (currentStage != aDef.group)
                {
                    currentStage = aDef.group;
                }
                if (effect)
                {
                    bool isAdd = false;
                    if (result.Count == 0)
                    {
                        isAdd = true;
                    }
                    else
                    {
                        // A satisfied definition replaces the same-group entry only if its id is
                        // larger, so each group keeps its highest satisfied id. A replacement is
                        // appended at the end, which moves that group later in the list.
                        AuraDefinition upDef = result.Find((AuraDefinition def) =>
                        {
                            return def.group == aDef.group;
                        });
                        if (upDef != null)
                        {
                            if (upDef.id < aDef.id)
                            {
                                result.Remove(upDef);
                                isAdd = true;
                            }
                        }
                        else
                        {
                            isAdd = true;
                        }
                    }
                    if (isAdd)
                    {
                        result.Add(aDef);
                    }
                }
            }

            return result;
        }
    }
}
