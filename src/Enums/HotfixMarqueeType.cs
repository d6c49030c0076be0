namespace Dalnoro.Enums
{
    /// <summary>
    /// Kinds 1 through 20 run in order, except that PureMessage uses 999, which sits between Rank3
    /// (18) and Lottery (19) in this listing.
    /// </summary>
    public class HotfixMarqueeType
    {
        /// <summary>
        /// 高级英雄上阵[英雄]
        /// </summary>
        public const uint SeniorHero   = 1;

        /// <summary>
        /// 1星很给力!
        /// </summary>
        public const uint HeroRankUp10 = 2;

        /// <summary>
        /// 2星更强劲！
        /// </summary>
        public const uint HeroRankUp11 = 3;
        
        /// <summary>
        /// 3星超厉害！
        /// </summary>
        public const uint HeroRankUp12 = 4;
        
        /// <summary>
        /// 4星不得了
        /// </summary>
        public const uint HeroRankUp13 = 5;

        /// <summary>
        /// 武道会 10%
        /// </summary>                    
        public const uint TopArena10 = 6;

        /// <summary>
        /// 神阵 10%
        /// </summary>                    
        public const uint FairArena10 = 7;

        /// <summary>
        /// 武道会 防守战胜1次(夺冠)
        /// </summary>
        public const uint TopArenaLv1 = 8;

        /// <summary>
        /// 武道会晋级成功
        /// </summary>
        public const uint TopArenaLv2 = 9;

        /// <summary>
        /// 神阵 防守战胜1次
        /// </summary>
        public const uint FairArenaLv1 = 10;

        /// <summary>
        /// 神阵 晋级成功
        /// </summary>
        public const uint FairArenaLv2 = 11;

        /// <summary>
        /// 挑战Boss成功
        /// </summary>
        public const uint GuildDuplicate = 12;

        /// <summary>
        /// 试炼T8
        /// </summary>
        public const uint LabSenior = 13;

        /// <summary>
        /// 全服巅峰1v1战超越《》获得众王争霸一个决赛席位
        /// </summary>
        public const uint GeneralTrevi = 14;

        /// <summary>
        /// 全服巅峰1v1战不敌《》惜败众王争霸
        /// </summary>
        public const uint AdvancedTrevi = 15;

        /// <summary>
        /// 江山社稷个人BOSS战斗排名前20
        /// </summary>
        public const uint TopArenaRank1 = 16;

        /// <summary>
        /// 江山社稷个人BOSS战斗排名前10
        /// </summary>
        public const uint TopArenaRank2 = 17;

        /// <summary>
        /// 江山社稷个人BOSS战斗排名第一
        /// </summary>
        public const uint TopArenaRank3 = 18;

        /// <summary>
        /// 中间区域提示
        /// </summary>
        public const uint PureMessage = 999;

        /// <summary>
        /// 衍仙·秘宝留言
        /// </summary>
        public const uint Lottery = 19;

        /// <summary>
        /// 获得称号
        /// </summary>
        public const uint Title = 20;
    }
}
