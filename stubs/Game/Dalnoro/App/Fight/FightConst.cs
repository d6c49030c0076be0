// Stand-in for the client's FightConst: named constants.

namespace Dalnoro.App.Fight
{
    public static class FightConst
    {
        public const int ActivityTimeLimitBoss = 1;
        public const int FairArena = 2;
        public const int FairArena_Week = 3;
        public const int HERO_PATH_PVE = 4;
        public const int HERO_POWTAL_LUOSHA = 5;
        public const int HERO_POWTAL_LUOSHA_64 = 6;
        public const int HERO_POWTAL_LUOSHA_BOSS = 7;
        public const int HeroLegendSelfPlayType = 8;
        public const int HeroPath_PVE_Act = 9;
        public const int NewMystery_APPEND = 10;
        public const int SNOW_ZONE_LUOSHA = 11;
        public const int SNOW_ZONE_LUOSHA_BOSS = 12;
    }
}
