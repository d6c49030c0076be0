// Stand-in for the client's FormationSource: named constants.

namespace Dalnoro.Enums
{
    public static class FormationSource
    {
        public const int TheGuildWarDefense = 1;
    }
}
