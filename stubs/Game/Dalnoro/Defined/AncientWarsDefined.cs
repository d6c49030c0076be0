// Stand-in for the client's AncientWarsDefined: the ancient wars areas, buffs, prizes and camps.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AncientWarsDefined
    {
        public const uint AncientWarsTotems = 1;
        public const uint AncientWarsSmallBoss = 2;
        public const uint AncientWarsMine = 3;
        public const uint AncientWarsBoss = 4;
        public const uint TotemsBuff = 1;
        public const uint SignBuff = 2;
        public const uint PrizeBossHurt = 1;
        public const uint PrizeMine = 2;
        public const uint PrizeTotems = 3;
        public const uint PrizeHonor = 4;
        public const uint PrizeRank = 5;
        public const uint PrizeBoss = 6;

        private static AncientWarsDefined _instance;

        public static AncientWarsDefined GetInstance()
        {
            return _instance ?? (_instance = new AncientWarsDefined());
        }

        // Areas by camp, index = area index.
        public Dictionary<byte, List<AncientWarsDefinition>> dict = new Dictionary<byte, List<AncientWarsDefinition>>();
        // Buffs by buff type, then by id.
        public Dictionary<uint, Dictionary<uint, AncientWarsBuffDefinition>> buffDict = new Dictionary<uint, Dictionary<uint, AncientWarsBuffDefinition>>();
        // Prize rows by prize type, then by prize id.
        public Dictionary<uint, Dictionary<uint, List<AncientWarsPrizeDefinition>>> prizeDict = new Dictionary<uint, Dictionary<uint, List<AncientWarsPrizeDefinition>>>();
        public Dictionary<uint, AncientWarsDefinition> campDict = new Dictionary<uint, AncientWarsDefinition>();

        // The boss of this camp whose id is index (callers cache it and compare its id with index).
        public AncientWarsDefinition GetDef(uint camp, uint index)
        {
            return dict.TryGetValue((byte)camp, out var list) ? list.Find(p => p.id == index) : null;
        }

        public AncientWarsDefinition GetDeByType(uint camp, uint type)
        {
            return dict.TryGetValue((byte)camp, out var list) ? list.Find(p => p.type == type) : null;
        }

        public List<AncientWarsBuffDefinition> GetBuffListDef(uint buffType)
        {
            return buffDict.TryGetValue(buffType, out var buffs) ? new List<AncientWarsBuffDefinition>(buffs.Values) : new List<AncientWarsBuffDefinition>();
        }

        public AncientWarsBuffDefinition GetBuffDef(uint buffType, uint id)
        {
            return buffDict.TryGetValue(buffType, out var buffs) && buffs.TryGetValue(id, out var def) ? def : null;
        }

        public List<AncientWarsPrizeDefinition> GetPrizeDefAllList(uint prizeType)
        {
            List<AncientWarsPrizeDefinition> result = new List<AncientWarsPrizeDefinition>();
            if (prizeDict.TryGetValue(prizeType, out var prizes))
            {
                foreach (var list in prizes.Values)
                {
                    result.AddRange(list);
                }
            }
            return result;
        }

        public List<AncientWarsPrizeDefinition> GetPrizeDefList(uint prizeType, uint prizeId)
        {
            return prizeDict.TryGetValue(prizeType, out var prizes) && prizes.TryGetValue(prizeId, out var list) ? list : new List<AncientWarsPrizeDefinition>();
        }

        public AncientWarsPrizeDefinition GetPrizeDef(uint prizeType, uint prizeId)
        {
            List<AncientWarsPrizeDefinition> list = GetPrizeDefList(prizeType, prizeId);
            return list.Count > 0 ? list[0] : null;
        }

        public AncientWarsDefinition GetCampDef(uint camp)
        {
            return campDict.TryGetValue(camp, out var def) ? def : null;
        }
    }
}
