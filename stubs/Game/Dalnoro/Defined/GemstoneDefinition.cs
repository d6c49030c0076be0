// Stand-in for the client's GemstoneDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class GemstoneDefinition
    {
        public string baseAttr;
        public double baseValue;
        public byte exCamp;
        public string exCampAttr;
        public double exCampValue;
        public byte gemId;
        public uint level;
        public byte quality;
        public byte type;
        public byte id;
    }
}
