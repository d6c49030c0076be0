/*
 * Fixed guide ids as compile-time constants, one per name, running without gaps from 526 to 550.
 * Because they are const, each value is copied into the calling code when it is compiled.
 */
namespace Dalnoro.Enum
{
    public static class HotfixGuideFixedId
    {       
        public const int GuildResearch = 526;
        public const int DeadlyTrain = 527;
        public const int SealLand = 528;
        public const int FightAgain = 529;
        public const int FightAfterGacha = 530;
        public const int FightAfterLevelUp = 531;
        public const int FightAfterWear = 532;
        public const int GetDuplicateAward = 533;
        public const int SnowZone = 534;
        public const int FastFight = 535;
        public const int Pet = 536;
        public const int Taixu = 537;
        public const int TaixuFight = 538;
        public const int Taixu2 = 539;
        public const int Taixu3 = 540;
        public const int Taixu4 = 541;
        public const int FairArena = 542;
        /// <summary>
        /// From here the constants are uint, not int. Comparing one with an int variable widens
        /// both to long, and assigning one to an int needs an explicit cast.
        /// </summary>
        public const uint GemStone = 543;
        public const uint AncientWars = 544;
        public const uint FreeActivityItem = 545;
        public const uint SandGreen = 546;
        public const uint Guarantee = 547;
        public const uint SealLandHigh = 548;
        public const uint HeroPathPVE = 549;
        public const uint Fetter = 550;
    }
}
