// Stand-in for the client's GearBuffDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class GearBuffDefinition
    {
        public string buffIcon;
        public string des;
        public uint duration;
        public const int Invisible = 1;
        public string name;
        public int type;
    }
}
