// Stand-in for the client's SnowZoneBuffDefinion: one definition row, with the fields the hot-fix reads.
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class SnowZoneBuffDefinion
    {
        public static SnowZoneBuffDefinion Create(BS2Info info, int[] node)
        {
            return DefinitionColumns.Read(new SnowZoneBuffDefinion(), info, node);
        }
        public int lastTurn;
        public uint id;
    }
}
