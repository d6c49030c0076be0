/*
 * Loads the boss stage table into two lookups held by a singleton created on first use. Stage
 * definitions are stored by levelId. One boss display entry is stored per distinct minLevel, and
 * the smallest minLevel seen is tracked. GetInstance reloads the table whenever DefinedManager
 * reports it available, and GetDefinition reads the stage lookup.
 */
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class VoidStateTeamBossDefined
    {
        private static VoidStateTeamBossDefined _instance;
        public readonly Dictionary<uint, VoidStateTeamBosslvDefinition> lvDict = new Dictionary<uint, VoidStateTeamBosslvDefinition>();
        private readonly Dictionary<uint, VoidStateTeamBossDefinition> _dict = new Dictionary<uint, VoidStateTeamBossDefinition>();
        private const string voidStateTeamBoss = "voidStateTeamBoss";
        public uint minLevel;

        public static VoidStateTeamBossDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new VoidStateTeamBossDefined();
            }
            if (DefinedManager.TryByteStream2(voidStateTeamBoss, out byte[] buffer, out string text))
            {
                if (!string.IsNullOrEmpty(text))
                {
                    buffer = ConfigUtil.XmlToByteStream2(text);
                }
                _instance.Initialize(buffer);
            }
            return _instance;
        }

        void Initialize(byte[] bytes)
        {
            _dict.Clear();
            lvDict.Clear();
            // Starting at uint.MaxValue lets the first row always lower it; with no rows it stays
            // at uint.MaxValue.
            minLevel = uint.MaxValue; //等级控制，最小的等级。

            BS2Info bS2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            int count = bS2Info.nodeList.Count;
            for (int i = 0; i < count; ++i)
            {
                VoidStateTeamBossDefinition voidStateTeamBossDefinition = VoidStateTeamBossDefinition.Create(bS2Info, bS2Info.nodeList[i]);
                // Assigning through the indexer means a repeated levelId overwrites the earlier
                // row.
                _dict[voidStateTeamBossDefinition.levelId] = voidStateTeamBossDefinition;

                //等级控制，最小等级
                VoidStateTeamBosslvDefinition lvDef = null;
                // Only the first row for each minLevel creates a display entry: rows with minLevel
                // 30, 10, 30 give two entries, and minLevel ends at 10.
                if (!lvDict.TryGetValue(voidStateTeamBossDefinition.minLevel, out lvDef))
                {
                    lvDef = VoidStateTeamBosslvDefinition.Create(bS2Info, bS2Info.nodeList[i]);
                    lvDict[lvDef.minLevel] = lvDef;
                    if (minLevel > lvDef.minLevel)
                    {
                        minLevel = lvDef.minLevel;
                    }
                }
            }
            bS2Info.Clear();
        }

        public VoidStateTeamBossDefinition GetDefinition(uint levelId)
        {
            // Returns null when levelId is not loaded.
            _dict.TryGetValue(levelId, out VoidStateTeamBossDefinition res);
            return res;
        }
    }
}
