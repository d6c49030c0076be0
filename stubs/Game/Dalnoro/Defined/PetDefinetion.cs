// Stand-in for the client's PetDefinetion: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class PetDefinetion
    {
        public float size;
    }
}
