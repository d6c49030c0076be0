// Stand-in for the client's DuplicateAutoPlayTimeInfo: one span of auto-play on one level.
using System;

namespace Dalnoro.App.Duplicate
{
    public class DuplicateAutoPlayTimeInfo
    {
        public uint fortId;
        public uint levelId;
        public byte difficulty;
        public DateTime startTime;
        public DateTime endTime;
        public DateTime lastTime;
    }
}
