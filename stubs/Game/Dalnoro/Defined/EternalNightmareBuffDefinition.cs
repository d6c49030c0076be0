// Stand-in for the client's EternalNightmareBuffDefinition: one definition row, with the fields the hot-fix reads.
using JetBrains.Annotations;

namespace Dalnoro.Defined
{
    public class EternalNightmareBuffDefinition
    {
        public CanBeNullAttribute attribute;
        public string name;
    }
}
