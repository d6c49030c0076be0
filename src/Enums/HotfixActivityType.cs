/*
 * Maps activity names to lower camel-case string identifiers. Most fields are static and read at
 * run time. SeverPilePrize, SelectTurntable, rank, CharGuess, Replace, Draw and Lottery are const,
 * so only those seven can appear as switch case labels or attribute arguments. Field names and
 * values usually differ only in the case of the first letter, but some drop or change a prefix.
 * Code that looks identifiers up by text must use the value.
 */
namespace Dalnoro.Enums
{
    class HotfixActivityType
    {
        /// <summary>
        /// The value starts lowercase ("dailyGiftPile") while the field name is capitalised; any
        /// text match uses the lowercase form.
        /// </summary>
        public static string DailyGiftPile = "dailyGiftPile"; // 每日礼包
        public static string DayPilePay = "dayPilePay";//日日充
        public static string DailyPay = "dailyPay";//每日充值
        public static string DailyShop = "dailyShop";//每日折扣
        public static string WeekCard = "weekCard";//周卡
        /// <summary>
        /// This field is const while its neighbours are static, so it can be a switch case label
        /// and they cannot.
        /// </summary>
        public const string SeverPilePrize = "severPilePrize";//FundActivity
        public static string HeroModel = "heroModel"; // 英雄典藏

        ///<summary>
        ///运营活动抽卡
        ///</summary>
        public static string LuckDraw = "luckDraw";
        public static string GoldenEggs = "goldenEggs";
        public static string NewYear = "newYear";
        public static string TreviFountainUp = "treviFountainUp";

        ///<summary>
        ///除夕鬼灯岛转盘
        ///</summary>
        public static string ghostGacha = "ghostGacha";
        public static string SubCodeRedeem = "subCodeRedeem";
        public static string Exchange = "exchange";
        ///<summary>
        ///冬至节日活动
        ///</summary>
        public static string SmallGame = "smallGame";
        public static string FreeGacha = "freeGacha";
        public static string Guarantee = "guarantee";
        public static string Monster = "monster";
        /// <summary>
        /// This field is const, unlike most fields around it.
        /// </summary>
        public const string SelectTurntable = "selectTurntable";
        public static string scratchCardGroup = "scratchCardGroup";

        public static string CattleYear = "cattleYear";
        public static string Marry = "marry";
        public static string MonoPoly = "monopoly";
        public static string CycleMain = "cycleMain";
        public static string CardDayEntrance = "cardDayEntrance";

        ///<summary>
        ///排行榜
        ///</summary>
        public const string rank = "rank";
        /// <summary>
        /// This field and the rank field above it are const; DayShop below is static.
        /// </summary>
        public const string CharGuess = "charGuess";
        public static string DayShop = "dayShop";

        ///<summary>
        ///端午节日仪式感活动
        ///</summary>
        public const string Replace = "replace";
        public static string TimeLimitBoss = "timeLimitBoss";
        public const string Draw = "draw";
        public static string DragonBoat = "dragonBoat";
        /// <summary>
        /// The "sub" prefix exists only in the field names: the values are "sevenOld", "sevenNew"
        /// and "out".
        /// </summary>
        public static string subSevenOld = "sevenOld";
        public static string subSevenNew = "sevenNew";
        public static string subOut = "out";
        public static string DragonPrize = "dragonPrize";
        public static string LoginBless = "loginBless"; // 登录祝福
        public static string Lantern = "lantern";
        public static string LoveGift = "loveGift";
        public static string GemReplace = "gemReplace";
        /// <summary>
        /// This field is const, so it can be a case label; RandomShop and the fields after it are
        /// static and cannot.
        /// </summary>
        public const string Lottery = "lottery"; // 抽奖活动
        public static string RandomShop = "randomShop";
        public static string Grain = "grain";
        public static string Treasury = "treasury";
        public static string Tour = "tour";

        public static string Fostering = "fostering";
        public static string Regression = "regression";
        public static string CrazyGacha = "crazyGacha";
        public static string diamondRebate = "diamondRebate";

        ///<summary>
        ///情期礼包
        ///</summary>
        public static string Challenge = "challenge";
        
        /// <summary>
        /// 消费奖励活动
        /// </summary>
        public static string Consume = "consume";

        /// <summary>
        /// 快速挑战活动
        /// </summary>
        public static string QuickChallenge = "quickChallenge";
    }
}
