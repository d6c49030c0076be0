// Stand-in for the client's top-arena champion pairing: two records of one fight group.
using System;

namespace Dalnoro.App.Arena
{
    public class TopArenaChampionGroupInfo
    {
        public int Type;
        public int IsFail;
        public int FightGroup;
        public DateTime Time;
        public TopArenaChampionInfo first;
        public TopArenaChampionInfo second;
        public uint[] Event;
        public int[] RecordIds;

        // Finished once either side has won.
        public bool IsFinish
        {
            get { return (first != null && first.IsWin) || (second != null && second.IsWin); }
        }

        public TopArenaChampionInfo Winner
        {
            get { return first != null && first.IsWin ? first : second != null && second.IsWin ? second : null; }
        }
    }
}
