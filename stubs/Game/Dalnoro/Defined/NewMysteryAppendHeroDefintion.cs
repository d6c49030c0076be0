// Stand-in for the client's NewMysteryAppendHeroDefintion: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class NewMysteryAppendHeroDefintion
    {
        public uint level;
        public int rank;
    }
}
