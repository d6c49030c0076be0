/*
 * Supplies formation data for the three-team arena screen by overriding the base setting's
 * lookups. GetFormation uses fightParam.fightWayType to choose between the current three-team
 * handler's FightWayType_A_YuQin and FightWayType_B_ShangQin lists. It then loads the formation
 * for the requested slot from FightManager's formation handler. Hero and pet lookups and fight
 * power go to the hero, pet and FormationsSettingUtil helpers.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    public class ThreeArenaFormationSetting : FormationsSettingOpenParm
    {
        
        public override long GetFightPower(FightSettingInfo info)
        {
            return FormationsSettingUtil.GetFightPowerCommon(info);
        }
        public override FightSettingInfo GetFormation(int i)
        {
            // The first entry of each list identifies the mode, and a fightWayType matching
            // neither returns null. fightParam must be set before this is called.
            if (fightParam.fightWayType == ThroneNewManager.curThreeHandler.FightWayType_A_YuQin[0])
            {
                return GetYuqinFormation(i);
            }
            else if (fightParam.fightWayType == ThroneNewManager.curThreeHandler.FightWayType_B_ShangQin[0])
            {
                return GetShangQinFormation(i);
            }
            return null;
        }

        public static FightSettingInfo GetYuqinFormation(int idx)
        {
            // Slots whose hero can no longer fight are emptied in place by zeroing uid and unitId,
            // so the returned formation names only fighting heroes.
            FightSettingInfo formation = FightManager.formationHandler.GetFormation(ThroneNewManager.curThreeHandler.FightWayType_A_YuQin[idx]);
            if (formation != null && formation.list != null)
            {
                foreach (FightPositionInfo item in formation.list)
                {
                    if (HotfixHeroManager.GetCanFightHeroByUid(item.uid) == null)
                    {
                        item.uid = 0;
                        item.unitId = 0;
                    }
                }
            }
            return formation;
        }
        public static FightSettingInfo GetShangQinFormation(int idx)
        {
            FightSettingInfo formation = FightManager.formationHandler.GetFormation(ThroneNewManager.curThreeHandler.FightWayType_B_ShangQin[idx]);
            if (formation != null && formation.list != null)
            {
                foreach (FightPositionInfo item in formation.list)
                {
                    if (HotfixHeroManager.GetCanFightHeroByUid(item.uid) == null)
                    {
                        item.uid = 0;
                        item.unitId = 0;
                    }
                }
            }
            return formation;
        }
        public override HeroInfo GetHeroByUid(uint uid)
        {
            return HotfixHeroManager.GetCanFightHeroByUid(uid);
        }

        /// <summary>
        /// Collects the heroes of occupied slots in list order, skipping uid 0 and uids with no
        /// fighting hero. ThroneArenaFormationItem passes this list to its aura item.
        /// </summary>
        public override List<HeroInfo> GetHeroList(FightSettingInfo info)
        {
            List<HeroInfo> heroList = new List<HeroInfo>();
            for (int i = 0; i < info.list.Count; i++)
            {
                FightPositionInfo p = info.list[i];
                if (p.uid != 0)
                {
                    HeroInfo hero = GetHeroByUid(p.uid);
                    if (hero != null)
                    {
                        heroList.Add(hero);
                    }
                }
            }
            return heroList;
        }

        public override PetNewInfo GetPetByUid(uint uid)
        {
            return PetNewManager.GetPetInfoByUid(uid);
        }
    }
}
