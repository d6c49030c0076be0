// Stand-in for the client's EternalNightmareBuffDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class EternalNightmareBuffDefinition
    {
        public string attribute;
        public string name;
    }
}
