// Stand-in for the client's DynamicBgFixedId: the background ids of panels, which the hot-fix may reassign.
// Left empty: GetHeroEffect (src's patch replaces it whole).

namespace Dalnoro.Enums
{
    public static class DynamicBgFixedId
    {
        public static uint BaseActivity = 1001;
        public static uint FightSetting = 1002;
        public static uint HeroMain = 1003;
        public static uint ArenaMain = 1004;
        public static uint Shop = 1006;
        public static uint HeroStarUp = 1007;
        public static uint SealLandSelect = 1008;
        public static uint Gacha = 1009;
        public static uint GuildHall = 1010;
        public static uint HeroList = 1011;
        public static uint BagPanel = 1005;
        public static uint HeroAdvancedUp = 1012;
        public static uint ResearchBack = 1013;

        // The hero background effect: the client has none beyond the plain background.
        public static uint GetHeroEffect(byte type)
        {
            return 0;
        }
    }
}
