/*
 * Loads the "other world" configuration tables into a single shared instance and answers lookups
 * on it. GetInstance reads four tables from DefinedManager, each as a byte stream or as XML
 * converted to one, and hands them to the private Initialize methods. Those methods build one
 * event list plus three dictionaries: map layouts by id, prizes by type then difficulty, and
 * difficulty rows by id. Map rows are kept raw and only expanded into grid positions on first
 * access through OtherWorldMapDefinition.data. Prize rows derive their coin, rank and award values
 * lazily from the generic param columns according to their type.
 */
using System;
using System.Collections.Generic;
using Qingame;
using Qingame.Utils;
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    /// <summary>
    /// Holds the parsed tables. Every GetInstance call reloads whatever tables DefinedManager
    /// currently supplies into the same instance.
    /// </summary>
    public class OtherWorldDefined
    {
        /// <summary>
        /// These four names are the table keys passed to DefinedManager.TryByteStream2.
        /// </summary>
        private const string otherWorldMain = "otherWorldMain";
        private const string otherWorldMap = "otherWorldMap";
        private const string otherWorldPrize = "otherWorldPrize";
        private const string otherWorldDifficulty = "otherWorldDifficulty";
        private static OtherWorldDefined _instance;
        /// <summary>
        /// Creates the instance once but re-runs initialization on every call, so callers always
        /// see the latest loaded data. Each Initialize method clears its collection first, so
        /// repeated calls replace the rows instead of appending duplicates.
        /// </summary>
        public static OtherWorldDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new OtherWorldDefined();
            }
            byte[] bytes;
            string xml;
            // The map, prize and difficulty tables are only read when the main table is available;
            // otherwise all four collections keep their previous contents.
            if (DefinedManager.TryByteStream2(otherWorldMain, out bytes, out xml))
            {
                // A non-empty XML text takes precedence over the byte stream and is converted into
                // the same byte format before parsing.
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }
                _instance.Initialize(bytes);
                if (DefinedManager.TryByteStream2(otherWorldMap, out bytes, out xml))
                {
                    if (!string.IsNullOrEmpty(xml))
                    {
                        bytes = ConfigUtil.XmlToByteStream2(xml);
                    }
                    _instance.InitializeMap(bytes);
                }
                if (DefinedManager.TryByteStream2(otherWorldPrize, out bytes, out xml))
                {
                    if (!string.IsNullOrEmpty(xml))
                    {
                        bytes = ConfigUtil.XmlToByteStream2(xml);
                    }
                    _instance.InitializePrize(bytes);
                }
                if (DefinedManager.TryByteStream2(otherWorldDifficulty, out bytes, out xml))
                {
                    if (!string.IsNullOrEmpty(xml))
                    {
                        bytes = ConfigUtil.XmlToByteStream2(xml);
                    }
                    _instance.InitializeDifficulty(bytes);
                }
            }
            return _instance;
        }

        /// <summary>
        /// Event rows in table order; GetDefById searches this linearly.
        /// </summary>
        private List<OtherWorldDefinition> _list = new List<OtherWorldDefinition>();

        public OtherWorldDefined()
        {
        }

        public List<OtherWorldDefinition> list
        {
            get
            {
                return _list;
            }
        }

        /// <summary>
        /// Parses every node of the main table into an OtherWorldDefinition. Rows with duplicate
        /// ids are all kept.
        /// </summary>
        private void Initialize(byte[] bytes)
        {
            _list.Clear();
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                int[] node = bs2.nodeList[i];
                OtherWorldDefinition def = OtherWorldDefinition.Create(bs2, node);
                _list.Add(def);
            }
            // Releases the parsed node data only after every row has been copied into definitions.
            bs2.Clear();
        }

        /// <summary>
        /// Map layouts keyed by map id. One id can span several table rows, one per grid row.
        /// </summary>
        private Dictionary<uint, OtherWorldMapDefinition> _mapDict = new Dictionary<uint, OtherWorldMapDefinition>();
        /// <summary>
        /// Appends each raw row to the OtherWorldMapDefinition for its id. The raw rows are not
        /// turned into positions until that definition's data property is first read.
        /// </summary>
        private void InitializeMap(byte[] bytes)
        {
            _mapDict.Clear();
            OtherWorldMapDefinition mapDef = null;
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                int[] node = bs2.nodeList[i];
                OtherWorldMapProtoDefinition def = OtherWorldMapProtoDefinition.Create(bs2, node);
                // A lookup happens when no group is current or the row's id differs from the
                // current group's. Going through TryGetValue lets a row whose id appeared earlier
                // join the existing entry instead of replacing it.
                if (mapDef == null || mapDef.id != def.id)
                {
                    if (!_mapDict.TryGetValue(def.id, out mapDef))
                    {
                        mapDef = new OtherWorldMapDefinition();
                        _mapDict[def.id] = mapDef;
                    }
                }
                mapDef.AddData(def);
            }
            bs2.Clear();
        }

        /// <summary>
        /// Prize rows grouped twice: first by prize type, then inside each type by difficulty id,
        /// each difficulty holding a list in table order.
        /// </summary>
        private Dictionary<byte, OtherWorldPrizeDefinition> _prizeDict = new Dictionary<byte, OtherWorldPrizeDefinition>();
        /// <summary>
        /// Example: rows (type 1, diff 1), (1, 1), (1, 2), (2, 1) give dict[1] with difficulty 1
        /// holding two rows and difficulty 2 holding one, and dict[2] with difficulty 1 holding one
        /// row.
        /// </summary>
        private void InitializePrize(byte[] bytes)
        {
            _prizeDict.Clear();

            OtherWorldPrizeDefinition prizeDef = null;
            List<OtherWorldPrizeSubDefinition> subList = null;
            uint lastDifficultyId = 0;
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                int[] node = bs2.nodeList[i];
                OtherWorldPrizeSubDefinition def = OtherWorldPrizeSubDefinition.Create(bs2, node);
                // A type change switches to that type's prize definition, reusing it if the type
                // was seen earlier.
                if (prizeDef == null || prizeDef.type != def.type)
                {
                    if (!_prizeDict.TryGetValue(def.type, out prizeDef))
                    {
                        prizeDef = new OtherWorldPrizeDefinition();
                        prizeDef.type = def.type;
                        _prizeDict[def.type] = prizeDef;
                    }
                    // Clearing the current list forces the difficulty check below to look the list
                    // up again under the new type. Without this, a row could land in the previous
                    // type's list when both types share a difficulty id.
                    subList = null;
                    lastDifficultyId = 0;
                }

                // A new difficulty id, or a freshly switched type, selects or creates that
                // difficulty's list. Consecutive rows with the same difficulty reuse the current
                // list.
                if (subList == null || lastDifficultyId != def.difficultyId)
                {
                    lastDifficultyId = def.difficultyId;
                    if (!prizeDef.dict.TryGetValue(def.difficultyId, out subList))
                    {
                        subList = new List<OtherWorldPrizeSubDefinition>();
                        prizeDef.dict[def.difficultyId] = subList;
                    }
                }
                subList.Add(def);
            }
            bs2.Clear();
        }

        /// <summary>
        /// Difficulty rows keyed by difficultyId. When ids repeat, the later row overwrites the
        /// earlier one.
        /// </summary>
        private Dictionary<uint, OtherWorldDifficultyDefinition> _difficultyDict = new Dictionary<uint, OtherWorldDifficultyDefinition>();
        private void InitializeDifficulty(byte[] bytes)
        {
            _difficultyDict.Clear();
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                int[] node = bs2.nodeList[i];
                OtherWorldDifficultyDefinition def = OtherWorldDifficultyDefinition.Create(bs2, node);
                _difficultyDict[def.difficultyId] = def;
            }
            bs2.Clear();
        }

        /// <summary>
        /// Linear search returning the first event row with a matching id, or null.
        /// </summary>
        public OtherWorldDefinition GetDefById(uint id)
        {
            return _list.Find(delegate(OtherWorldDefinition p)
            {
                return p.id == id;
            });
        }

        /// <summary>
        /// Returns null when the map id was not in the map table.
        /// </summary>
        public OtherWorldMapDefinition GetMapById(uint mapId)
        {
            OtherWorldMapDefinition def;
            _mapDict.TryGetValue(mapId, out def);
            return def;
        }

        public OtherWorldDifficultyDefinition GetDifficultyDef(uint difficulty)
        {
            OtherWorldDifficultyDefinition def;
            _difficultyDict.TryGetValue(difficulty, out def);
            return def;
        }

        /// <summary>
        /// Returns null when no prize row had this type.
        /// </summary>
        public OtherWorldPrizeDefinition GetPrizeByType(byte type)
        {
            OtherWorldPrizeDefinition def;
            _prizeDict.TryGetValue(type, out def);
            return def;
        }

        /// <summary>
        /// Returns the shared list stored in the prize dictionary, not a copy, or null when either
        /// the type or the difficulty is missing.
        /// </summary>
        public List<OtherWorldPrizeSubDefinition> GetPrizeByTypeAndDifficulty(byte type, uint difficultyId)
        {
            OtherWorldPrizeDefinition def = GetPrizeByType(type);
            if (def != null)
            {
                List<OtherWorldPrizeSubDefinition> list;
                def.dict.TryGetValue(difficultyId, out list);
                return list;
            }
            return null;
        }

        /// <summary>
        /// Returns the first row of that type and difficulty in table order, or null when there are
        /// none.
        /// </summary>
        public OtherWorldPrizeSubDefinition GetOnePrizeByTypeAndDifficulty(byte type, uint difficultyId)
        {
            List<OtherWorldPrizeSubDefinition> prizes = GetPrizeByTypeAndDifficulty(type, difficultyId);
            if (prizes != null && prizes.Count > 0)
            {
                return prizes[0];
            }
            return null;
        }

        /// <summary>
        /// Matches on the text form of param1. For example, 5 matches "5" but not "05" or " 5".
        /// </summary>
        public OtherWorldPrizeSubDefinition GetOnePrizeByTypeAndDifficultyAndParam1(byte type, uint difficultyId, uint param1)
        {
            List<OtherWorldPrizeSubDefinition> prizes = GetPrizeByTypeAndDifficulty(type, difficultyId);
            if (prizes != null && prizes.Count > 0)
            {
                string param1Str = param1.ToString();
                return prizes.Find(delegate(OtherWorldPrizeSubDefinition p)
                {
                    return p.param1 == param1Str;
                });
            }
            return null;
        }

        /// <summary>
        /// Scans the difficulty lists in dictionary enumeration order and returns the first row
        /// whose numeric param1 equals the argument. The int and uint are compared after both are
        /// widened to long, so a negative paramInt1 never matches.
        /// </summary>
        public OtherWorldPrizeSubDefinition GetOnePrizeByTypeAndParam1(byte type, uint param1)
        {
            OtherWorldPrizeDefinition prizeDef = GetPrizeByType(type);
            if (prizeDef != null)
            {
                foreach (KeyValuePair<uint, List<OtherWorldPrizeSubDefinition>> pair in prizeDef.dict)
                {
                    OtherWorldPrizeSubDefinition def = pair.Value.Find(p => p.paramInt1 == param1);
                    if (def != null)
                    {
                        return def;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Never returns null. For example, rows with paramInt1 0, 3, 5 and 8 and param1 = 5 yield
        /// the rows with 3 and 5; rows with 0 are excluded.
        /// </summary>
        public List<OtherWorldPrizeSubDefinition> GetPrizeListByTypeAndParam1(byte type, uint param1)
        {
            List<OtherWorldPrizeSubDefinition> prizes = new List<OtherWorldPrizeSubDefinition>();
            OtherWorldPrizeDefinition prizeDef = GetPrizeByType(type);
            if (prizeDef != null)
            {
                foreach (KeyValuePair<uint, List<OtherWorldPrizeSubDefinition>> pair in prizeDef.dict)
                {
                    prizes.AddRange(pair.Value.FindAll(p => p.paramInt1 != 0 && p.paramInt1 <= param1));
                }
            }
            return prizes;
        }
    }

    /// <summary>
    /// One map layout assembled from all raw rows sharing a map id.
    /// </summary>
    public class OtherWorldMapDefinition
    {
        public uint id;

        /// <summary>
        /// Cached column count, computed from the largest zero-based column among the positions.
        /// </summary>
        private int _xCount;
        public int xCount
        {
            get
            {
                // The count is derived from data.posList, so reading it builds the position list
                // if needed. Example: zero-based columns 0, 2 and 4 give 4 + 1 = 5. Because of the
                // final increment the result is at least 1, so it is computed only once.
                if (_xCount == 0)
                {
                    OtherWorldMapDataDefinition dataDef = data;
                    for (int i = 0; i < dataDef.posList.Count; i++)
                    {
                        int x = dataDef.posList[i].boxPos[0];
                        if (_xCount < x)
                        {
                            _xCount = x;
                        }
                    }
                    _xCount++;
                }
                return _xCount;
            }
        }

        private int _yCount;
        /// <summary>
        /// The largest boxRows across the raw rows. Rows are one-based here, so no increment is
        /// needed. If every boxRows is 0 the result stays 0 and is recomputed on each read.
        /// </summary>
        public int yCount
        {
            get
            {
                if (_yCount == 0)
                {
                    for (int i = 0; i < _dataList.Count; i++)
                    {
                        if (_yCount < _dataList[i].boxRows)
                        {
                            _yCount = _dataList[i].boxRows;
                        }
                    }
                }
                return _yCount;
            }
        }

        /// <summary>
        /// Raw rows in table order, filled by OtherWorldDefined.InitializeMap.
        /// </summary>
        private List<OtherWorldMapProtoDefinition> _dataList = new List<OtherWorldMapProtoDefinition>();
        public void AddData(OtherWorldMapProtoDefinition def)
        {
            _dataList.Add(def);
        }

        /// <summary>
        /// Built on first read from the rows added so far; rows added after that are not reflected.
        /// </summary>
        private OtherWorldMapDataDefinition _data;
        public OtherWorldMapDataDefinition data
        {
            get
            {
                if (_data == null)
                {
                    _data = OtherWorldMapDataDefinition.Create(_dataList);
                }
                return _data;
            }
        }
    }

    /// <summary>
    /// The expanded grid positions of one map, with lists filtered by position type.
    /// </summary>
    public class OtherWorldMapDataDefinition
    {
        public List<OtherWorldMapPosDefinition> posList =
            new List<OtherWorldMapPosDefinition>();

        /// <summary>
        /// Filtered once from posList and cached, so later changes to posList do not show up here;
        /// the same holds for bossList and pagodaList.
        /// </summary>
        private List<OtherWorldMapPosDefinition> _startList;
        public List<OtherWorldMapPosDefinition> startList
        {
            get
            {
                if (_startList == null)
                {
                    _startList = posList.FindAll(p => p.type == (byte)OtherWorldMapType.Start);
                }
                return _startList;
            }
        }
        /// <summary>
        /// The first Start position in posList order, or null when the map has none.
        /// </summary>
        public OtherWorldMapPosDefinition start
        {
            get
            {
                List<OtherWorldMapPosDefinition> startPoints = startList;
                if (startPoints != null && startPoints.Count > 0)
                {
                    return startPoints[0];
                }
                return null;
            }
        }

        private List<OtherWorldMapPosDefinition> _bossList;
        public List<OtherWorldMapPosDefinition> bossList
        {
            get
            {
                if (_bossList == null)
                {
                    _bossList = posList.FindAll(p => p.type == (byte)OtherWorldMapType.Boss);
                }
                return _bossList;
            }
        }

        private List<OtherWorldMapPosDefinition> _pagodaList;
        public List<OtherWorldMapPosDefinition> pagodaList
        {
            get
            {
                if (_pagodaList == null)
                {
                    _pagodaList = posList.FindAll(p => p.type == (byte)OtherWorldMapType.Pagoda);
                }
                return _pagodaList;
            }
        }



        /// <summary>
        /// Expands each raw row into one position per cell. A row holds parallel comma-separated
        /// lists of box ids, one-based columns and types, all on the grid row boxRows.
        /// </summary>
        public static OtherWorldMapDataDefinition Create(List<OtherWorldMapProtoDefinition> dataList)
        {
            OtherWorldMapDataDefinition dataDef = new OtherWorldMapDataDefinition();
            for (int i = 0; i < dataList.Count; i++)
            {
                OtherWorldMapProtoDefinition def = dataList[i];

                uint[] ids = def.boxId.ToUintArray(',');
                int[] cols = def.boxCols.ToIntArray(',');
                byte[] types = def.type.ToByteArray(',');
                // A row whose three lists fail to parse or differ in length contributes no
                // positions at all.
                if (ids != null && cols != null && types != null
                    && ids.Length == cols.Length && ids.Length == types.Length)
                {
                    for (int j = 0; j < ids.Length; j++)
                    {
                        OtherWorldMapPosDefinition posDef = new OtherWorldMapPosDefinition();
                        posDef.id = def.id;
                        posDef.boxId = ids[j];
                        posDef.type = types[j];
                        // Stores the position zero-based as [column, row]. Example: boxRows 2 with
                        // boxCols "1,3" gives positions [0,1] and [2,1].
                        posDef.boxPos = new int[] { cols[j] - 1, def.boxRows - 1 };
                        dataDef.posList.Add(posDef);
                    }
                }
            }
            return dataDef;
        }
    }

    /// <summary>
    /// One raw map table row whose boxId, boxCols and type strings are kept unparsed until
    /// OtherWorldMapDataDefinition.Create splits them.
    /// </summary>
    public class OtherWorldMapProtoDefinition
    {
        public uint id;
        public int boxRows;
        public string boxId;
        public string boxCols;
        public string type;

        public static OtherWorldMapProtoDefinition Create(BS2Info bS2Info, int[] node)
        {
            OtherWorldMapProtoDefinition def = new OtherWorldMapProtoDefinition();
            string str;
            bS2Info.TryGetValue(node, "id", out str);
            def.id = str.ToUInt32();

            bS2Info.TryGetValue(node, "boxRows", out str);
            def.boxRows = str.ToInt32();

            bS2Info.TryGetValue(node, "boxId", out str);
            def.boxId = str;

            bS2Info.TryGetValue(node, "boxCols", out str);
            def.boxCols = str;

            bS2Info.TryGetValue(node, "type", out str);
            def.type = str;
            return def;
        }
    }

    /// <summary>
    /// One cell of a map grid: map id, box id, cell type and zero-based position.
    /// </summary>
    public class OtherWorldMapPosDefinition
    {
        public uint id;
        public uint boxId;
        public byte type;
        /// <summary>
        /// True only for the Difficulty, Evil and Potential cell types.
        /// </summary>
        public bool isAction
        {
            get
            {
                return type == (byte)OtherWorldMapType.Difficulty
                    || type == (byte)OtherWorldMapType.Evil
                    || type == (byte)OtherWorldMapType.Potential;
            }
        }
        public int[] boxPos = new int[2];
    }

    /// <summary>
    /// One event entry: its map, sign-up award, and phase times.
    /// </summary>
    public class OtherWorldDefinition
    {
        public uint id;
        public uint mapId;
        public ActivityItemList signAward;
        public DateTime signUpStartTime;
        public DateTime fightStartTime;
        public DateTime fightEndTime;
        public DateTime hideTime;

        public static OtherWorldDefinition Create(BS2Info bS2Info, int[] node)
        {
            OtherWorldDefinition def = new OtherWorldDefinition();
            string str;
            bS2Info.TryGetValue(node, "id", out str);
            def.id = str.ToUInt32();

            bS2Info.TryGetValue(node, "mapId", out str);
            def.mapId = str.ToUInt32();

            string signUpId;
            bS2Info.TryGetValue(node, "signUpPrizeId", out signUpId);
            string signUpType;
            bS2Info.TryGetValue(node, "signUpPrizeType", out signUpType);
            string signUpCount;
            bS2Info.TryGetValue(node, "signUpPrizeNum", out signUpCount);
            def.signAward = new ActivityItemList(signUpType, signUpId, signUpCount);

            int[] times;
            // A time is stored as a comma list whose first six integers are year, month, day,
            // hour, minute and second; extra values are ignored. A missing or shorter value leaves
            // DateTime.MinValue.
            times = bS2Info.TryGetValue(node, "signUpStartTime", out str) ? str.ToIntArray(',') : null;
            if (times != null && times.Length >= 6)
            {
                def.signUpStartTime = new DateTime(times[0], times[1], times[2], times[3], times[4], times[5]);
            }
            else
            {
                def.signUpStartTime = DateTime.MinValue;
            }

            times = bS2Info.TryGetValue(node, "fightStartTime", out str) ? str.ToIntArray(',') : null;
            if (times != null && times.Length >= 6)
            {
                def.fightStartTime = new DateTime(times[0], times[1], times[2], times[3], times[4], times[5]);
            }
            else
            {
                def.fightStartTime = DateTime.MinValue;
            }

            times = bS2Info.TryGetValue(node, "fightEndTime", out str) ? str.ToIntArray(',') : null;
            if (times != null && times.Length >= 6)
            {
                def.fightEndTime = new DateTime(times[0], times[1], times[2], times[3], times[4], times[5]);
            }
            else
            {
                def.fightEndTime = DateTime.MinValue;
            }

            times = bS2Info.TryGetValue(node, "hideTime", out str) ? str.ToIntArray(',') : null;
            if (times != null && times.Length >= 6)
            {
                def.hideTime = new DateTime(times[0], times[1], times[2], times[3], times[4], times[5]);
            }
            else
            {
                // Without its own value, the hide time is one day after the fight end. If the
                // fight end is also missing, this is DateTime.MinValue plus one day.
                def.hideTime = def.fightEndTime.AddDays(1);
            }
            return def;
        }
    }

    /// <summary>
    /// All prize rows of one type, keyed by difficulty id; filled by
    /// OtherWorldDefined.InitializePrize.
    /// </summary>
    public class OtherWorldPrizeDefinition
    {
        public byte type;
        public Dictionary<uint, List<OtherWorldPrizeSubDefinition>> dict = new Dictionary<uint, List<OtherWorldPrizeSubDefinition>>();
    }

    /// <summary>
    /// A generic prize row whose meaning of param1 to param5 depends on type. The properties below
    /// map those columns per type.
    /// </summary>
    public class OtherWorldPrizeSubDefinition
    {
        public byte type;
        public uint difficultyId;
        /// <summary>
        /// The numeric form of param1, parsed once at creation for numeric lookups.
        /// </summary>
        public int paramInt1;
        public string param1;
        public string param2;
        public string param3;
        public string param4;
        public string param5;

        private ActivityItemList _award;
        public ActivityItemList award
        {
            get
            {
                // The cast to object forces a reference null check, bypassing any == operator the
                // item list type may define.
                if ((object)_award == null)
                {
                    _award = GetAward();
                }
                return _award;
            }
        }

        private int _coin;
        public int coin
        {
            get
            {
                // A computed coin of 0 is not cached, so types without a coin column re-evaluate
                // on every read.
                if (_coin == 0)
                {
                    _coin = GetCoin();
                }
                return _coin;
            }
        }

        private int _lv_rank;
        /// <summary>
        /// Stored as an int but exposed as a double; 0 means not computed or not applicable, as
        /// with coin.
        /// </summary>
        public double lv_rank
        {
            get
            {
                if (_lv_rank == 0)
                {
                    _lv_rank = GetLv_rank();
                }
                return _lv_rank;
            }
        }

        /// <summary>
        /// JudgementRank and BossTake read their rank from param1; all other types give 0.
        /// </summary>
        private int GetLv_rank()
        {
            switch ((OtherWorldPrizeType)type)
            {
                case OtherWorldPrizeType.JudgementRank:
                    return param1.ToInt32();
                case OtherWorldPrizeType.BossTake:
                    return param1.ToInt32();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Kill, Tower and AccessRank read their coin from param1; JudgementRank reads it from
        /// param2 because its param1 holds the rank.
        /// </summary>
        private int GetCoin()
        {
            switch ((OtherWorldPrizeType)type)
            {
                case OtherWorldPrizeType.Kill:
                    return param1.ToInt32();
                case OtherWorldPrizeType.Tower:
                    return param1.ToInt32();
                case OtherWorldPrizeType.JudgementRank:
                    return param2.ToInt32();
                case OtherWorldPrizeType.AccessRank:
                    return param1.ToInt32();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Each case passes three consecutive params in the order ActivityItemList takes them:
        /// type, id, count. The columns are chosen so they follow any rank or coin column of that
        /// type.
        /// </summary>
        private ActivityItemList GetAward()
        {
            switch ((OtherWorldPrizeType)type)
            {
                case OtherWorldPrizeType.TowerFloor:
                    return new ActivityItemList(param1, param2, param3);
                case OtherWorldPrizeType.JudgementRank:
                    return new ActivityItemList(param3, param4, param5);
                case OtherWorldPrizeType.AccessRank:
                    return new ActivityItemList(param2, param3, param4);
                case OtherWorldPrizeType.BossTake:
                    return new ActivityItemList(param2, param3, param4);
                // Types without an award get an item list built from empty strings instead of
                // null.
                default:
                    return new ActivityItemList(string.Empty, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Reads type and difficulty, then keeps param1 both as text and as an int so either kind
        /// of lookup can use it.
        /// </summary>
        public static OtherWorldPrizeSubDefinition Create(BS2Info bS2Info, int[] node)
        {
            OtherWorldPrizeSubDefinition def = new OtherWorldPrizeSubDefinition();
            string str;
            bS2Info.TryGetValue(node, "type", out str);
            def.type = str.ToByte();
            bS2Info.TryGetValue(node, "difficultyId", out str);
            def.difficultyId = str.ToUInt32();
            bS2Info.TryGetValue(node, "param1", out str);
            def.param1 = str;
            def.paramInt1 = str.ToInt32();
            bS2Info.TryGetValue(node, "param2", out str);
            def.param2 = str;
            bS2Info.TryGetValue(node, "param3", out str);
            def.param3 = str;
            bS2Info.TryGetValue(node, "param4", out str);
            def.param4 = str;
            bS2Info.TryGetValue(node, "param5", out str);
            def.param5 = str;
            return def;
        }
    }

    /// <summary>
    /// Per-difficulty settings row, looked up by difficultyId through GetDifficultyDef.
    /// </summary>
    public class OtherWorldDifficultyDefinition
    {
        public uint difficultyId;
        public long initialCoinYield;
        public long coinLimit;
        public uint normalEnemy;
        public uint eliteEnemy;
        public uint tower;
        public uint fastFightFloor;
        public uint boss;
        public uint bossLevel;

        public static OtherWorldDifficultyDefinition Create(BS2Info bS2Info, int[] node)
        {
            OtherWorldDifficultyDefinition def = new OtherWorldDifficultyDefinition();
            string str;
            bS2Info.TryGetValue(node, "difficultyId", out str);
            def.difficultyId = str.ToUInt32();
            bS2Info.TryGetValue(node, "initialCoinYield", out str);
            def.initialCoinYield = str.ToLong();
            bS2Info.TryGetValue(node, "coinLimit", out str);
            def.coinLimit = str.ToLong();
            bS2Info.TryGetValue(node, "normalEnemy", out str);
            def.normalEnemy = str.ToUInt32();
            bS2Info.TryGetValue(node, "eliteEnemy", out str);
            def.eliteEnemy = str.ToUInt32();
            bS2Info.TryGetValue(node, "tower", out str);
            def.tower = str.ToUInt32();
            bS2Info.TryGetValue(node, "fastFightFloor", out str);
            def.fastFightFloor = str.ToUInt32();
            bS2Info.TryGetValue(node, "boss", out str);
            def.boss = str.ToUInt32();
            bS2Info.TryGetValue(node, "bossLevel", out str);
            def.bossLevel = str.ToUInt32();
            return def;
        }
    }
}
