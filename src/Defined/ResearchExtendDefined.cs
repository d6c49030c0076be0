/*
 * Loads two research tables into a shared singleton. Rows of researchExtend are grouped first by
 * pro and then by researchId into GuildResearchDefinition entries, each holding its level rows.
 * Rows of researchExtendShow go into a flat list. GetInstance re-reads both tables on every call,
 * and each initializer clears its own collection first, so a reload replaces the data rather than
 * adding to it. Lookups take a pro and a researchId and return null on a miss.
 */
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ResearchExtendDefined
    {
        private const string researchExtend = "researchExtend";
        private const string researchExtendShow = "researchExtendShow";
        /// <summary>
        /// Maps each pro to its research definitions, kept in the order each research first appears
        /// in the table.
        /// </summary>
        private Dictionary<byte, List<GuildResearchDefinition>> _researchDic = new Dictionary<byte, List<GuildResearchDefinition>>();
        private static ResearchExtendDefined _instance;
        private List<GuildResearchShowDefinition> _showList = new List<GuildResearchShowDefinition>();

        public static ResearchExtendDefined GetInstance()
        {
            if (_instance == null)
                _instance = new ResearchExtendDefined();
            byte[] bytes;
            string content;
            // The two tables load independently: when one is not available, its collection keeps
            // its previous contents.
            if (DefinedManager.TryByteStream2(researchExtend, out bytes, out content))
            {
                if (!string.IsNullOrEmpty(content))
                    bytes = ConfigUtil.XmlToByteStream2(content);
                _instance.Initialize(bytes);
            }

            if (DefinedManager.TryByteStream2(researchExtendShow, out bytes, out content))
            {
                if (!string.IsNullOrEmpty(content))
                    bytes = ConfigUtil.XmlToByteStream2(content);
                _instance.InitializeShow(bytes);
            }
            return _instance;
        }

        private void Initialize(byte[] bytes)
        {
            _researchDic.Clear();
            var bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            List<GuildResearchDefinition> proList = null;
            GuildResearchDefinition research = null;
            // -1 lies outside the byte range of pro, so the first row always enters the pro branch
            // and sets proList.
            int lastPro = -1;
            uint researchId = 0;
            for (var i = 0; i < bs2Info.nodeList.Count; i++)
            {
                var def = GuildResearchLevelDefinition.Create(bs2Info, bs2Info.nodeList[i]);
                if (lastPro != def.pro)
                {
                    // Rows need not be sorted by pro, because an existing list is reused when a
                    // pro comes back after other pros.
                    if (!_researchDic.TryGetValue(def.pro, out proList))
                    {
                        proList = new List<GuildResearchDefinition>();
                        _researchDic[def.pro] = proList;
                    }

                    lastPro = def.pro;
                    // Resetting research forces the lookup below even when the next row has the
                    // same researchId but belongs to a different pro.
                    research = null;
                }

                // A research is looked up only when its id or its pro changes from the previous row.
                if (research == null || researchId != def.researchId)
                {
                    researchId = def.researchId;
                    research = proList.Find(p => p.researchId == researchId);
                    if (research == null)
                    {
                        // The research entry is built from the first row seen for this pro and
                        // researchId, and later rows only add levels to it.
                        research = GuildResearchDefinition.Create(bs2Info, bs2Info.nodeList[i], def);
                        proList.Add(research);
                    }
                }

                // maxLevel only grows. For example, rows with levels 1, 3 and 2 raise it to 3,
                // unless it already started higher.
                if (def.level > research.maxLevel)
                    research.maxLevel = def.level;
                research.subList.Add(def);
            }

            // The parsed rows are released once every definition has been built.
            bs2Info.Clear();
        }

        private void InitializeShow(byte[] bytes)
        {
            var bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            _showList.Clear();
            for (var i = 0; i < bs2Info.nodeList.Count; i++)
            {
                var def = GuildResearchShowDefinition.Create(bs2Info, bs2Info.nodeList[i]);
                _showList.Add(def);
            }

            bs2Info.Clear();
        }

        public GuildResearchDefinition GetResearchDef(byte pro, uint researchId)
        {
            List<GuildResearchDefinition> researchList = null;
            GuildResearchDefinition def = null;
            if (_researchDic.TryGetValue(pro, out researchList))
            {
                // Returns null when the pro has no list or when no research in that list has this
                // id.
                def = researchList.Find(p => p.researchId == researchId);
            }

            return def;
        }

        public Dictionary<byte, List<GuildResearchDefinition>> GetResarchDefDic()
        {
            // Returns the live dictionary rather than a copy, so a holder of it sees the
            // dictionary cleared and refilled when GetInstance runs again.
            return _researchDic;
        }

        public GuildResearchShowDefinition GetResearchShowDef(byte pro, uint researchId)
        {
            // Linear search that returns the first match in load order, or null.
            return _showList.Find(item => item.pro == pro && item.researchId == researchId);
        }
    }
}
