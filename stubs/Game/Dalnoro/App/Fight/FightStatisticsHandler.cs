// Stand-in for the client's FightStatisticsHandler: keeps what it is given and hands it back.
using System.Collections.Generic;
using Dalnoro;

namespace Dalnoro.App.Fight
{
    public class FightStatisticsHandler
    {
        public void Calculation()
        { }
        public void Clear()
        { }
        private UnitFightStatistics GetUnitFightStatistics(byte p0, bool p1)
        { return default; }
        private Dictionary<string, Dictionary<byte, UnitFightStatistics>> _tagMap = new Dictionary<string, Dictionary<byte, UnitFightStatistics>>();

        // The statistics of one side (its tag), by cell index.
        public Dictionary<byte, UnitFightStatistics> GetUnitFightStatistics(string tag)
        {
            Dictionary<byte, UnitFightStatistics> dic;
            if (!_tagMap.TryGetValue(tag, out dic))
            {
                dic = new Dictionary<byte, UnitFightStatistics>();
                _tagMap[tag] = dic;
            }
            return dic;
        }
        public FightLogInfo fightLogInfo;
        public void GetUnitInfo(object p0, out FightUnitInfo p1, out FightPetInfo p2)
        { p1 = default; p2 = default; }
        public bool isCalculationStatistics;
    }
}
