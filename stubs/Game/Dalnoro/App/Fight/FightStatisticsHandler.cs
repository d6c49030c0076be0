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
        public FightLogInfo fightLogInfo;
        public void GetUnitInfo(object p0, out FightUnitInfo p1, out FightPetInfo p2)
        { p1 = default; p2 = default; }
        public bool isCalculationStatistics;
    }
}
