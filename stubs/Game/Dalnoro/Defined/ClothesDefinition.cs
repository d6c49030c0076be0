// Stand-in for the client's ClothesDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class ClothesDefinition
    {
        public int camp;
        public byte id;
        public bool isHide;
        public SkinDefinition skinDefinition;
        public byte star;
        public string name;
    }
}
