// Stand-in for the client's GearKitsDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class GearKitsDefinition
    {
        public const byte Direction = 1;
        public string icon;
        public byte IconSub(int p0)
        { return default; }
        public const byte Jump = 2;
        public string name;
        public byte type;
        public string kitsDes;
    }
}
