// Stand-in for the client's FightPositionInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.Fight
{
    public class FightPositionInfo
    {
        public int cellIndex;
        public uint uid;
        public uint unitId;
        public uint userId;
    }
}
