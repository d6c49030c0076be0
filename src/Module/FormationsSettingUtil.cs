/*
 * Computes a formation's total fight power by summing the power of each placed hero that can still
 * fight. The formation's first pet, if any, is attached to each hero while its power is read.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    public class FormationsSettingUtil
    {
        public static int GetFightPowerCommon(FightSettingInfo info)
        {
            List<HeroInfo> heroList = new List<HeroInfo>();
            int fightValue = 0;
            if (info != null)
            {
                PetNewInfo pet = null;
                if (info.petList.Count > 0)
                {
                    pet = PetNewManager.GetPetInfoByUid(info.petList[0].uid);
                }
                for (int i = 0; i < info.list.Count; i++)
                {
                    FightPositionInfo position = info.list[i];
                    if (position.uid != 0)
                    {
                        HeroInfo hero = HotfixHeroManager.GetCanFightHeroByUid(position.uid);
                        if (hero != null)
                        {
                            if (pet != null)
                            {
                                // The "Pet" key stays in passHotData only around the fightPower
                                // read and is removed right after, so the hero object does not
                                // keep it.
                                hero.passHotData["Pet"] = pet.uid.ToString();
                            }
                            fightValue += hero.fightPower;
                            if (pet != null)
                            {
                                hero.passHotData.Remove("Pet");
                            }
                            heroList.Add(hero);
                        }
                    }
                }
            }
            // A null info gives 0. For example, heroes of 1200 and 800 power give 2000; empty
            // slots (uid 0) and heroes that can't fight add nothing.
            return fightValue; 
        }
    }
}
