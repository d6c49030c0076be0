/*
 * Monopoly activity types as uint constants from 1 to 5, so zero has no name.
 */
namespace Dalnoro.Enums
{
    public static class HotActivityMonopolyTypeEnum
    {
        public const uint Noraml = 1;
        public const uint Check = 2;
        public const uint ActionPoint = 3;
        public const uint Forking = 4;
        public const uint Alert = 5;
    }
}
