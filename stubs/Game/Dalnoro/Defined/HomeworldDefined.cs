// Stand-in for the client's HomeworldDefined: the home furniture, suits and levels. The config file names of the level,
// furniture, furniture level and furniture experience tables appear nowhere in src: LevelTable, FurnitureTable,
// FurnitureLevelTable and ExpTable are the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HomeworldDefined
    {
        public const string LevelTable = "homeLevel";
        public const string FurnitureTable = "homeFurniture";
        // A furniture's levels (its levelDefs): the rows of its furnitureId in level order.
        public const string FurnitureLevelTable = "homeFurnitureLevel";
        public const string ExpTable = "homeFurnitureExp";

        private static HomeworldDefined _instance;

        public static HomeworldDefined GetInstance()
        {
            return _instance ?? (_instance = new HomeworldDefined());
        }

        public List<HomeworldFurnitureDefintion> furnitureList = new List<HomeworldFurnitureDefintion>();
        public List<HomeworldFurnitureSuitDefintion> suitList = new List<HomeworldFurnitureSuitDefintion>();
        public Dictionary<uint, HomeworldFurnitureSuitGroupDefintion> suitGroupDict = new Dictionary<uint, HomeworldFurnitureSuitGroupDefintion>();
        // Home levels in order.
        public List<HomeworldLevelDefintion> levelList = new List<HomeworldLevelDefintion>();
        // Furniture experience rows by quality, index = level - 1 (the table's rows of a quality in level order).
        public Dictionary<uint, List<HomeworldFurnitrueExpDefintion>> expDict = new Dictionary<uint, List<HomeworldFurnitrueExpDefintion>>();

        public HomeworldFurnitureDefintion GetFurnitureDef(uint id)
        {
            return furnitureList.Find(p => p.id == id);
        }

        public List<HomeworldFurnitureDefintion> GetFurnitureDefList()
        {
            return furnitureList;
        }

        public HomeworldFurnitureSuitDefintion GetSuitDef(uint suitId)
        {
            return suitList.Find(p => p.id == suitId);
        }

        public HomeworldFurnitureSuitGroupDefintion GetSuitGroupDef(uint groupId)
        {
            return suitGroupDict.TryGetValue(groupId, out var def) ? def : null;
        }

        public void GetSuitItemDefs(uint suitId, List<HomeworldFurnitureDefintion> suitItems)
        {
            suitItems.AddRange(furnitureList.FindAll(p => p.suit == suitId));
        }

        public List<HomeworldLevelDefintion> GetLevelDefList()
        {
            return levelList;
        }

        public HomeworldLevelDefintion GetLevelDefine(int level)
        {
            return level >= 1 && level <= levelList.Count ? levelList[level - 1] : null;
        }

        // The highest level whose score the given score reaches.
        public HomeworldLevelDefintion GetCurLevelDefine(long score)
        {
            HomeworldLevelDefintion result = levelList.Count > 0 ? levelList[0] : null;
            for (int i = 0; i < levelList.Count; i++)
            {
                if (score >= levelList[i].score)
                {
                    result = levelList[i];
                }
            }
            return result;
        }

        public HomeworldFurnitrueExpDefintion GetExpDef(uint quality, uint level)
        {
            return expDict.TryGetValue(quality, out var list) && level >= 1 && level <= list.Count ? list[(int)level - 1] : null;
        }

        public string GetAttrShow(HomeworldFurnitureDefintion def, int level, bool withColor)
        {
            return string.Join("\n", GetAttrShowArray(def, level));
        }

        public string GetAttrShow(HomeworldFurnitureLevelDefinton def, bool withColor)
        {
            return def != null ? def.ToString() : string.Empty;
        }

        public string[] GetAttrShowArray(HomeworldFurnitureDefintion def, int level)
        {
            if (def == null || def.levelDefs == null || level < 1 || level > def.levelDefs.Count)
            {
                return new string[0];
            }
            return new[] { GetAttrShow(def.levelDefs[level - 1], false) };
        }

        public string GetAttrChangeShow(HomeworldFurnitureLevelDefinton cur, HomeworldFurnitureLevelDefinton next, bool withColor, string color)
        {
            return GetAttrShow(cur, false) + " > [" + color + "]" + GetAttrShow(next, false) + "[-]";
        }

        public string GetSuitAttrShow(HomeworldFurnitureSuitEffectDefintion effect)
        {
            return effect != null ? effect.param1 + " +" + effect.param2 : string.Empty;
        }

        public string GetSuitAttrShow(HomeworldFurnitureSuitDefintion suit, int index)
        {
            return suit != null && index >= 0 && index < suit.effects.Count ? GetSuitAttrShow(suit.effects[index]) : string.Empty;
        }

        public string GetSuitEffectAttrShow(HomeworldFurnitureSuitEffectDefintion effect)
        {
            return GetSuitAttrShow(effect);
        }
    }
}
