namespace Dalnoro.Defined
{
    /// <summary>
    /// Integer codes for the monster kinds, shared as plain constants rather than an enum.
    /// </summary>
    public class ActivityMonsterType
    {
        /// <summary>
        /// 小怪
        /// </summary>
        public const int Monster1 = 1;
        /// <summary>
        /// BOSS
        /// </summary>
        public const int Monster2 = 2;
        /// <summary>
        /// 获得奖励
        /// </summary>
        public const int Award = 3; 

    }
}
