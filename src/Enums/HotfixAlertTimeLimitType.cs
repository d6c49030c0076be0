namespace Dalnoro.Enums
{
    /// <summary>
    /// Alert popup ids for time-limited prompts, held as byte constants. New ids have to stay at or
    /// below 255.
    /// </summary>
    class HotfixAlertTimeLimitType
    {
        /// <summary>
        /// 金蛋刷新
        /// </summary>
        public const byte GoldenEggsRefresh = 100;
        
        /// <summary>
        /// 专属礼包刷新
        /// </summary>
        public const byte LoveGiftRefresh = 101;

        //RewardItem
        public const byte GetItem = 102;

        /// <summary>
        /// 机器人分解
        /// </summary>
        public const byte RobotDecompose = 103;

        /// <summary>
        /// 机器人召唤
        /// </summary>
        public const byte RobotGacha = 104;

        /// <summary>
        /// 机器人召唤
        /// </summary>
        public const byte RobotGachaSure = 105;

        /// <summary>
        /// 新魔亲密度升级 
        /// </summary>
        public const byte NewPetLevelUpSure = 106;


        /// <summary>
        /// 英雄之路，副本设置阵容
        /// </summary>
        public const byte HeroPathPVESetFormation = 107;

        /// <summary>
        /// 天榜乱斗进场窗口
        /// </summary>
        public const byte TopArenaFightSure = 120;

        /// <summary>
        /// 太虚幻境战斗
        /// </summary>
        public const byte TaixuFight = 121;

        /// <summary>
        /// 太虚幻境继续战斗
        /// </summary>
        public const byte TaixuFightContinue = 122;

        /// <summary>
        /// 龙舟礼物战斗
        /// </summary>
        public const byte DragonPrizeNextLayer = 123;

        /// <summary>
        /// 太虚幻境矿洞奴隶重扰
        /// </summary>
        public const byte TaixuMineSlave=124;
        /// <summary>
        /// 太虚幻境矿洞逃跑
        /// </summary>
        public const byte TaixuMineEscape = 125;

        /// <summary>
        /// 虚梦幻境布阵
        /// </summary>
        public const byte VirtualDreamlandTeam = 126;

        /// <summary>
        /// 刮刮乐和积分领取弹窗
        /// </summary>
        public const byte ScratchCardAndPile = 127;

        /// <summary>
        /// 元宵石榴石商店刷新
        /// </summary>
        public const byte ActivityRandomShop = 128;
        
        /// <summary>
        /// 新传统玩法，设置阵容
        /// </summary>
        public const byte HeroLegendSetFormation = 107;
    }
}
