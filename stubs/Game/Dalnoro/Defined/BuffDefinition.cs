// Stand-in for the client's BuffDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class BuffDefinition
    {
        public uint iconId;
        public int maxOverlay;
        public object name;
        public int type;
    }
}
