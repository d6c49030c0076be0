// Stand-in for the client's UnitFightStatistics: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.App.Fight
{
    public class UnitFightStatistics
    {
        private FightPetInfo _petInfo;
        public FightPetInfo petInfo
        {
            get { return _petInfo; }
            set { _petInfo = value; }
        }
        private FightUnitInfo _heroInfo;
        public FightUnitInfo heroInfo
        {
            get { return _heroInfo; }
            set { _heroInfo = value; }
        }
        private bool _isGetInfo;
        public int cellIndex;
        public long cure;
        public long damage;
        public Dictionary<string, object> emptyHotObject = new Dictionary<string, object>();
        public int shieldCure;
        public long takeDamage;
    }
}
