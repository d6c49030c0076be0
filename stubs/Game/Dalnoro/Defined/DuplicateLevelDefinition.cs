// Stand-in for the client's DuplicateLevelDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class DuplicateLevelDefinition
    {
    }
}
