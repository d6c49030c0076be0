/*
 * Adapts the formation-setting screen to per-slot saved formations. Each slot's formation is
 * fetched from FightManager.formationHandler by a key built from the fight way and the slot.
 * Heroes, pets and fight power for that formation are resolved through HotfixHeroManager,
 * PetNewManager and FormationsSettingUtil.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using XLua;

namespace Dalnoro.Module
{
    public class ImmortalArrayFormationSetting : FormationsSettingOpenParm
    {
        private List<FightSettingInfo> temps = new List<FightSettingInfo>();

        public override HeroInfo GetHeroByUid(uint uid)
        {
            return HotfixHeroManager.GetCanFightHeroByUid(uid);
        }

        public override long GetFightPower(FightSettingInfo formation)
        {
            return FormationsSettingUtil.GetFightPowerCommon(formation);
        }

        public override FightSettingInfo GetFormation(int index)
        {
            // The formation key is fightWayType plus the slot index. For example, fight way 115
            // and slot 2 read the formation stored under 117.
            return FightManager.formationHandler.GetFormation(fightParam.fightWayType + index);
        }

        public override List<HeroInfo> GetHeroList(FightSettingInfo info)
        {
            List<HeroInfo> heroes = new List<HeroInfo>();
            // Walks the positions in order. Empty positions (uid 0) and uids with no fightable
            // hero are skipped, so the result can be shorter than info.list and holds no gaps.
            for (int i = 0; i < info.list.Count; i++)
            {
                FightPositionInfo cur = info.list[i];
                if (cur.uid != 0)
                {
                    HeroInfo hero = GetHeroByUid(cur.uid);
                    if (hero != null)
                    {
                        heroes.Add(hero);
                    }
                }
            }
            return heroes;
        }

        public override PetNewInfo GetPetByUid(uint uid)
        {
            return PetNewManager.GetPetInfoByUid(uid);
        }
    }
}
