namespace Dalnoro.Enums
{
    /// <summary>
    /// These are mutable static fields, not constants, so they can be changed at runtime. The
    /// values are item ids; note that TaixuPoint and Wood both hold 248.
    /// </summary>
    public static class HotfixItemFixedId
    {
        /// <summary>
        /// VIP积分
        /// </summary>
        public static uint VipScore     = 11;

        /// <summary>
        /// 公会党羽积分
        /// </summary>
        public static uint GuildScore = 227;

        /// <summary>
        /// 炼灵兽精华
        /// </summary>
        public static uint AnimalSpirit = 242;

        /// <summary>
        /// 灵兽培育精华
        /// </summary>
        public static uint PetUpgrade = 243;

        /// <summary>
        /// 灵兽皮肤精华
        /// </summary>
        public static uint SkinExp = 249;

        /// <summary>
        /// 虚空石
        /// </summary>
        public static uint SevenStone = 246;

        /// <summary>
        /// 噬魂砂
        /// </summary>
        public static uint SoulSand = 247;

        /// <summary>
        /// 虚空木
        /// </summary>
        public static uint Wood = 248;

        /// <summary>
        /// 太虚幻境积分
        /// </summary>
        public static uint TaixuPoint = 248;

        /// <summary>
        /// 灵兽兑换码
        /// </summary>
        public static uint PetExchange = 252;
        /// <summary>
        /// 宝石升级经验
        /// </summary>
        public static uint GemstoneExp = 253;

        /// <summary>
        /// 元素-战斗-先锋证
        /// </summary>
        public static uint AncientWarsChart1 = 255;
        
        /// <summary>
        /// 元素-战斗-精英证
        /// </summary>
        public static uint AncientWarsChart2 = 256;

        /// <summary>
        /// 元素-金属性精魄
        /// </summary>
        public static uint AncientWarsSoul1 = 257;
    
        /// <summary>
        /// 元素-木属性精魄（盗阵）
        /// </summary>
        public static uint AncientWarsSoul2 = 258;

        /// <summary>
        /// 元素-水属性精魄（锁阵）
        /// </summary>
        public static uint AncientWarsSoul3 = 259;
        /// <summary>
        /// 元素-火属性精魄（暴击）
        /// </summary>
        public static uint AncientWarsSoul4 = 260;
        /// <summary>
        /// 元素-土属性精魄（吸血）
        /// </summary>
        public static uint AncientWarsSoul5 = 261;

        /// <summary>
        /// 怪异残篇-积分(兑换商店的货币)
        /// </summary>
        public static uint newMysteryAppendCardPoint = 298;

        /// <summary>
        /// 神器精粹 - 增幅点数
        /// </summary>
        public static uint ArtifactEnhance = 337;
    }
}
