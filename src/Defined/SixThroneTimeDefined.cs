/*
 * Loads several configuration tables into shared singletons and defines their row types.
 * SixThroneTimeDefined reads three tables into public lists of schedule rows and server-group
 * rows. SkillDesDefined keys skill description rows by id. SnowZoneDefined reads a main level
 * table and, only when that table is available, four more tables for rank rewards, skill groups,
 * texts and buffs. Each GetInstance creates its singleton once but re-reads its tables on every
 * call, converting text content to a byte stream when it is supplied.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;

namespace Dalnoro.Defined
{

    /// <summary>
    /// Callers read the three lists directly through their public fields. Each list is cleared and
    /// refilled in table row order whenever GetInstance loads its table.
    /// </summary>
    public class SixThroneTimeDefined
    {
        private const string sixThrone = "sixThroneTime";
        private const string sixThroneArea = "sixThroneAreaTime";
        private const string sixThroneAreaServerGroup = "sixThroneAreaServerGroup";
        private static SixThroneTimeDefined _instance;
        public List<SixThroneTimeDefintion> list = new List<SixThroneTimeDefintion>();
        public List<SixThroneAreaTimeDefintion> listArea = new List<SixThroneAreaTimeDefintion>();
        public List<SixThroneRankServerGroupDefintion> serverGroup = new List<SixThroneRankServerGroupDefintion>();
        /// <summary>
        /// Each table loads on its own: when one is not available, its list keeps whatever the
        /// previous load left in it.
        /// </summary>
        public static SixThroneTimeDefined GetInstance()
        {
            if (_instance == null)
                _instance = new SixThroneTimeDefined();
            byte[] bytes;
            string content;
            if (DefinedManager.TryByteStream2(sixThrone, out bytes, out content))
            {
                // Non-empty text takes precedence over the byte array and replaces it after
                // conversion.
                if (!string.IsNullOrEmpty(content))
                    bytes = ConfigUtil.XmlToByteStream2(content);
                _instance.Initialize(bytes);
            }
            if (DefinedManager.TryByteStream2(sixThroneArea, out bytes, out content))
            {
                if (!string.IsNullOrEmpty(content))
                    bytes = ConfigUtil.XmlToByteStream2(content);
                _instance.InitializeArea(bytes);
            }
            if (DefinedManager.TryByteStream2(sixThroneAreaServerGroup, out bytes, out content))
            {
                if (!string.IsNullOrEmpty(content))
                    bytes = ConfigUtil.XmlToByteStream2(content);
                _instance.InitializeAreaServerGrroup(bytes);
            }

            return _instance;
        }

        private void Initialize(byte[] bytes)
        {
            // Clearing first keeps a reload from appending a second copy of every row.
            list.Clear();
            var bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                var node = bs2Info.nodeList[i];
                var info = SixThroneTimeDefintion.Create(bs2Info, node);
                list.Add(info);
            }
            // The parsed rows are released after being copied into the list.
            bs2Info.Clear();
        }
        private void InitializeArea(byte[] bytes)
        {
            listArea.Clear();
            var bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                var def = SixThroneAreaTimeDefintion.Create(bs2Info, bs2Info.nodeList[i]);
                listArea.Add(def);
            }
            bs2Info.Clear();
        }
        private void InitializeAreaServerGrroup(byte[] bytes)
        {
            serverGroup.Clear();
            var bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                var node = bs2Info.nodeList[i];
                var info = SixThroneRankServerGroupDefintion.Create(bs2Info, node);
                serverGroup.Add(info);
            }
            bs2Info.Clear();
        }
    }

    /// <summary>
    /// One row of the area schedule table. Every time is a whole day at midnight, read through
    /// ReadTime.
    /// </summary>
    public class SixThroneAreaTimeDefintion
    {
        public uint id;
        public DateTime drawTime;
        public DateTime fightStartTime;
        public DateTime fightEndTime;
        public DateTime showEndTime;
        public DateTime rankStartTime;
        public DateTime rankEndTime;
        public bool isDailyRank;

        public static SixThroneAreaTimeDefintion Create(BS2Info bS2Info, int[] node)
        {
            SixThroneAreaTimeDefintion info = new SixThroneAreaTimeDefintion();
            // Field names and column names differ here: drawTime comes from drawStartTime, and
            // fightStartTime and fightEndTime come from matchStartTime and matchEndTime.
            ReadTime(ref info.drawTime, "drawStartTime", bS2Info, node);
            ReadTime(ref info.fightStartTime, "matchStartTime", bS2Info, node);
            ReadTime(ref info.fightEndTime, "matchEndTime", bS2Info, node);
            ReadTime(ref info.showEndTime, "showEndTime", bS2Info, node);

            ReadTime(ref info.rankStartTime, "rankStartTime", bS2Info, node);
            ReadTime(ref info.rankEndTime, "rankEndTime", bS2Info, node);

            string str;
            // isDailyRank keeps its default of false when the column is missing or empty.
            bS2Info.TryGetValue(node, "isDailyRank", out str);
            if (!string.IsNullOrEmpty(str))
            {
                info.isDailyRank = StringExtend.ToBool(str);
            }
            return info;
        }
        /// <summary>
        /// Reads the column as comma-separated year, month and day, and ignores any parts after the
        /// third. A missing column or fewer than three parts gives DateTime.MinValue. Numbers
        /// outside valid date ranges make the DateTime constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static void ReadTime(ref DateTime time, string fieldName, BS2Info bS2Info, int[] node)
        {
            int[] fightstarttime = bS2Info.TryGetValue(node, fieldName, out var str) ? str.ToIntArray(',') : null;
            if (fightstarttime != null && fightstarttime.Length >= 3)
            {
                // Only year, month and day are passed, so the time of day is always midnight.
                time = new DateTime(fightstarttime[0], fightstarttime[1], fightstarttime[2]);
            }
            else
            {
                time = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Both bounds are inclusive, but rankEndTime is midnight, so any now later than midnight
        /// on the end day already fails the second test. A row without rank columns has
        /// DateTime.MinValue for both bounds, so the check fails for every now after
        /// DateTime.MinValue.
        /// </summary>
        public bool IsShowDailyRank(DateTime now)
        {
            if (isDailyRank && now >= rankStartTime && now <= rankEndTime)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// One row of the main schedule table. It has its own copy of the date reading used by
    /// SixThroneAreaTimeDefintion, and startTime is taken from the matchStartTime column.
    /// </summary>
    public class SixThroneTimeDefintion
    {
        public uint id;
        public DateTime startTime;
        public DateTime fightEndTime;
        public DateTime showEndTime;

        public static SixThroneTimeDefintion Create(BS2Info bS2Info, int[] node)
        {
            SixThroneTimeDefintion info = new SixThroneTimeDefintion();
            ReadTime(ref info.startTime, "matchStartTime", bS2Info, node);
            ReadTime(ref info.fightEndTime, "matchEndTime", bS2Info, node);
            ReadTime(ref info.showEndTime, "showEndTime", bS2Info, node);
            return info;
        }
        /// <summary>
        /// Follows the same rules as the area version: three numbers give year, month and day, and
        /// anything less gives DateTime.MinValue.
        /// </summary>
        private static void ReadTime(ref DateTime time, string fieldName, BS2Info bS2Info, int[] node)
        {
            int[] fightstarttime = bS2Info.TryGetValue(node, fieldName, out var str) ? str.ToIntArray(',') : null;
            if (fightstarttime != null && fightstarttime.Length >= 3)
            {
                time = new DateTime(fightstarttime[0], fightstarttime[1], fightstarttime[2]);
            }
            else
            {
                time = DateTime.MinValue;
            }
        }
    }

    /// <summary>
    /// One row of the server group table: id and areaNum come from single numbers, and servers
    /// comes from a comma-separated list of server ids.
    /// </summary>
    public class SixThroneRankServerGroupDefintion
    {
        public uint id;
        public uint[] servers;
        public uint areaNum;

        public static SixThroneRankServerGroupDefintion Create(BS2Info bS2Info, int[] node)
        {
            SixThroneRankServerGroupDefintion info = new SixThroneRankServerGroupDefintion();
            bS2Info.TryGetValue(node, "id", out var str);
            info.id = str.ToUInt32();
            bS2Info.TryGetValue(node, "servers", out str);
            info.servers = str.ToUintArray(',');
            bS2Info.TryGetValue(node, "areaNum", out str);
            info.areaNum = str.ToUInt32();
            return info;
        }
    }

    /// <summary>
    /// Loads the skillDes table into a dictionary keyed by skill id. GetInstance re-reads the table
    /// on every call.
    /// </summary>
    public class SkillDesDefined
    {


        /// <summary>
        /// 技能
        /// </summary>
        private const string skill = "skillDes";

        /// <summary>
        /// This dictionary is never cleared, so entries from an earlier load remain after a reload.
        /// </summary>
        private Dictionary<uint, SkillDesDefintion> dic = new Dictionary<uint, SkillDesDefintion>();

        /// <summary>
        /// 返回实例
        /// </summary>
        /// <returns></returns>
        public static SkillDesDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new SkillDesDefined();
            }

            string content;
            byte[] bytes;
            if (DefinedManager.TryByteStream2(skill, out bytes, out content))
            {
                if (!string.IsNullOrEmpty(content))
                {
                    bytes = ConfigUtil.XmlToByteStream2(content);
                }

                _instance.Initialize(bytes);
            }

            return _instance;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="bytes"></param>
        private void Initialize(byte[] bytes)
        {
            BS2Info bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                int[] node = bs2Info.nodeList[i];

                SkillDesDefintion info = SkillDesDefintion.Create(bs2Info, node);
                // On a duplicate id the first row is kept and later rows, including those from a
                // reload, are dropped, so a reload cannot change an existing entry.
                if (!dic.ContainsKey(info.id))
                {
                    dic.Add(info.id, info);
                }
            }
        }

        /// <summary>
        /// GetSkillDesDefintion
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public SkillDesDefintion GetSkillDesDefintion(uint id)
        {
            SkillDesDefintion info;
            // When the id is absent, TryGetValue leaves info null and null is returned.
            dic.TryGetValue(id, out info);
            return info;
        }

        private static SkillDesDefined _instance;
    }

    public class SkillDesDefintion
    {
        /// <summary>
        /// ID
        /// </summary>
        public uint id;
        /// <summary>
        /// des
        /// </summary>
        public string des;
        /// <summary>
        /// name
        /// </summary>
        public string name;
        /// <summary>
        /// nextDes
        /// </summary>
        public string nextDes;
        /// <summary>
        /// 阵营 1 妖 2 仙  3 魔
        /// </summary>
        public byte camp;

        /// <summary>
        /// 技能标签类型
        /// </summary>
        public uint[] tagTypes;

        /// <summary>
        /// Missing columns give 0, an empty string, or null for tagTypes. The tagType column is a
        /// comma-separated list.
        /// </summary>
        public static SkillDesDefintion Create(BS2Info bS2Info, int[] node)
        {
            return new SkillDesDefintion
            {
                id = bS2Info.TryGetValue(node, "id", out string str) ? str.ToUInt32() : 0,
                des = bS2Info.TryGetValue(node, "des", out str) ? str : string.Empty,
                name = bS2Info.TryGetValue(node, "name", out str) ? str : string.Empty,
                nextDes = bS2Info.TryGetValue(node, "nextDes", out str) ? str : string.Empty,
                camp = bS2Info.TryGetValue(node, "camp", out str) ? str.ToByte() : (byte)0,
                tagTypes = bS2Info.TryGetValue(node, "tagType", out str) ? str.ToUintArray(',') : null
            };
        }
    }

    /// <summary>
    /// Holds the snow zone tables: level rows grouped by section, rank reward bands, skill rows
    /// grouped by id, and text and buff rows keyed by id.
    /// </summary>
    public class SnowZoneDefined
    {
        private const string snowZone = "snowZone";
        private const string snowZoneReward = "snowZoneReward";
        private const string snowZoneSystem = "snowZoneSystem";
        private const string snowZoneText = "snowZoneText";
        private const string snowZoneSkillNext = "snowZoneSkillNext";
        /// <summary>
        /// Maps sectionId to that section's level rows in table order. The lookups below read only
        /// sections 10008 and 10015.
        /// </summary>
        private Dictionary<uint, List<SnowZoneDefinition>> _levelListDic = new Dictionary<uint, List<SnowZoneDefinition>>();

        private List<SnowZoneDefinition> _levelList = new List<SnowZoneDefinition>();
        private List<SnowZoneRankDefinition> _rankList = new List<SnowZoneRankDefinition>();
        private Dictionary<uint, List<SnowZoneSkillDefinition>> _skillDict = new Dictionary<uint, List<SnowZoneSkillDefinition>>();
        private Dictionary<uint, SnowZoneTextDefinition> _textDict = new Dictionary<uint, SnowZoneTextDefinition>();

        private Dictionary<uint, SnowZoneBuffDefinion> _buffDic = new Dictionary<uint, SnowZoneBuffDefinion>();

        private static SnowZoneDefined _instance;

        public static SnowZoneDefined GetInstance()
        {
            if (_instance == null)
                _instance = new SnowZoneDefined();
            byte[] bytes;
            string content;
            if (DefinedManager.TryByteStream2(snowZone, out bytes, out content))
            {
                if (!string.IsNullOrEmpty(content))
                {
                    bytes = ConfigUtil.XmlToByteStream2(content);
                }

                _instance.Initialize(bytes);

                // This block is nested in the snowZone branch, so the other four tables load only
                // when the main table is available. Otherwise their collections keep their
                // previous contents.
                if (DefinedManager.TryByteStream2(snowZoneReward, out bytes, out content))
                {
                    if (!string.IsNullOrEmpty(content))
                        bytes = ConfigUtil.XmlToByteStream2(content);
                    _instance.InitializeRnak(bytes);
                }

                if (DefinedManager.TryByteStream2(snowZoneSystem, out bytes, out content))
                {
                    if (!string.IsNullOrEmpty(content))
                        bytes = ConfigUtil.XmlToByteStream2(content);
                    _instance.InitializeSystem(bytes);
                }

                if (DefinedManager.TryByteStream2(snowZoneText, out bytes, out content))
                {
                    if (!string.IsNullOrEmpty(content))
                        bytes = ConfigUtil.XmlToByteStream2(content);
                    _instance.InitializeText(bytes);
                }
                if (DefinedManager.TryByteStream2(snowZoneSkillNext, out bytes, out content))
                {
                    if (!string.IsNullOrEmpty(content))
                        bytes = ConfigUtil.XmlToByteStream2(content);
                    _instance.InitializeSkillNext(bytes);
                }
            }

            return _instance;
        }


        /// <summary>
        /// These hold the highest levelId among rows of section 10008 and of section 10015. Both
        /// reset to 0 on each load and stay 0 when their section has no rows.
        /// </summary>
        public uint snowMaxLevelId;
        public uint sandMaxLevelId;

        private void Initialize(byte[] bytes)
        {
            snowMaxLevelId = 0;
            sandMaxLevelId = 0;
            uint sId = 0;
            var bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                var node = bs2Info.nodeList[i];
                var info = SnowZoneDefinition.Create(bs2Info, node);
                if (info.levelId > snowMaxLevelId && info.sectionId == 10008)
                {
                    snowMaxLevelId = info.levelId;
                }
                if (info.levelId > sandMaxLevelId && info.sectionId == 10015)
                {
                    sandMaxLevelId = info.levelId;
                }
                // A new list starts whenever sectionId differs from the previous row's, and it
                // replaces any list already stored for that section. Rows must therefore be
                // grouped by section: for runs of 10008, 10015 and then 10008 again, the second
                // 10008 run replaces the first and its rows are lost. The dictionary itself is not
                // cleared, so a section missing from a reload keeps its old list.
                if (info.sectionId != sId)
                {
                    sId = info.sectionId;
                    _levelListDic[sId] = new List<SnowZoneDefinition>();
                }

                _levelListDic[sId].Add(info);
            }

            bs2Info.Clear();
        }


        public Dictionary<uint, SnowZoneTextDefinition> textDict
        {
            get { return _textDict; }
        }


        public List<SnowZoneRankDefinition> rankList
        {
            get { return _rankList; }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, or null when that section was not loaded.
        /// </summary>
        public List<SnowZoneDefinition> GetLevelList(bool isSand)
        {
            if (isSand)
            {
                if (_levelListDic.ContainsKey(10015))
                    return _levelListDic[10015];
            }
            else if (_levelListDic.ContainsKey(10008))
            {
                return _levelListDic[10008];
            }

            return null;
        }



        public Dictionary<uint, List<SnowZoneSkillDefinition>> skillDict
        {
            get { return _skillDict; }
        }

        /// <summary>
        /// Rows are kept in table order, and the same list is exposed through rankList.
        /// </summary>
        private void InitializeRnak(byte[] bytes)
        {
            _rankList.Clear();
            var bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                var node = bs2Info.nodeList[i];
                var info = SnowZoneRankDefinition.Create(bs2Info, node);
                _rankList.Add(info);
            }

            bs2Info.Clear();
        }

        private void InitializeSystem(byte[] bytes)
        {
            _skillDict.Clear();
            List<SnowZoneSkillDefinition> group = null;
            uint backId = 0;
            var bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                var node = bs2Info.nodeList[i];
                var info = SnowZoneSkillDefinition.Create(bs2Info, node);
                // A lookup happens only when the id changes from the previous row. Through
                // TryGetValue, rows for an id that comes back later still join its existing group,
                // unlike level rows. For example, ids 1, 1, 2, 1 give group 1 three rows and group
                // 2 one row.
                if (backId != info.id)
                {
                    backId = info.id;
                    if (!_skillDict.TryGetValue(backId, out group))
                    {
                        group = new List<SnowZoneSkillDefinition>();
                        _skillDict.Add(backId, group);
                    }
                }

                group.Add(info);
            }

            bs2Info.Clear();
        }

        private void InitializeText(byte[] bytes)
        {
            _textDict.Clear();
            var bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                var node = bs2Info.nodeList[i];
                var info = SnowZoneTextDefinition.Create(bs2Info, node);
                // Indexer assignment means that on a duplicate id the last row wins, unlike
                // SkillDesDefined, where the first row wins.
                _textDict[info.id] = info;
            }

            bs2Info.Clear();
        }


        private void InitializeSkillNext(byte[] bytes)
        {
            _buffDic.Clear();
            var bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                var node = bs2Info.nodeList[i];
                var info = SnowZoneBuffDefinion.Create(bs2Info, node);
                // Buff rows keyed by id follow the same last-row-wins rule.
                _buffDic[info.id] = info;
            }

            bs2Info.Clear();
        }

        /// <summary>
        /// Returns null when the id is absent.
        /// </summary>
        public SnowZoneTextDefinition GetTextDef(uint id)
        {
            SnowZoneTextDefinition def = null;
            if (_textDict.TryGetValue(id, out def))
            {
                return def;
            }

            return null;
        }

        /// <summary>
        /// isSand picks section 10015 instead of 10008. The method returns the first row whose
        /// levelId equals id, or null when the section was not loaded or no row matches.
        /// </summary>
        public SnowZoneDefinition GetDef(uint id, bool isSand = false)
        {
            if (!isSand)
            {
                List<SnowZoneDefinition> levelList;
                if (_levelListDic.TryGetValue(10008, out levelList))
                {
                    return levelList.Find(p => p.levelId == id);
                }
            }
            else
            {
                List<SnowZoneDefinition> levelList;
                if (_levelListDic.TryGetValue(10015, out levelList))
                {
                    return levelList.Find(p => p.levelId == id);
                }
            }

            return null;
        }

        public List<SnowZoneSkillDefinition> GetSkillDef(uint id)
        {
            List<SnowZoneSkillDefinition> group = null;
            _skillDict.TryGetValue(id, out group);
            // Returns null when the id has no group.
            return group;
        }

        public SnowZoneBuffDefinion GetBuffDef(uint id)
        {
            SnowZoneBuffDefinion def;
            if (_buffDic.TryGetValue(id, out def))
            {
                return def;
            }

            return null;
        }
    }

    /// <summary>
    /// One level row. Each of its three reward lists is built from a type column, an id column and
    /// a number column, passed as raw strings to ActivityItemList.
    /// </summary>
    public class SnowZoneDefinition
    {
        public uint levelId;
        public uint sectionId;
        public string name;
        public bool isBoss;
        public bool isEliteBoss;
        public float treat;
        public ActivityItemList itemList;
        public ActivityItemList firstList;
        public ActivityItemList eternalFirstList;


        public static SnowZoneDefinition Create(BS2Info bS2Info, int[] node)
        {
            SnowZoneDefinition info = new SnowZoneDefinition();

            bS2Info.TryGetValue(node, "id", out var str);
            info.levelId = str.ToUInt32();
            bS2Info.TryGetValue(node, "sectionId", out str);
            info.sectionId = str.ToUInt32();
            bS2Info.TryGetValue(node, "name", out str);
            // Stores the text that LangDefined.GetText returns for the name column, not the raw
            // column value.
            info.name = LangDefined.GetText(str);
            bS2Info.TryGetValue(node, "isBoss", out str);
            info.isBoss = str.ToBool();

            bS2Info.TryGetValue(node, "isEliteBoss", out str);
            info.isEliteBoss = str.ToBool();
            bS2Info.TryGetValue(node, "treat", out str);
            info.treat = str.ToFloat();

            bS2Info.TryGetValue(node, "rewardType", out str);
            var type = str;
            bS2Info.TryGetValue(node, "rewardId", out str);
            var rid = str;
            bS2Info.TryGetValue(node, "rewardNum", out str);
            var rnum = str;
            info.itemList = new ActivityItemList(type, rid, rnum);

            bS2Info.TryGetValue(node, "firstRewardType", out str);
            type = str;
            bS2Info.TryGetValue(node, "firstRewardId", out str);
            rid = str;
            bS2Info.TryGetValue(node, "firstRewardNum", out str);
            rnum = str;
            info.firstList = new ActivityItemList(type, rid, rnum);

            // The unique reward columns fill eternalFirstList.
            bS2Info.TryGetValue(node, "uniqueRewardType", out str);
            type = str;
            bS2Info.TryGetValue(node, "uniqueRewardId", out str);
            rid = str;
            bS2Info.TryGetValue(node, "uniqueRewardNum", out str);
            rnum = str;
            info.eternalFirstList = new ActivityItemList(type, rid, rnum);
            return info;
        }
    }

    /// <summary>
    /// One rank reward band, read from the start and end columns, with a reward list built the same
    /// way as the level rewards.
    /// </summary>
    public class SnowZoneRankDefinition
    {
        public uint start;
        public uint end;

        public ActivityItemList itemList;



        public static SnowZoneRankDefinition Create(BS2Info bS2Info, int[] node)
        {
            SnowZoneRankDefinition info = new SnowZoneRankDefinition();

            bS2Info.TryGetValue(node, "start", out var str);
            info.start = str.ToUInt32();
            bS2Info.TryGetValue(node, "end", out str);
            info.end = str.ToUInt32();

            bS2Info.TryGetValue(node, "rewardType", out str);
            var type = str;
            bS2Info.TryGetValue(node, "rewardId", out str);
            var rid = str;
            bS2Info.TryGetValue(node, "rewardNum", out str);
            var rnum = str;
            info.itemList = new ActivityItemList(type, rid, rnum);
            return info;
        }
    }

    /// <summary>
    /// These are static byte fields rather than constants, so they cannot serve as case labels in a
    /// switch statement and can be reassigned at run time.
    /// </summary>
    public class SnowZoneSkillGroup
    {
        public static byte Pack = 1;
        public static byte Weapon = 2;
        public static byte SandPack = 3;
        public static byte SandWeapon = 4;
    }

    /// <summary>
    /// The values are not contiguous (1, 3, 5, 6), and they follow the same static-field rules as
    /// SnowZoneSkillGroup.
    /// </summary>
    public class SnowZoneSkillType
    {
        public static byte BaseAwardAdd = 1; //基础奖励加成
        public static byte GoldFinger = 3; //金手手指类型
        public static byte HeroPoolAdd = 5; //英雄池加成
        public static byte ButtRondAdd = 6; //轮次加成
    }
}
