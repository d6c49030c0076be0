// Stand-in for the client's ImmortalArrayCampType: named constants.

namespace Dalnoro.Enums
{
    public static class ImmortalArrayCampType
    {
        public const int Hight = 1;
        public const int Normal = 2;
    }
}
