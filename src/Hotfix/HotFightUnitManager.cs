/*
 * Replaces FightUnitManager.GetFightUnitSkinId so pets with a nonzero showId display that id. Any
 * other unit uses its own skinId, a null unit yields 0, and skillId is never read.
 */
using Dalnoro.App.Fight;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame;
using Qingame.Utils;
using wxb;
using UnityEngine;

// 换皮战斗功能挂靠
namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Fight.FightUnitManager))]
    class HotFightUnitManager
    {
        [ReplaceFunction]
        public static uint GetFightUnitSkinId(uint skillId, FightUnitMobile unit)
        {
            if (unit == null)
            {
                return 0;
            }
            if (unit is FightPetMobile)
            {
                FightPetMobile fightPet = unit as FightPetMobile;
                // A showId of 0 counts as unset and falls through to the pet's own skinId.
                if (fightPet != null && fightPet.petInfo != null && fightPet.petInfo.showId != 0)
                {
                    return fightPet.petInfo.showId;
                }
            }            
            return unit.skinId;
        }
    }
}
