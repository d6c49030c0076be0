using UnityEngine;

namespace Dalnoro.Enum
{
    /// <summary>
    /// Plain static ints, so they can be changed at runtime.
    /// </summary>
    public class HotActivityConstant
    {
        public static int DocotorOneKeyReceiveParm = 5;
        public static int DocotorUpgradeLevelParm = 6;
    }

    public class HotfixAchieveClearType
    {
        public const byte WeekQuest = 2;
    }

    /// <summary>
    /// Item section ids. 35 to 37, 39, 41 and 42 are not used here, so take care that new values do
    /// not clash with ids used elsewhere.
    /// </summary>
    public class HotfixItemSection
    {
        /// <summary>
        /// 英雄模型道具
        /// </summary>
        public const int HeroModelItme = 29;
        /// <summary>
        /// 重复资源包
        /// </summary>
        public const int DuplicateResouceBag = 30;
        /// <summary>
        /// 皮肤经验道具（血脉）
        /// </summary>
        public const int SkinExp = 31;
        /// <summary>
        /// 称号
        /// </summary>
        public const int Title = 32;
        /// <summary>
        /// 宝石
        /// </summary>
        public const int Gemstone = 33;
        /// <summary>
        /// 活动商店列表不显示
        /// </summary>
        public const int NotShowInActvityShopPanel = 34;
        /// <summary>
        /// 战役勋章
        /// </summary>
        public const int Meadl = 38;
        /// <summary>
        /// 精灵
        /// </summary>
        public const int Faeries = 40;
        /// <summary>
        /// 异界宝箱等十货币
        /// </summary>
        public const int OtherWorld = 43;

        public const int TopNaming = 44;
    }
}
