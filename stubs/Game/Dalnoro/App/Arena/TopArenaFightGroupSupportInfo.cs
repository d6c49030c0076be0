// Stand-in for the client's TopArenaFightGroupSupportInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.App.Arena
{
    public class TopArenaFightGroupSupportInfo
    {
        public void Add(uint p0, int p1)
        { }
        public int FightGroup;
        public void Set(uint p0, int p1)
        { }
        public List<int> SupportGearList = new List<int>();
        public List<uint> UserIdList = new List<uint>();
    }
}
