// Stand-in for the client's SnowZoneBuffDefinion: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class SnowZoneBuffDefinion
    {
        public static SnowZoneBuffDefinion Create(object p0, object p1)
        { return default; }
        public int lastTurn;
        public uint id;
    }
}
