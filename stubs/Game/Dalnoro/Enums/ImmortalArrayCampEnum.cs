// Stand-in for the client's ImmortalArrayCampEnum: named constants.

namespace Dalnoro.Enums
{
    public static class ImmortalArrayCampEnum
    {
        public const int A = 1;
    }
}
