// Stand-in for the client's FightStatisticsHandler: keeps what it is given and hands it back.
using System;
using System.Collections.Generic;
using Dalnoro;

namespace Dalnoro.App.Fight
{
    public class FightStatisticsHandler
    {
        // Sums each unit's damage dealt, damage taken and cure over the fight's log (its opening and its rounds).
        public void Calculation()
        {
            if (isCalculationStatistics || fightLogInfo == null)
            {
                return;
            }
            fightLogInfo.startInfoList.ForEach(Count);
            fightLogInfo.fightRoundList.ForEach(Count);
            isCalculationStatistics = true;
        }
        private void Count(BaseFightInfo info)
        {
            FightHpChangeInfo hp = info as FightHpChangeInfo;
            if (hp != null)
            {
                UnitFightStatistics target = GetUnitFightStatistics(hp.cellIndex, false);
                UnitFightStatistics source = GetUnitFightStatistics((byte)hp.sourceCellIndex, false);
                if (hp.hpChange < 0 && target != null)
                {
                    target.takeDamage -= hp.hpChange;
                }
                if (hp.hpChange < 0 && source != null)
                {
                    source.damage -= hp.hpChange;
                }
                if (hp.hpChange > 0 && source != null)
                {
                    source.cure += hp.hpChange;
                }
            }
            info.subList.ForEach(Count);
        }
        public void Clear()
        {
            fightLogInfo = null;
            isCalculationStatistics = false;
            _tagMap.Clear();
        }
        // The statistics of the unit or pet at a cell, under its side's tag ("Member" or "Enemy"); made on first
        // use unless only looked up (isGet).
        private UnitFightStatistics GetUnitFightStatistics(byte cellIndex, bool isGet)
        {
            FightUnitInfo unit;
            FightPetInfo pet;
            GetUnitInfo(cellIndex, out unit, out pet);
            if (unit == null && pet == null)
            {
                return null;
            }
            Dictionary<byte, UnitFightStatistics> dic = GetSide((unit != null ? unit.isMember : pet.isMember) ? "Member" : "Enemy");
            UnitFightStatistics statistics;
            if (!dic.TryGetValue(cellIndex, out statistics) && !isGet)
            {
                statistics = new UnitFightStatistics { cellIndex = cellIndex, heroInfo = unit, petInfo = pet };
                dic[cellIndex] = statistics;
            }
            return statistics;
        }
        private Dictionary<string, Dictionary<byte, UnitFightStatistics>> _tagMap = new Dictionary<string, Dictionary<byte, UnitFightStatistics>>();

        // The statistics of one side (its tag), by cell index, counted over the fight's log on first ask (src's
        // statistics screen asks only this, also of the handlers it makes for the other fights of a log).
        public Dictionary<byte, UnitFightStatistics> GetUnitFightStatistics(string tag)
        {
            Calculation();
            return GetSide(tag);
        }
        private Dictionary<byte, UnitFightStatistics> GetSide(string tag)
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
        public void GetUnitInfo(object cellIndex, out FightUnitInfo unitInfo, out FightPetInfo petInfo)
        {
            int cell = Convert.ToInt32(cellIndex);
            unitInfo = fightLogInfo != null ? fightLogInfo.fightUnitList.Find(p => p.cellIndex == cell) : null;
            petInfo = fightLogInfo != null ? fightLogInfo.fightPetList.Find(p => p.cellIndex == cell) : null;
        }
        public bool isCalculationStatistics;
    }
}
