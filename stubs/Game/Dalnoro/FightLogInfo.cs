// Stand-in for the client's FightLogInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.Fight;

namespace Dalnoro
{
    public class FightLogInfo
    {
        public List<FightPetInfo> fightPetList = new List<FightPetInfo>();
        public List<FightRoundInfo> fightRoundList = new List<FightRoundInfo>();
        public List<FightUnitInfo> fightUnitList = new List<FightUnitInfo>();
        public bool isWin;
        public bool serverFightOver;
        public List<BaseFightInfo> startInfoList = new List<BaseFightInfo>();
    }
}
