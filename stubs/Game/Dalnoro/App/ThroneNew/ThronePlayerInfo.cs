// Stand-in for the client's ThronePlayerInfo: holds the fields the hot-fix reads.
using Dalnoro.App.Arena;

namespace Dalnoro.App.ThroneNew
{
    public class ThronePlayerInfo
    {
        public ArenaPlayerInfo arenaPlayerInfo;
        public uint[] mirrorId;
        public uint roleId;
    }
}
