/*
 * Defines integer notification IDs for C# and Lua code, plus a fixed cycle of five IDs that
 * GetCycleMainId walks through by index. The constants are compile-time values. CycleMainArray is
 * a plain static array that Lua or C# can read, and GetCycleMainId wraps any non-negative index
 * into it.
 */
using XLua;

namespace Dalnoro.Enums
{
    /// <summary>
    /// LuaCallCSharp is the XLua attribute that makes this class's static members callable from Lua
    /// scripts.
    /// </summary>
    [LuaCallCSharp]
    public static class HotfixNotifyType
    {
        /// <summary>
        /// This field is public, static and not readonly, so both the array reference and its
        /// elements can be replaced at run time, which would change what GetCycleMainId returns.
        /// Its values, 200000 to 200004, lie above every constant in the class.
        /// </summary>
        public static int[] CycleMainArray = new int[]{200000,200001,200002,200003,200004};
        
        /// <summary>
        /// Wraps the index with the remainder operator: for i = 7, 7 % 5 = 2, which gives 200002,
        /// and i = 5 wraps back to 200000. A negative i gives a negative remainder in C# (-1 % 5 =
        /// -1) and so an IndexOutOfRangeException. An empty array would throw
        /// DivideByZeroException.
        /// </summary>
        public static int GetCycleMainId(int i)
        {
            return CycleMainArray[i % CycleMainArray.Length];
        }
    
        /// <summary>
        /// Because these are const, each number is copied into any C# assembly that uses it at
        /// compile time, so changing one means rebuilding those callers; Lua reads them through
        /// XLua at run time. All values in this class are distinct.
        /// </summary>
        public const int ActivitySevenDayLogin = 232;
        public const int ActivityGachaFree = 233;
        public const int ActivityNoviceSub = 10006;
        public const int NewGmMail = 10019;
        public const int NewGuildMail = 10020;
        /// <summary>
        /// GuildEliteNotify is 20001, next to AllShow at 20000 rather than in the 10000 range
        /// around it.
        /// </summary>
        public const int GuildEliteNotify = 20001;
        public const int ActivityDayPilePay = 10007;
        public const int UnGetGuildTaskAward = 10008;
        public const int ActivityDayGiftPile = 10009;
        public const int ActivityDailyShop = 10101;
        public const int ActivityValueGift = 10102;
        public const int FundLevel = 10030;
        public const int FirstPay = 10036;
        public const int SignLevelFund = 10037;
        public const int DailyPay = 10038;
        public const int HeroIntro = 10039;
        public const int WeekCard = 10040;
        public const int Story = 10041;
        public const int GuildDuplicateBoss = 10042;
        public const int RankSystemLike = 10043;
        public const int RankSystemTotalHasReward = 10044;
        public const int RankSystem = 10045;
        public const int RankSystemHasRewardAndLike = 10048;
        public const int RankSystemHasAndLike = 10054;
        public const int PetActiveCanReq = 10046;
        public const int GoldenEggs = 10047;
        public const int ActivityNewYear = 10049;
        public const int GuildTask = 10050;
        public const int TopArenaMainEnter = 10051;
        public const int TopArenaDailyPrize = 10052;
        public const int InvitationTask = 10055;
        public const int InvitationAward = 10056;
        public const int Invitation = 10057;
        public const int InvitationApply = 10058;
        public const int ActivitySmallGame = 10059;
        public const int ActivityFreeGacha = 10060;
        public const int GachaNew = 10061;
        public const int TopArenaMain = 10062;
        public const int TopArenaHasSelfMatch = 10063;
        public const int EveryDayChllange = 10064;
        public const int ActivityScratchCard = 10065;
        public const int SpringFestival = 10066;
        public const int ActivityHeroPair = 10067;
        public const int ActivityMonster = 10068;
        public const int PilePrizeSolitary = 10069;
        public const int TopArenaFreeFightTime = 10070;
        public const int TaixuMiragePorp = 10071;
        public const int FairArenaFirst = 10072;
        public const int TaixuMirageAlchemy = 10073;
        public const int TaixuMirageMain = 10074;
        public const int Monopoly = 10075;
        public const int GemstoneBag = 10076;
        public const int ActivityTimeLimitBoss = 10077;
        public const int GuildWarNewCanFight = 10078;
        public const int GuildWarNewNoSignIn = 10079;
        public const int GuildWarNewMasterClick = 10080;
        public const int GuildWar = 10081;
        public const int AncientWarsTask = 10082;
        public const int AncientWarsAward = 10083;
        public const int AncientWarsSign = 10084;
        public const int AncientWars = 10085;
        public const int FriendTeamInviteList = 10086;
        public const int ActivityLoginBless = 10087;
        public const int HeroGreaterEquip = 10088;
        public const int HeroButton = 10089;
        /// <summary>
        /// These four friend-team IDs are declared out of numeric order (10093, 10092, 10090,
        /// 10091). Only the value matters, not the position.
        /// </summary>
        public const int UnGetFriendTeamTaskAward = 10093;
        public const int UnGetFriendTeamTaskLivenessAward = 10092;
        public const int UnGetFriendTeamPrivilegeTaskAward = 10090;
        public const int FriendTeamTaskMain = 10091;
        public const int NewTeamArenaFight = 10094;
        public const int ArenaMain = 10095;
        public const int MedalTask = 10096;
        /// <summary>
        /// Declared before ActivityShopFree, although its value, 10098, is one higher.
        /// </summary>
        public const int TaixuMineGet = 10098;
        public const int ActivityShopFree = 10097;
        public const int LoveGift = 10099;
        public const int PetDependents = 10103;
        public const int NewPetButton = 10104;
        public const int FriendTeamApply = 10105;
        public const int ChampionClick = 10106;
        public const int HomeworldCoinRed = 10107;
        public const int ThreeThrone = 10108;
        public const int NewCanActiveFetter = 10109;
        public const int HomeworldMain = 10110;
        public const int FaerisFarm = 10111;
        public const int HeroModel = 10112;
        public const int Grain = 10113;
        public const int Treasury = 10114;
        public const int ActivityTour = 10115;
        public const int ActivityShopCat = 10116;
        public const int SnowZone = 10117;
        public const int VirtualDreamland = 10118;
        public const int DeadlyTrain = 10119;
        public const int DeadlyTrainMain = 10120;
        public const int HeroLegend = 10121;
        public const int CrazyGacha = 10122;
        public const int SeverPilePrize = 10123;
        public const int ActivityCharGuess = 10124;
        public const int OtherWorld = 10125;
        public const int TaixuMirageFightTime = 10126;
        public const int ActivityLottery = 10127;
        public const int SnowZoneCarnival = 10128;
        public const int RouletteNew = 10129;
        /// <summary>
        /// AllShow is 20000, outside the 10006 to 10129 block that most IDs here use.
        /// </summary>
        public const int AllShow = 20000;
    }
}
