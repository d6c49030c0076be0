// Stand-in for the client's FightUnitManager: keeps what it is given and hands it back.
using System;
using System.Collections.Generic;
using Dalnoro;
using Dalnoro.App.Unit;

namespace Dalnoro.App.Fight
{
    public class FightUnitManager
    {
        public static uint GetFightUnitSkinId(uint skillId, FightUnitMobile unit)
        {
            return unit != null ? unit.skinId : 0u;
        }
        public static void AddToFight(FightHeroMobile unit)
        {
            if (unit != null && !list.Contains(unit))
            {
                list.Add(unit);
            }
        }
        public static float BasicProportion;
        public static void Clear()
        {
            list.Clear();
        }
        public static FightUnitMobile GetUnitByPlace(int cellIndex)
        {
            return list.Find(p => p != null && p.cellIndex == cellIndex);
        }
        public static List<FightUnitMobile> list = new List<FightUnitMobile>();
        public static event Action<FightUnitMobile> OnAIStateInvoke;
        public static event Action<FightLogInfo> OnUnitCreate;
        public static event Action<FightHpChangeInfo> OnUnitHurt;
        public static event Action<FightBaseMobile> OnUnitOrderChange;
        public static float scalingRatio;
    }
}
