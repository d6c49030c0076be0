// Stand-in for the client's EEquipPart: named constants.

namespace Dalnoro.Enums
{
    public static class EEquipPart
    {
        public const int Artifact = 1;
    }
}
