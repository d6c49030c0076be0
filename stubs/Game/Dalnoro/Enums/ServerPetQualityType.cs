// Stand-in for the client's ServerPetQualityType: named constants.

namespace Dalnoro.Enums
{
    public static class ServerPetQualityType
    {
        public const int Green = 1;
    }
}
