/*
 * After the replaced Init, sets a section's progress bar and percentage label from the last level
 * that can be fought at the given difficulty. The bar is full for earlier sections and empty for
 * later ones or when no such level exists. Inside the current section it shows a fraction.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(WorldMapSectionItem))]
    class HotWorldMapSectionItem
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        public static void Init(WorldMapSectionItem source, SectionDefinition def, byte difficulty)
        {
            __Hotfix_Init.Invoke(source, def, difficulty);
            UIProgressBar mapTabBar = source.transform.Find("ProgressBar").GetComponent<UIProgressBar>();
            UILabel proText = mapTabBar.transform.Find("Label").GetComponent<UILabel>();
            LevelDefinition lastLevelDef = DuplicateManager.adventureHandler.GetLastCanFightLevelDefinition(difficulty);
            if (lastLevelDef == null)
            {
                mapTabBar.value = 0;
                proText.text = LangDefined.GetText("0%");
            }
            else
            {
                if (lastLevelDef.sectionId > def.id)
                {
                    mapTabBar.value = 1;
                    proText.text = LangDefined.GetText("100%");
                }
                else if (lastLevelDef.sectionId < def.id)
                {
                    mapTabBar.value = 0;
                    proText.text = LangDefined.GetText("0%");
                }
                else
                {
                    // Inside the current section, the levels before the last fightable one count
                    // as done. With level id 6 and a maximum of 10, (6 - 1) / 10 = 0.5, and the
                    // label shows 50% because the 0% format multiplies by 100.
                    uint maxLevel = DuplicateDefined.GetInstance().GetMaxLevelId(def.id, def.difficulty);
                    var value = ((float)lastLevelDef.id - 1) / maxLevel;
                    mapTabBar.value = value;
                    proText.text = string.Format("{0:0%}", (value));
                }
            }
        }
    }
}
