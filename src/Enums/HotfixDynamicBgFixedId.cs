/*
 * Maps screens to background ids held in static fields that are not readonly, so any code can
 * reassign them at runtime.
 */
namespace Dalnoro.Enums
{
    internal class HotfixDynamicBgFixedId
    {
        public static uint petNewBg = 1015;

        /// <summary>
        /// GuildDuplicate, TopArena and GuildRedPacket all use 1005, and reassigning one leaves the
        /// others unchanged.
        /// </summary>
        public static uint GuildDuplicate = 1005;
        public static uint GuildDuplicate2 = 1016;

        public static uint SnowZone1 = 1017;
        public static uint SnowZone2 = 1018;
        public static uint SnowZone3 = 1019;

        public static uint SandGreen1 = 1813;
        public static uint SandGreen2 = 1814;

        public static uint TopArena = 1005;

        /// <summary>
        /// 活动返利背景
        /// </summary>
        public static uint ActivityMonoMainBg = 1154;

        public static uint GuildRedPacket = 1005;

        /// <summary>
        /// AncientWars, HeroPathPVEBg and OtherWorld all use 1812.
        /// </summary>
        public static uint AncientWars = 1812;

        public static uint VirtualDreamland = 1815;
        public static uint VirtualDreamlandTeam = 1816;

        public static uint ThreeThrone = 1817;

        public static uint HeroPathPVEBg = 1812;

        public static uint OtherWorld = 1812;
    }
}
