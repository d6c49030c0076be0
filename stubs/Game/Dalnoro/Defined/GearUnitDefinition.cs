// Stand-in for the client's GearUnitDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class GearUnitDefinition
    {
        public string des;
        public string icon;
        public uint levelId;
        public string name;
        public int param1;
        public object score;
        public uint sectionId;
        public const int Treasure = 1;
        public int type;
    }
}
