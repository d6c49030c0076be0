/*
 * Sets the damage-statistics row name after the row's own Init runs. The name comes from the hero,
 * else the pet's definition, else is left empty. Before that, a zero max is raised to one.
 */
using UnityEngine;

using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App;
using Dalnoro.App.Duplicate;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.App.Fight;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.DamageStatisticsItem))]
    public static class HotDamageStatisticsItem
    {
        private static wxb.Hotfix __Hotfix_Init;

        //局部函数替换 Init
        [wxb.ReplaceFunction]
        public static void Init(Dalnoro.Module.DamageStatisticsItem source, FightUnitInfo heroInfo, FightPetInfo petInfo, long value, long max, long exValue)
        {
            // Ensures the row's own Init never receives a zero max; e.g. value 0 and max 0 arrive
            // as 0 and 1.
            if (max == 0)
            {
                max = 1;
            }

            __Hotfix_Init.Invoke(source, heroInfo, petInfo, value, max, exValue);

            Transform label = source.transform.Find("NameLabel");
            if (label != null)
            {
                UILabel name = label.GetComponent<UILabel>();
                if (heroInfo != null)
                {
                    name.text = heroInfo.heroInfo.name;
                }
                else if (petInfo != null)
                {
                    // If the pet definition is missing, the label keeps whatever text the row's
                    // own Init set.
                    Dalnoro.Defined.NewPetDefinition def = Dalnoro.Defined.PetUpgradeDefined.GetInstance().GetPetDefinitionById(petInfo.petInfo.petId);
                    if (def != null)
                    {
                        name.text = def.name;
                    }
                }
                else
                {
                    name.text = string.Empty;
                }
            }
        }
    }
}
