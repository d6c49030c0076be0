// Stand-in for the client's hero level row: the experience and gold one hero level costs, and the experience up to it.

namespace Dalnoro.Defined
{
    public class HeroLevelDefinition
    {
        public uint level;
        public uint exp;
        public uint needGold;
        public uint totalExp;
    }
}
