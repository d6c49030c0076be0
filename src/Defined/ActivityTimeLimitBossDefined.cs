/*
 * Loads the time-limited boss tables into one shared instance. The instance holds boss definitions
 * keyed by activity id and a flat list of rank prizes. GetInstance creates the instance once but
 * reloads each table on every call for which DefinedManager supplies data, first converting XML
 * text to a byte stream when text is present. Each Initialize method clears its collection before
 * refilling it, so a reload replaces the old rows instead of adding to them.
 */
using Qingame.Utils;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityTimeLimitBossDefined
    {
        public const string boss = "activity_timeLimitBoss";
        public const string timeLimitBossRankPrize = "timeLimitBossRankPrize";

        private static ActivityTimeLimitBossDefined _instance;
        private Dictionary<uint, ActivityTimeLimitBossDefinition> _defDic = new Dictionary<uint, ActivityTimeLimitBossDefinition>();
        private List<ActivityTimeLimitRankPrizeDefinition> _rankPrizeList = new List<ActivityTimeLimitRankPrizeDefinition>();

        /// <summary>
        /// Uses the dictionary indexer, so an id that was never loaded throws KeyNotFoundException.
        /// </summary>
        public ActivityTimeLimitBossDefinition GetDefByActivityId(uint id)
        {
            return _defDic[id];
        }

        /// <summary>
        /// Clears the caller's list and fills it with every rank prize whose activityId matches, in
        /// load order. The caller owns the list and can reuse it across calls.
        /// </summary>
        public void GetRankAawardDefineList(uint activityId, List<ActivityTimeLimitRankPrizeDefinition> list)
        {
            list.Clear();

            foreach (var item in _rankPrizeList)
            {
                if (item.activityId == activityId)
                {
                    list.Add(item);
                }
            }
        }

        public static ActivityTimeLimitBossDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ActivityTimeLimitBossDefined();
            }

            byte[] byteStream2 = null;
            // When XML text comes back, the byte stream is rebuilt from it and replaces whatever
            // bytes TryByteStream2 returned.
            if (DefinedManager.TryByteStream2(boss, out byteStream2, out string xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    byteStream2 = ConfigUtil.XmlToByteStream2(xml);
                }
                _instance.InitializeBoss(byteStream2);
            }

            if (DefinedManager.TryByteStream2(timeLimitBossRankPrize, out byteStream2, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    byteStream2 = ConfigUtil.XmlToByteStream2(xml);
                }
                _instance.InitializeRankPrize(byteStream2);
            }

            return _instance;
        }

        /// <summary>
        /// Rows are grouped by consecutive id. A row whose id differs from the previous row's
        /// creates a new boss, and every row, including that first one, adds a hero to the current
        /// boss. For example, ids 5, 5, 7 give boss 5 with two heroes and boss 7 with one.
        /// </summary>
        private void InitializeBoss(byte[] bytes)
        {
            _defDic.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            uint tId = 0;
            ActivityTimeLimitBossDefinition def = null;
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                int[] node = info.nodeList[i];

                info.TryGetValue(node, "id", out string idStr);
                uint id = idStr.ToUInt32();

                // tId starts at 0, so a row with id 0 never starts a new boss. Because
                // Dictionary.Add throws ArgumentException on a duplicate key, an id that reappears
                // after a different id fails.
                if (tId != id)
                {
                    var r = ActivityTimeLimitBossDefinition.Create(info, node);
                    def = r;
                    _defDic.Add(r.id, r);
                    tId = r.id;
                }

                var heroDef = ActivityTimeLimitBossHeroDefiniton.Create(info, node);
                def.heroDefs.Add(heroDef);
            }
            // The parsed table is cleared once every row has been turned into definitions.
            info.Clear();
        }

        private void InitializeRankPrize(byte[] bytes)
        {
            _rankPrizeList.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);

            for (int i = 0; i < info.nodeList.Count; i++)
            {
                int[] node = info.nodeList[i];
                var d = ActivityTimeLimitRankPrizeDefinition.Create(info, node);
                _rankPrizeList.Add(d);
            }
            info.Clear();
        }

    }
}
