// Stand-in for the client's NewTeamArenaData: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.App.Arena
{
    public class NewTeamArenaData
    {
        public List<NewTeamArenaOrderInfo> AtkPosDic = new List<NewTeamArenaOrderInfo>();
        public void Clear()
        {
            AtkPosDic.Clear();
            DefPosDic.Clear();
            FightTimes = 0;
            FightTimesDic.Clear();
            isSigned = false;
            rank = 0;
            score = 0;
        }
        public List<NewTeamArenaOrderInfo> DefPosDic = new List<NewTeamArenaOrderInfo>();
        public int FightTimes;
        public Dictionary<uint, int> FightTimesDic = new Dictionary<uint, int>();
        public bool isSigned;
        public uint rank;
        public int score;
    }
}
