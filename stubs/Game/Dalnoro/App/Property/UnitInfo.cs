// Stand-in for the client's UnitInfo: holds the fields the hot-fix reads.
using Dalnoro.Hotfix;

namespace Dalnoro.App.Property
{
    public class UnitInfo : BaseGameHotFixInfoExtend
    {
        private int _sortPower;
        public byte rank;
        public uint unitId;
        public uint level;
        public uint uid;
    }
}
