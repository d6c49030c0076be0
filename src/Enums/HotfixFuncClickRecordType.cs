namespace Dalnoro.Enums
{
    /// <summary>
    /// 功能点击记录
    /// </summary>
    public class HotfixFuncClickRecordType
    {
        /// <summary>
        /// 神阵
        /// </summary>
        public const int FairArena = 101;

        /// <summary>
        /// 宝石
        /// </summary>
        public const int GemStone = 103;

        /// <summary>
        /// 元素
        /// </summary>
        public const int AncientWars = 104;

        /// <summary>
        /// 封龙台
        /// </summary>
        public const int SealLandHigh = 105;
    }
}
