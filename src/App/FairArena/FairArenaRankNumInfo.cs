/*
 * Plain record pairing a rank id with a count and a time.
 */
using System;

namespace Dalnoro.App.FairArena
{
    public class FairArenaRankNumInfo
    {
        public uint rankId;
        public int num;
        public DateTime time;
    }
}
