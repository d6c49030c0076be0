// Stand-in for the client's TeamArenaTeamInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class TeamArenaTeamInfo
    {
        public TeamArenaPlayerInfo captain;
        public List<object> playerList = new List<object>();
        public int fightPower;
        public Dictionary<object, object> passHotData = new Dictionary<object, object>();
        public uint userId;
    }
}
