/*
 * Holds four monster intrusion tables, each loaded from its own stream: schedule, enemies, entries
 * and award tiers. GetInstance creates the singleton once and on each call tries all four streams
 * in order. Every stream found rebuilds its list and any index derived from it, and a missing one
 * leaves that table as it was last loaded. Enemy rows of group 1 are also indexed by levelId and
 * entry rows are bucketed by group, so lookups use either these dictionaries or a linear search of
 * the lists.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class MonsterIntrudeDefined
    {
        public const string monsterIntrude = "monsterIntrude";
        public List<MonsterIntrudeDefintion> list = new List<MonsterIntrudeDefintion>();

        public const string monsterIntrudeEnemy = "monsterIntrudeEnemy";
        public List<MonsterIntrudeEnemyDefintion> enemylist = new List<MonsterIntrudeEnemyDefintion>();
        /// <summary>
        /// Indexes only enemy rows whose group is 1, keyed by levelId. GetMonster reads from it.
        /// </summary>
        public Dictionary<uint, MonsterIntrudeEnemyDefintion> _enemyDic = new Dictionary<uint, MonsterIntrudeEnemyDefintion>();

        public const string monsterIntrudeEntry = "monsterIntrudeEntry";
        public List<MonsterIntrudeEntryDefintion> Entrylist = new List<MonsterIntrudeEntryDefintion>();

        public const string monsterIntrudeAward = "monsterIntrudeAward";
        public List<MonsterIntrudeAwardDefintion> awardList = new List<MonsterIntrudeAwardDefintion>();

        /// <summary>
        /// Entry rows bucketed by their group column, filled at the same time as Entrylist.
        /// </summary>
        public Dictionary<uint, List<MonsterIntrudeEntryDefintion>> entryGroupDic = new Dictionary<uint, List<MonsterIntrudeEntryDefintion>>();
        
        public static MonsterIntrudeDefined _instance;

        public static MonsterIntrudeDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MonsterIntrudeDefined();
            }


            byte[] bytes;
            string xml;
            // The four loads are independent. A failed lookup skips only its own table, and each
            // loader clears just its own collections.
            if (DefinedManager.TryByteStream2(monsterIntrude, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }

                _instance.Initialize(bytes);
            }

            if (DefinedManager.TryByteStream2(monsterIntrudeEnemy, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }

                _instance.InitializeEnemy(bytes);
            }


            if (DefinedManager.TryByteStream2(monsterIntrudeEntry, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }

                _instance.InitializeEntry(bytes);
            }


            if (DefinedManager.TryByteStream2(monsterIntrudeAward, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }

                _instance.InitializeAward(bytes);
            }

            return _instance;
        }

        /// <summary>
        /// Returns the group's entry list itself, or null when no entry row has that group.
        /// </summary>
        public List<MonsterIntrudeEntryDefintion> GetGroup(uint i)
        {
            List<MonsterIntrudeEntryDefintion> t;
            entryGroupDic.TryGetValue(i, out t);
            return t;
        }

        /// <summary>
        /// Searches every enemy row, not only group 1, for the first row matching both difficultId
        /// and group. Returns null if none matches.
        /// </summary>
        public MonsterIntrudeEnemyDefintion GetChaosBossDefine(uint id,uint group)
        {
            return enemylist.Find(p => p.difficultId == id && p.group == group);
        }
        /// <summary>
        /// Finds only group 1 enemies, since _enemyDic holds no other group. For example, a group 2
        /// row with levelId 40 gives null for GetMonster(40) unless a group 1 row also has levelId
        /// 40.
        /// </summary>
        public MonsterIntrudeEnemyDefintion GetMonster(uint levelId)
        {
            if (_enemyDic.TryGetValue(levelId, out var enemy))
                return enemy;
            return null;
        }



        private void Initialize(byte[] bytes)
        {
            list.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                int[] node = info.nodeList[i];
                MonsterIntrudeDefintion def = MonsterIntrudeDefintion.Create(info, node);

                list.Add(def);
            }
            // Clearing the parsed BS2Info after conversion is repeated by all four loaders.
            info.Clear();
        }

        private void InitializeEnemy(byte[] bytes)
        {
            enemylist.Clear();
            _enemyDic.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var d = MonsterIntrudeEnemyDefintion.Create(info, info.nodeList[i]);
                // A later group 1 row with the same levelId replaces the earlier one in the
                // dictionary, while enemylist keeps both rows.
                if (d.group == 1)
                    _enemyDic[d.levelId] = d;
                enemylist.Add(d);
            }
            info.Clear();
        }

        private void InitializeEntry(byte[] bytes)
        {
            Entrylist.Clear();
            entryGroupDic.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var d = MonsterIntrudeEntryDefintion.Create(info, info.nodeList[i]);
                // The first row of a group creates its bucket, and rows keep their table order
                // inside each bucket.
                if (!entryGroupDic.ContainsKey(d.group))
                    entryGroupDic[d.group] = new List<MonsterIntrudeEntryDefintion>();
                entryGroupDic[d.group].Add(d);
                Entrylist.Add(d);
            }
            info.Clear();
        }

        private void InitializeAward(byte[] bytes)
        {
            awardList.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                var d = MonsterIntrudeAwardDefintion.Create(info, info.nodeList[i]);
                awardList.Add(d);
            }
            info.Clear();
        }
    }

    /// <summary>
    /// One award tier. The limits and mail id come from named columns, and awards bundles the three
    /// prize columns.
    /// </summary>
    public class MonsterIntrudeAwardDefintion
    {
        public uint id;
        public uint minLimit;
        public uint maxLimit;
        public uint mailId;
        public uint[] prizeType;
        public uint[] prizeId;
        public uint[] prizeNum;

        public ActivityItemList awards;

        public static MonsterIntrudeAwardDefintion Create(BS2Info bS2Info, int[] node)
        {
            string text;
            var def = new MonsterIntrudeAwardDefintion
            {
                id = bS2Info.TryGetValue(node, "id", out text) ? text.ToUInt32() : 0,
                minLimit = bS2Info.TryGetValue(node, "minLimit", out text) ? text.ToUInt32() : 0,
                maxLimit = bS2Info.TryGetValue(node, "maxLimit", out text) ? text.ToUInt32() : 0,
                mailId = bS2Info.TryGetValue(node, "mailId", out text) ? text.ToUInt32() : 0
            };

            // The three prize columns are passed to ActivityItemList as raw strings, without
            // checking whether the node has them.
            bS2Info.TryGetValue(node, "prizeType", out var pt);
            bS2Info.TryGetValue(node, "prizeId", out var ant);
            bS2Info.TryGetValue(node, "prizeNum", out var an);
            def.awards = new ActivityItemList(pt, ant, an);
            return def;
        }
    }
   

    /// <summary>
    /// One schedule row: a level, two boss groups and four time points.
    /// </summary>
    public class MonsterIntrudeDefintion
    {
        public uint levelId;
        public uint bossGroup;
        public uint worldBossGroup;
        public DateTime startTime;
        public DateTime endTime;
        public DateTime joinStartTime;
        public DateTime joinEndTime;

        public static MonsterIntrudeDefintion Create(BS2Info bS2Info, int[] node)
        {
            MonsterIntrudeDefintion def = new MonsterIntrudeDefintion();
            string text;
            // Missing levelId and group columns become 0.
            def.levelId = bS2Info.TryGetValue(node, "levelId", out text) ? text.ToUInt32() : 0;
            def.bossGroup = bS2Info.TryGetValue(node, "bossGroup", out text) ? text.ToUInt32() : 0;
            def.worldBossGroup = bS2Info.TryGetValue(node, "worldBossGroup", out text) ? text.ToUInt32() : 0;
            //yyyy,mm,dd,hh,mm,ss
            int[] dates = bS2Info.TryGetValue(node, "startTime", out text) ? text.ToIntArray() : null;
            if (dates != null && dates.Length >= 6)
            {
                def.startTime = new DateTime(dates[0], dates[1], dates[2], dates[3], dates[4], dates[5]);
            }
            else
            {
                def.startTime = DateTime.MinValue;
            }
            int[] datee = bS2Info.TryGetValue(node, "endTime", out text) ? text.ToIntArray() : null;
            if (datee != null && datee.Length >= 6)
            {
                def.endTime = new DateTime(datee[0], datee[1], datee[2], datee[3], datee[4], datee[5]);
            }
            else
            {
                def.endTime = DateTime.MinValue;
            }

            // joinStartTime and joinEndTime are parsed separately from startTime and endTime, so
            // one can be set while another is DateTime.MinValue.
            int[] datejs = bS2Info.TryGetValue(node, "joinStartTime", out text) ? text.ToIntArray() : null;
            if (datejs != null && datejs.Length >= 6)
            {
                def.joinStartTime = new DateTime(datejs[0], datejs[1], datejs[2], datejs[3], datejs[4], datejs[5]);
            }
            else
            {
                def.joinStartTime = DateTime.MinValue;
            }
            int[] datejE = bS2Info.TryGetValue(node, "joinEndTime", out text) ? text.ToIntArray() : null;
            if (datejE != null && datejE.Length >= 6)
            {
                def.joinEndTime = new DateTime(datejE[0], datejE[1], datejE[2], datejE[3], datejE[4], datejE[5]);
            }
            else
            {
                def.joinEndTime = DateTime.MinValue;
            }
            return def;
        }
    }

}
