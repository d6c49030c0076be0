/*
 * Loads the plant level table into a shared instance and answers lookups by level number or by
 * experience. GetInstance reloads the table from DefinedManager on every call, preferring XML text
 * when present. Each row carries the experience value and counts tied to one level.
 */
using System.Collections.Generic;
using Qingame;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class PlantLevelDefined
    {
        private const string plantLevel = "plantLevel";

        private static PlantLevelDefined _instance;
        /// <summary>
        /// Reloads on every call when DefinedManager has the table; Initialize clears the list
        /// first, so rows are replaced rather than duplicated.
        /// </summary>
        public static PlantLevelDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new PlantLevelDefined();
            }
            byte[] bytes;
            string xml;
            if (DefinedManager.TryByteStream2(plantLevel, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }
                _instance.Initialize(bytes);
            }
            return _instance;
        }

        /// <summary>
        /// Level rows kept in table order; the experience lookup depends on that order.
        /// </summary>
        private List<PlantLevelDefinition> _levelList = new List<PlantLevelDefinition>();

        public PlantLevelDefined()
        {
        }

        private void Initialize(byte[] bytes)
        {
            _levelList.Clear();
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                int[] node = bs2.nodeList[i];
                PlantLevelDefinition def = PlantLevelDefinition.Create(bs2, node);
                _levelList.Add(def);
            }
            bs2.Clear();
        }

        /// <summary>
        /// Linear search returning the first row with that level, or null.
        /// </summary>
        public PlantLevelDefinition GetLevelDef(uint level)
        {
            return _levelList.Find(delegate(PlantLevelDefinition p)
            {
                return p.level == level;
            });
        }

        /// <summary>
        /// Returns the lowest-index row whose exp is at least the given value. Scanning backwards
        /// and overwriting found leaves the earliest match. Example: rows with exp 100, 300 and 600
        /// and exp = 250 return the 300 row. When no row qualifies it falls back to the first row,
        /// so the list must not be empty then.
        /// </summary>
        public PlantLevelDefinition GetLevelDefByExp(long exp)
        {
            PlantLevelDefinition found = null;
            for(int i = _levelList.Count - 1; i >= 0; i--)
            {
                PlantLevelDefinition def = _levelList[i];
                if(def.exp >= exp)
                {
                    found = def;
                }
            }
            return found ?? _levelList[0];
        }
    }

    public class PlantLevelDefinition
    {
        public uint level;
        public long exp;
        public int landNum;
        public int dealNum;
        /// <summary>
        /// Parallel arrays split from comma lists; entries at the same index belong together.
        /// </summary>
        public uint[] defendItemIds;
        public uint[] defendItemNums;

        public static PlantLevelDefinition Create(BS2Info bS2Info, int[] node)
        {
            PlantLevelDefinition def = new PlantLevelDefinition();
            string str;
            bS2Info.TryGetValue(node, "level", out str);
            def.level = str.ToUInt32();

            bS2Info.TryGetValue(node, "exp", out str);
            def.exp = str.ToLong();

            bS2Info.TryGetValue(node, "landNum", out str);
            def.landNum = str.ToInt32();

            bS2Info.TryGetValue(node, "dealNum", out str);
            def.dealNum = str.ToInt32();

            bS2Info.TryGetValue(node, "defendItemIds", out str);
            def.defendItemIds = str.ToUintArray(',');

            bS2Info.TryGetValue(node, "defendItemNums", out str);
            def.defendItemNums = str.ToUintArray(',');

            return def;
        }
    }
}
