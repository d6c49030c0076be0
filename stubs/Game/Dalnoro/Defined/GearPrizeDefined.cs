// Stand-in for the client's GearPrizeDefined: the gear-level prize table, by prize id.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GearPrizeDefined
    {
        public const uint FirstPrize = 1;
        public const uint RankPrize = 2;

        private static readonly GearPrizeDefined _instance = new GearPrizeDefined();

        public List<GearPrizeDefinition> list = new List<GearPrizeDefinition>();

        public static GearPrizeDefined GetInstance()
        {
            return _instance;
        }

        public List<GearPrizeDefinition> GetListById(uint id)
        {
            return list.FindAll(p => p.id == id);
        }

        public static string GetPrizeTypeName(uint type)
        {
            return type == FirstPrize ? "FirstPrize" : type == RankPrize ? "RankPrize" : type.ToString();
        }
    }
}
