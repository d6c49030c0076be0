// Stand-in for the client's ClothesExpDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ClothesExpDefined
    {
        private static ClothesExpDefined _instance;

        public static ClothesExpDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ClothesExpDefined();
            }
            return _instance;
        }
        // Level rows by star, in level order, as loaded.
        public Dictionary<byte, List<ClothesExpDefinition>> starDict = new Dictionary<byte, List<ClothesExpDefinition>>();

        List<ClothesExpDefinition> Levels(byte star)
        {
            return starDict.TryGetValue(star, out var list) ? list : new List<ClothesExpDefinition>();
        }

        public ClothesExpDefinition GetMaxDef(byte star)
        {
            List<ClothesExpDefinition> list = Levels(star);
            return list.Count > 0 ? list[list.Count - 1] : null;
        }

        public ClothesExpDefinition GetRobotExpDefByLevel(byte star, uint level)
        {
            return Levels(star).Find(d => d.level == level);
        }

        // The level a total exp reaches: the first row whose total it has not passed (the last row past them all).
        public ClothesExpDefinition GetSkinExpDefByExp(byte star, int totalExp)
        {
            return Levels(star).Find(d => d.totalExp > totalExp) ?? GetMaxDef(star);
        }
    }
}
