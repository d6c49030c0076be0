// Stand-in for the client's DamageStatisticsPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Opened after a fight, it lists each side's statistics (GetList of "Member" and "Enemy").
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DamageStatisticsPanel : BasePanel
    {
        // The rows shown: the members' and the enemies'.
        private List<UnitFightStatistics> _mList;
        private List<UnitFightStatistics> _eList;

        public override void Init(object obj = null, bool isResume = false)
        {
            _mList = GetList("Member");
            _eList = GetList("Enemy");
        }

        // The statistics of one side (its tag) of the fight just shown, as the fight's statistics handler counts them.
        public List<UnitFightStatistics> GetList(string tag)
        {
            return new List<UnitFightStatistics>(FightManager.statisticsHandler.GetUnitFightStatistics(tag).Values);
        }
    }
}
