/*
 * Lazily builds one shared instance holding four lists of config records (buffs, shop entries,
 * enemies and hero rows) and answers lookups over them. GetInstance fetches each named table's
 * bytes through DefinedManager.TryByteStream2. It hands those bytes to a per-table Initialize
 * method, which parses them with ConfigUtil.ByteStreamToInfo2 and turns each node into a record
 * through that record class's Create. A table whose fetch fails leaves its list empty, so lookups
 * on it find nothing. Every lookup is a linear scan in table order.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.UI;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    public class HeroPathPVEDefined
    {
        /// <summary>
        /// Table names passed to DefinedManager.TryByteStream2 in GetInstance, one per list below.
        /// </summary>
        public const string buff = "newMysteryPathBuff";
        public const string enemy = "newMysteryPathEnemy";
        public const string hero = "newMysteryPathHero";
        public const string shop = "newMysteryPathShop";

        /// <summary>
        /// These public lists are the shared state of the single instance. Each list is filled by
        /// its Initialize method during the first GetInstance call.
        /// </summary>
        public List<HeroPathPVEBuffDefiniton> _buffList = new List<HeroPathPVEBuffDefiniton>();
        public List<HeroPathPVEHeroDefiniton> _heroList = new List<HeroPathPVEHeroDefiniton>();
        public List<HeroPathPVEShopDefiniton> _shopList = new List<HeroPathPVEShopDefiniton>();
        /// <summary>
        /// Holds enemy rows, read by GetEnemeyDef.
        /// </summary>
        public List<HeroPathPVEEnemyDefiniton> _enemey = new List<HeroPathPVEEnemyDefiniton>();

        /// <summary>
        /// Null until the first GetInstance call; nothing here resets it afterwards.
        /// </summary>
        static HeroPathPVEDefined _instance;

        /// <summary>
        /// Turns a buff's effectLimit byte into localized scope text for values 1 to 3. Any other
        /// value, including 0, gives an empty string.
        /// </summary>
        public string GetBuffLimitDes(byte value)
        {
            switch (value)
            {
                case 1: return LangDefined.GetText("全程生效");
                case 2: return LangDefined.GetText("仅在本层生效");
                case 3: return LangDefined.GetText("仅在第三层生效");
                default : return "";
            }
        }

        public static HeroPathPVEDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HeroPathPVEDefined();
                byte[] bytes;
                string path;
                if (DefinedManager.TryByteStream2(buff, out bytes, out path))
                {
                    // When the fetch also returns a path, the bytes are rebuilt from that XML
                    // file, so the path wins over the returned bytes. The same rule applies to all
                    // four tables.
                    if (!string.IsNullOrEmpty(path))
                    {
                        bytes = ConfigUtil.XmlToByteStream2(path);
                    }
                    // Runs only when the fetch succeeded; otherwise _buffList stays empty.
                    _instance.InitializeBuff(bytes);
                }
                if (DefinedManager.TryByteStream2(shop, out bytes, out path))
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        bytes = ConfigUtil.XmlToByteStream2(path);
                    }
                    _instance.InitializeShop(bytes);
                }
                if (DefinedManager.TryByteStream2(enemy, out bytes, out path))
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        bytes = ConfigUtil.XmlToByteStream2(path);
                    }
                    _instance.InitializeEnemy(bytes);
                }
                if (DefinedManager.TryByteStream2(hero, out bytes, out path))
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        bytes = ConfigUtil.XmlToByteStream2(path);
                    }
                    _instance.InitializeHero(bytes);
                }
            }
            return _instance;
        }

        void InitializeBuff(byte[] bytes)
        {
            // Clearing first means a second run would replace rows rather than duplicate them.
            _buffList.Clear();
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            // Each parsed node becomes one record, kept in the same order as the table.
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                HeroPathPVEBuffDefiniton definition = HeroPathPVEBuffDefiniton.Create(bs2, bs2.nodeList[i]);
                _buffList.Add(definition);
            }

            // The parse info is released once every node has been read into records.
            bs2.Clear();
        }

        void InitializeEnemy(byte[] bytes)
        {
            // Same parse pattern as InitializeBuff, filling _enemey.
            _enemey.Clear();
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                HeroPathPVEEnemyDefiniton definition = HeroPathPVEEnemyDefiniton.Create(bs2, bs2.nodeList[i]);
                _enemey.Add(definition);
            }

            bs2.Clear();
        }

        void InitializeHero(byte[] bytes)
        {
            // Same parse pattern as InitializeBuff, filling _heroList.
            _heroList.Clear();
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                HeroPathPVEHeroDefiniton definition = HeroPathPVEHeroDefiniton.Create(bs2, bs2.nodeList[i]);
                _heroList.Add(definition);
            }

            bs2.Clear();
        }

        /// <summary>
        /// Returns the equipId of every hero row whose rank matches, skipping rows with equipId 0.
        /// Results keep table order and keep duplicates. When no row matches, the list is empty.
        /// </summary>
        public List<uint> GetHeroEquipes(uint rank)
        {
            List<uint> idList = new List<uint>();
            for (int i = 0; i < _heroList.Count; i++)
            {
                if (_heroList[i].rank == rank && _heroList[i].equipId != 0)
                    idList.Add(_heroList[i].equipId);
            }
            return idList;
        }

        /// <summary>
        /// Returns the highest pahase among rows whose level is at or below the given level. For
        /// example, rows (10,1), (20,2) and (30,3) with level 25 give 2. If no row qualifies, the
        /// result is 0.
        /// </summary>
        public uint GetAdvance(uint level)
        {
            uint advance = 0;
            for (int i = 0; i < _heroList.Count; i++)
            {
                if (_heroList[i].level <= level)
                {
                    if (_heroList[i].pahase > advance)
                        advance = _heroList[i].pahase;
                }
            }
            return advance;
        }

        void InitializeShop(byte[] bytes)
        {
            // Same parse pattern as InitializeBuff, filling _shopList.
            _shopList.Clear();
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                HeroPathPVEShopDefiniton definition = HeroPathPVEShopDefiniton.Create(bs2, bs2.nodeList[i]);
                _shopList.Add(definition);
            }

            bs2.Clear();
        }

        /// <summary>
        /// Returns the first buff with a matching id, or null if none matches. With duplicate ids,
        /// the earliest row wins. GetShopDef and GetEnemeyDef follow the same rule.
        /// </summary>
        public HeroPathPVEBuffDefiniton GetBuffDef(uint id)
        {
            for (int i = 0; i < _buffList.Count; i++) if (_buffList[i].id == id) return _buffList[i];
            return null;
        }

        public HeroPathPVEShopDefiniton GetShopDef(uint id)
        {
            for (int i = 0; i < _shopList.Count; i++) if (_shopList[i].id == id) return _shopList[i];
            return null;
        }

        public HeroPathPVEEnemyDefiniton GetEnemeyDef(uint id)
        {
            for (int i = 0; i < _enemey.Count; i++) if (_enemey[i].id == id) return _enemey[i];
            return null;
        }
    }

    /// <summary>
    /// One buff row. effectLimit feeds GetBuffLimitDes.
    /// </summary>
    public class HeroPathPVEBuffDefiniton
    {
        public uint id;
        public string name;
        public string des;
        public uint parm;
        public uint skillId;
        public uint rarity;
        public uint icon;
        public byte effectLimit;
        public uint type;

        /// <summary>
        /// Reads each column by name. Numeric columns go through ToUInt32 or ToByte. The name and
        /// des columns go through LangDefined.GetText, so the stored text is already localized.
        /// </summary>
        public static HeroPathPVEBuffDefiniton Create(BS2Info bS2Info, int[] node)
        {
            HeroPathPVEBuffDefiniton d = new HeroPathPVEBuffDefiniton();
            string value;
            bS2Info.TryGetValue(node, "id", out value);
            d.id = value.ToUInt32();
            bS2Info.TryGetValue(node, "name", out value);
            d.name = LangDefined.GetText(value);
            bS2Info.TryGetValue(node, "rarity", out value);
            d.rarity = value.ToUInt32();
            bS2Info.TryGetValue(node, "des", out value);
            d.des = LangDefined.GetText(value);
            bS2Info.TryGetValue(node, "icon", out value);
            d.icon = value.ToUInt32();
            bS2Info.TryGetValue(node, "type", out value);
            d.type = value.ToUInt32();
            bS2Info.TryGetValue(node, "parm", out value);
            d.parm = value.ToUInt32();
            bS2Info.TryGetValue(node, "effectLimit", out value);
            d.effectLimit = value.ToByte();
            return d;
        }
    }

    /// <summary>
    /// One enemy row, looked up by id through GetEnemeyDef.
    /// </summary>
    public class HeroPathPVEEnemyDefiniton
    {
        public uint id;
        public uint difficulty;
        public uint floor;
        public uint[] rewardId;
        public uint[] rewardNum;
        public uint sectionId;
        public uint levelId;
        public byte  enemeyType;


        public static HeroPathPVEEnemyDefiniton Create(BS2Info bS2Info, int[] node)
        {
            HeroPathPVEEnemyDefiniton d = new HeroPathPVEEnemyDefiniton();
            string value;
            bS2Info.TryGetValue(node, "id", out value);
            d.id = value.ToUInt32();
            bS2Info.TryGetValue(node, "difficulty", out value);
            d.difficulty = value.ToUInt32();
            bS2Info.TryGetValue(node, "floor", out value);
            d.floor = value.ToUInt32();
            bS2Info.TryGetValue(node, "sectionId", out value);
            d.sectionId = value.ToUInt32();
            bS2Info.TryGetValue(node, "levelId", out value);
            d.levelId = value.ToUInt32();
            bS2Info.TryGetValue(node, "rewardId", out value);
            // rewardId and rewardNum are each parsed from their own comma-separated column.
            d.rewardId = value.ToUintArray(',');
            bS2Info.TryGetValue(node, "rewardNum", out value);
            d.rewardNum = value.ToUintArray(',');
            bS2Info.TryGetValue(node, "type", out value);
            // The table column is named "type" but is stored in enemeyType.
            d.enemeyType = value.ToByte();
            return d;
        }
    }

    /// <summary>
    /// One hero row. It has no id lookup; rank and equipId feed GetHeroEquipes, while level and
    /// pahase feed GetAdvance.
    /// </summary>
    public class HeroPathPVEHeroDefiniton
    {
        public uint type;
        public uint unitId;
        public uint rate;
        public uint rank;
        public uint equipId;
        public uint level;
        public uint pahase;
        public uint[] id;


        public static HeroPathPVEHeroDefiniton Create(BS2Info bS2Info, int[] node)
        {
            HeroPathPVEHeroDefiniton d = new HeroPathPVEHeroDefiniton();
            string value;
            bS2Info.TryGetValue(node, "type", out value);
            d.type = value.ToUInt32();
            bS2Info.TryGetValue(node, "unitId", out value);
            d.unitId = value.ToUInt32();
            bS2Info.TryGetValue(node, "rate", out value);
            d.rate = value.ToUInt32();
            bS2Info.TryGetValue(node, "rank", out value);
            d.rank = value.ToUInt32();
            bS2Info.TryGetValue(node, "equipId", out value);
            d.equipId = value.ToUInt32();
            bS2Info.TryGetValue(node, "level", out value);
            d.level = value.ToUInt32();
            bS2Info.TryGetValue(node, "pahase", out value);
            d.pahase = value.ToUInt32();
            bS2Info.TryGetValue(node, "id", out value);
            // The "id" column holds a comma-separated list, so it is parsed into an array.
            d.id = value.ToUintArray(',');
            return d;
        }
    }

    /// <summary>
    /// One shop row, looked up by id through GetShopDef.
    /// </summary>
    public class HeroPathPVEShopDefiniton
    {
        public uint id;
        public uint shopGroup;
        public uint awardId;

        public static HeroPathPVEShopDefiniton Create(BS2Info bS2Info, int[] node)
        {
            HeroPathPVEShopDefiniton d = new HeroPathPVEShopDefiniton();
            string value;
            bS2Info.TryGetValue(node, "id", out value);
            d.id = value.ToUInt32();
            bS2Info.TryGetValue(node, "shopGroup", out value);
            d.shopGroup = value.ToUInt32();
            bS2Info.TryGetValue(node, "awardId", out value);
            d.awardId = value.ToUInt32();
            return d;
        }
    }
}
