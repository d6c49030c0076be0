// Stand-in for the client's TeamArenaTeamInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class TeamArenaTeamInfo
    {
        public TeamArenaPlayerInfo captain;
        public uint id;
        public List<TeamArenaPlayerInfo> playerList = new List<TeamArenaPlayerInfo>();
        public int fightPower;
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();
        public uint userId;
    }
}
