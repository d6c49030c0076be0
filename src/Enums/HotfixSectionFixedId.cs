/*
 * Section ids as uint constants; MonsterIntrude is 1002, four digits, while the others are in the
 * 10000 range.
 */
namespace Dalnoro.Enums
{
    public static class HotfixSectionFixedId
    {
        public const uint SnowZone = 10008;
        public const uint SandGreen = 10015;
        //特殊科研限时boss
        public const uint TimeLimitBoss = 10011;
        public const uint VirtualDreamlandTeam = 10018;
        public const uint VirtualDreamlandBoss = 10019;
        public const uint MonsterIntrude = 1002;
    }
}
