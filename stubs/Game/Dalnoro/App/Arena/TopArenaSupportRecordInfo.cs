// Stand-in for the client's top-arena support record: whom the player backed in which fight group.
using System;

namespace Dalnoro.App.Arena
{
    public class TopArenaSupportRecordInfo
    {
        public int FightGroup;
        public uint UserId;
        public DateTime Time;
    }
}
