/*
 * Holds three homeworld tables (garden levels, faery rows keyed by item and shop entries), each
 * read from its own config stream. GetInstance creates the singleton once, then on every call
 * tries the houseGarden, houseFaeries and houseMerchant streams in turn. Each stream that is found
 * replaces its list, and a missing one leaves that list as it was last loaded. The lookup methods
 * scan these lists linearly, and each row class builds one row from a BS2Info node by column name.
 */
using Qingame.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dalnoro.Defined {
    public class HomeworldFarmDefined
    {
        public const string houseGarden = "houseGarden";

        public const string houseMerchant = "houseMerchant";
        public const string houseFaeries = "houseFaeries";
        public List<HomeworldGardenDefintion> gardenDefines = new List<HomeworldGardenDefintion>();
        public List<HomeworldFearyDefintion> faeryDefines = new List<HomeworldFearyDefintion>();
        public List<HomeworldShopDefintion> shopDefines = new List<HomeworldShopDefintion>();

        private static HomeworldFarmDefined _instance;
        public static HomeworldFarmDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HomeworldFarmDefined();
            }
            byte[] bytes;
            string xml;

            // The bytes and xml locals are reused for all three lookups, and each branch uses them
            // only after its own lookup has succeeded.
            if (DefinedManager.TryByteStream2(houseGarden, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }

                _instance.Initialize(bytes);
            }

            if (DefinedManager.TryByteStream2(houseFaeries, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }

                _instance.InitializeFaeries(bytes);
            }

            if (DefinedManager.TryByteStream2(houseMerchant, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }

                _instance.InitializeShop(bytes);
            }
            



            return _instance;
        }

        /// <summary>
        /// Returns the first row whose level matches, or null when no row has that level.
        /// </summary>
        public HomeworldGardenDefintion GetGardenDefine(uint level)
        {
            foreach (var def in gardenDefines)
            {
                if (def.level == level)
                {
                    return def;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the last loaded row, which is the top level only if the table lists levels in
        /// ascending order. Enumerable.Last throws InvalidOperationException when the list is
        /// empty.
        /// </summary>
        public HomeworldGardenDefintion GetMaxDef()
        {
            return gardenDefines.Last();
        }

        /// <summary>
        /// Matches on itemId. List.Find returns null when no faery row uses that item.
        /// </summary>
        public HomeworldFearyDefintion GetSeedDef(uint itemID)
        {
            return faeryDefines.Find(p=>p.itemId==itemID);
        }


        /// <summary>
        /// Loads the garden table. InitializeFaeries and InitializeShop follow the same
        /// clear-then-append pattern for their own lists.
        /// </summary>
        private void Initialize(byte[] bytes)
        {
            gardenDefines.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                gardenDefines.Add(HomeworldGardenDefintion.Create(info, info.nodeList[i]));
            }
        }

        private void InitializeFaeries(byte[] bytes)
        {
            faeryDefines.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                faeryDefines.Add(HomeworldFearyDefintion.Create(info, info.nodeList[i]));
            }
        }

        /// <summary>
        /// Finds the first shop row with this awardId, or null when none matches.
        /// </summary>
        public HomeworldShopDefintion GetShopDefByAwardId(uint awardId)
        {
            return shopDefines.Find(p => p.awardId == awardId);
        }

        private void InitializeShop(byte[] bytes)
        {
            shopDefines.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                shopDefines.Add(HomeworldShopDefintion.Create(info, info.nodeList[i]));
            }
        }


    }

    public class HomeworldGardenDefintion
    {
        public uint level;                       
        public uint exp;                       
        public uint cultivatePlace;                      
        public uint showPlace;                        
        public static HomeworldGardenDefintion Create(BS2Info bS2Info, int[] node)
        {
            HomeworldGardenDefintion def = new HomeworldGardenDefintion();

            string text;
            // The success flag from TryGetValue is discarded, so every column is converted whether
            // or not the node has it. All three row classes in this file follow this pattern.
            _ = bS2Info.TryGetValue(node, "level", out text);
            def.level = text.ToUInt32();

            _ = bS2Info.TryGetValue(node, "exp", out text);
            def.exp = text.ToUInt32();

            _ = bS2Info.TryGetValue(node, "cultivatePlace", out text);
            def.cultivatePlace = text.ToUInt32();

            _ = bS2Info.TryGetValue(node, "showPlace", out text);
            def.showPlace = text.ToUInt32();

            return def;
        }

    }

    public class HomeworldFearyDefintion
    {
        public uint itemId;                   
        public uint type;                       
        public uint modelId1;
        public uint modelId2;
        public long matureTime;
        public uint gardenExp;
        public uint faeriesExp;
        public static HomeworldFearyDefintion Create(BS2Info bS2Info, int[] node)

        {
            HomeworldFearyDefintion def = new HomeworldFearyDefintion();

            string text;
            _ = bS2Info.TryGetValue(node, "itemId", out text);
            def.itemId = text.ToUInt32();

            _ = bS2Info.TryGetValue(node, "type", out text);
            def.type = text.ToUInt32();

            _ = bS2Info.TryGetValue(node, "modelId1", out text);
            def.modelId1 = text.ToUInt32();

            _ = bS2Info.TryGetValue(node, "modelId2", out text);
            def.modelId2 = text.ToUInt32();
            //酿制花的显示进度和成熟计时的浮空字幕
            _ = bS2Info.TryGetValue(node, "gardenExp", out text);
            def.gardenExp = text.ToUInt32();
            //孵化精灵显示进度
            _ = bS2Info.TryGetValue(node, "faeriesExp", out text);
            def.faeriesExp = text.ToUInt32();

            // matureTime is read as a 64-bit value, unlike the other columns, which are all
            // unsigned 32-bit.
            _ = bS2Info.TryGetValue(node, "matureTime", out text);
            def.matureTime = text.ToLong();
            return def;
        }

    }

    /// <summary>
    /// One shop row. weight and isRare are stored as read, and no weighting or selection happens in
    /// this class.
    /// </summary>
    public class HomeworldShopDefintion
    {
        public uint id;                      
        public uint type;                       
        public uint position;                       
        public uint awardId;   
       
        public uint weight;                        
        public bool isRare;                        

        public static HomeworldShopDefintion Create(BS2Info bS2Info, int[] node)

        {
            HomeworldShopDefintion def = new HomeworldShopDefintion();

            string text;
            _ = bS2Info.TryGetValue(node, "id", out text);
            def.id = text.ToUInt32();

            _ = bS2Info.TryGetValue(node, "type", out text);
            def.type = text.ToUInt32();

            _ = bS2Info.TryGetValue(node, "position", out text);
            def.position = text.ToUInt32();

            _ = bS2Info.TryGetValue(node, "awardId", out text);
            def.awardId = text.ToUInt32();

            _ = bS2Info.TryGetValue(node, "weight", out text);
            def.weight = text.ToUInt32();

            _ = bS2Info.TryGetValue(node, "isRare", out text);
            // Any nonzero number marks the entry rare: 0 gives false, while 1 or 2 gives true.
            def.isRare = text.ToUInt32()!=0;
            return def;
        }

    }


}
