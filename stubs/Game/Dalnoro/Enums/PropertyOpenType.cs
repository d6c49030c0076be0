// Stand-in for the client's PropertyOpenType: named constants.

namespace Dalnoro.Enums
{
    public static class PropertyOpenType
    {
        public const int Normal = 1;
    }
}
