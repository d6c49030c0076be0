/*
 * Replaces RefreshSkill on the hero advancement panel to preview a skill unlocked by the next
 * advancement step. It compares the skill open index for the current and the next advancement
 * value. It shows the first rank skill whose index falls between them, and otherwise hides the
 * skill item's Panel and LevelLabel children.
 */
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroAdvancedUpPanel))]
    class HotHeroAdvancedUpPanel
    {
        [ReplaceFunction]
        static void RefreshSkill(HeroAdvancedUpPanel source)
        {
            HeroAdvancedUpSkillItem skillItem = ClassPrivateTool.GetPrivateField(source, "_skillItem") as HeroAdvancedUpSkillItem;
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo") as HeroInfo;
            bool spec = false;

            int before = ProjectDefined.GetInstance().GetSkillOpenIndexAdvanced(_heroInfo.advanced);
            // The cast to byte wraps, so an advanced value of 255 looks up 0.
            int after = ProjectDefined.GetInstance().GetSkillOpenIndexAdvanced((byte)(_heroInfo.advanced + 1));

            if (after > before)
            {
                for (int i = 0; i < _heroInfo.rankDef.skillList.Count; i++)
                {
                    HeroRankSkillDefinition rankSkillDef = _heroInfo.rankDef.skillList[i];

                    // Accepts indices in the range (before, after]; for example, before 2 and
                    // after 4 accept index 3 or 4. Only the first match in skillList is used.
                    if (rankSkillDef.index > before && rankSkillDef.index <= after)
                    {
                        SkillDefinition _def = SkillDefined.GetInstance().GetSkillDefinition(rankSkillDef.skillId, _heroInfo.skinId);

                        // A missing definition ends the search with spec still false, so later
                        // matches are not tried.
                        if (_def == null)
                        {
                            break;
                        }

                        spec = true;

                        skillItem.gameObject.SetActive(true);
                        skillItem.Init(_def, 100);

                        break;
                    }
                }
            }

            skillItem.transform.Find("Panel").gameObject.SetActive(spec);
            if (!spec)
            {
                skillItem.transform.Find("LevelLabel").gameObject.SetActive(false);
            }
        }
    }
}
