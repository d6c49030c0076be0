// Stand-in for the client's FaeriesDefined: the faerie table, its levels, advances and decomposes.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FaeriesDefined
    {
        private static FaeriesDefined _instance;

        public static FaeriesDefined GetInstance()
        {
            return _instance ?? (_instance = new FaeriesDefined());
        }

        public List<FaeriesDefinition> list = new List<FaeriesDefinition>();
        // Experience rows by quality, index = level - 1.
        public Dictionary<uint, List<FaeriesExpDefinition>> expDict = new Dictionary<uint, List<FaeriesExpDefinition>>();
        // Advance rows by faerie id, index = phase.
        public Dictionary<uint, List<FaeriesAdvancedDefinition>> advancedDict = new Dictionary<uint, List<FaeriesAdvancedDefinition>>();
        public Dictionary<uint, FaeriesDecomposeDefinition> decomposeDict = new Dictionary<uint, FaeriesDecomposeDefinition>();
        // Experience needed for each level by quality, index = level - 1.
        public Dictionary<uint, List<uint>> levelExp = new Dictionary<uint, List<uint>>();

        public FaeriesDefinition GetFaeriesDef(uint id)
        {
            return list.Find(p => p.id == id);
        }

        public List<FaeriesExpDefinition> GetExpDefList(uint quality)
        {
            return expDict.TryGetValue(quality, out var result) ? result : new List<FaeriesExpDefinition>();
        }

        public FaeriesExpDefinition GetExpDef(uint quality, uint level)
        {
            List<FaeriesExpDefinition> rows = GetExpDefList(quality);
            return level >= 1 && level <= rows.Count ? rows[(int)level - 1] : null;
        }

        public List<FaeriesAdvancedDefinition> GetAdvancedDefList(uint faeriesId)
        {
            return advancedDict.TryGetValue(faeriesId, out var result) ? result : new List<FaeriesAdvancedDefinition>();
        }

        public FaeriesAdvancedDefinition GetAdvancedDef(uint faeriesId, uint phase)
        {
            return GetAdvancedDefList(faeriesId).Find(p => p.phase == phase);
        }

        public FaeriesDecomposeDefinition GetDecomposeDef(uint quality)
        {
            return decomposeDict.TryGetValue(quality, out var def) ? def : null;
        }

        // The experience needed to reach the level from level 1.
        // The items of every experience row below the level, summed by item id.
        public FaeriesLevelCost GetLevelCostAll(uint quality, uint level)
        {
            FaeriesLevelCost cost = new FaeriesLevelCost();
            List<FaeriesExpDefinition> rows = GetExpDefList(quality);
            for (int i = 0; i < rows.Count && i < level - 1; i++)
            {
                FaeriesExpDefinition row = rows[i];
                for (int j = 0; j < row.needItem.Length && j < row.needNum.Length; j++)
                {
                    cost.def.costItemDict.TryGetValue(row.needItem[j], out uint have);
                    cost.def.costItemDict[row.needItem[j]] = have + (uint)row.needNum[j];
                }
            }
            return cost;
        }

        public uint GetLevelByExp(uint quality, long exp)
        {
            uint level = 1;
            if (levelExp.TryGetValue(quality, out var rows))
            {
                long sum = 0;
                foreach (uint need in rows)
                {
                    sum += need;
                    if (exp < sum)
                    {
                        break;
                    }
                    level++;
                }
            }
            return level;
        }
    }
}
