/*
 * Loads two player log tables: entries keyed by id with a group id, and time windows that say
 * which group is shown. GetInstance reloads both from DefinedManager on every call, each
 * independently, with XML text taking precedence over the byte stream. GetCurTimeDefintion picks
 * the window containing the current server time, and GetDefintions returns the entries of a group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qingame;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class PlayerLogDefined
    {
        /// <summary>
        /// Table keys passed to DefinedManager.TryByteStream2.
        /// </summary>
        public const string playerLog = "censusItem";
        public const string playerLogTime = "playerExpericnce";

        private static PlayerLogDefined _instance;
        public static PlayerLogDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new PlayerLogDefined();
            }
            byte[] bytes;
            string xml;
            if (DefinedManager.TryByteStream2(playerLog, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }
                _instance.Initialize(bytes);
            }
            // The time table is loaded even when the entry table is missing, and vice versa.
            if (DefinedManager.TryByteStream2(playerLogTime, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }
                _instance.InitializeTime(bytes);
            }
            return _instance;
        }

        /// <summary>
        /// Returns null for an id not in the entry table.
        /// </summary>
        public PlayerLogDefintion GetDef(uint id)
        {
            PlayerLogDefintion def;
            if(Defs.TryGetValue(id,out def))
            {
                return def;
            }

            return null;
        }

        /// <summary>
        /// Builds a new list from the dictionary values on every call, so its order follows
        /// dictionary enumeration, not the table.
        /// </summary>
        public List<PlayerLogDefintion> GetDefintions(uint group)
        {
            return Defs.Values.ToList().FindAll(p => p.groupId == group);
        }

        /// <summary>
        /// Bounds are inclusive at both ends. If several windows overlap, the first in table order
        /// wins; with none, the result is null.
        /// </summary>
        public PlayerLogTimeDefintion GetCurTimeDefintion()
        {
            DateTime nowTime = App.TimeDate.TimeManager.GetServerLocalDateTime();
            return timeDefs.Find(p => p.startTime <= nowTime && p.endTime >= nowTime);
        }

        /// <summary>
        /// Entries keyed by id; Initialize uses Dictionary.Add, which throws on a duplicate id in
        /// the table.
        /// </summary>
        private Dictionary<uint, PlayerLogDefintion> Defs = new Dictionary<uint, PlayerLogDefintion>();

        /// <summary>
        /// Time windows in table order, searched by GetCurTimeDefintion.
        /// </summary>
        private List<PlayerLogTimeDefintion> timeDefs = new List<PlayerLogTimeDefintion>();


        public PlayerLogDefined()
        {
        }

        private void Initialize(byte[] bytes)
        {
            Defs.Clear();
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                int[] node = bs2.nodeList[i];
                PlayerLogDefintion def = PlayerLogDefintion.Create(bs2, node);
                Defs.Add(def.id, def);
            }
            bs2.Clear();
        }

        private void InitializeTime(byte[] bytes)
        {
            timeDefs.Clear();
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                int[] node = bs2.nodeList[i];
                PlayerLogTimeDefintion def = PlayerLogTimeDefintion.Create(bs2, node);
                timeDefs.Add(def);
            }
            bs2.Clear();
        }

    }

    /// <summary>
    /// A display window: the entry group to show and its start and end time.
    /// </summary>
    public class PlayerLogTimeDefintion
    {
        public uint id;

        public DateTime dataStartTime;
        public DateTime startTime;
        public DateTime endTime;
        public uint LogGroup;

        public static PlayerLogTimeDefintion Create(BS2Info bS2Info, int[] node)
        {
            PlayerLogTimeDefintion def = new PlayerLogTimeDefintion();
            string str;
            bS2Info.TryGetValue(node, "id", out str);
            def.id = str.ToUInt32();

            bS2Info.TryGetValue(node, "censusItemGroup", out str);
            def.LogGroup = str.ToUInt32();

            bS2Info.TryGetValue(node, "showStartTime", out str);
            int[] times = str.ToIntArray(',');

            // Needs six integers (year, month, day, hour, minute, second). With fewer, startTime
            // keeps its default, DateTime.MinValue.
            if (times.Length >= 6)
            {
                def.startTime = new DateTime(times[0], times[1], times[2], times[3], times[4],
                    times[5]);
            }

            bS2Info.TryGetValue(node, "showSEndTime", out str);
            times = str.ToIntArray(',');

            // A short end value leaves endTime at DateTime.MinValue, which makes the window match
            // no current time.
            if (times.Length >= 6)
            {
                def.endTime = new DateTime(times[0], times[1], times[2], times[3], times[4],
                    times[5]);
            }
            return def;
        }
    }

    /// <summary>
    /// One player log entry with its group, display text and title settings.
    /// </summary>
    public class PlayerLogDefintion
    {
        public uint id;
        public uint groupId;
        public uint[] type;
        public string text;
        public uint awardTitle;
        public uint[] titleLimit;
        public uint titleSort;
        public bool isHide;
        public bool isDefaultShow;
        public static PlayerLogDefintion Create(BS2Info bS2Info, int[] node)
        {
            PlayerLogDefintion def = new PlayerLogDefintion();
            string str;
            bS2Info.TryGetValue(node, "id", out str);
            def.id = str.ToUInt32();

            bS2Info.TryGetValue(node, "groupId", out str);
            def.groupId = str.ToUInt32();

            bS2Info.TryGetValue(node, "titleId", out str);
            def.awardTitle = str.ToUInt32();

            bS2Info.TryGetValue(node, "text", out str);
            // The table stores a text key, which is resolved here once at load time through
            // LangDefined.
            def.text = LangDefined.GetText(str);

            bS2Info.TryGetValue(node, "type", out str);
            def.type = str.ToUintArray(',');

            bS2Info.TryGetValue(node, "titlePriority", out str);
            def.titleSort = str.ToUInt32();

            bS2Info.TryGetValue(node, "getTitleLimit", out str);
            def.titleLimit = str.ToUintArray(',');

            bS2Info.TryGetValue(node, "isHide", out str);
            // Only the value 1 sets the flag; any other number leaves it false, and the same holds
            // for isDefaultShow.
            def.isHide = str.ToUInt32()==1;

            bS2Info.TryGetValue(node, "isShow", out str);
            def.isDefaultShow = str.ToUInt32() == 1;

            return def;
        }
    }
}
