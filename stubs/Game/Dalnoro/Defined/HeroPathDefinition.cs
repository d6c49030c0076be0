// Stand-in for the client's HeroPathDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class HeroPathDefinition
    {
        public uint id;
        public string name;
    }
}
