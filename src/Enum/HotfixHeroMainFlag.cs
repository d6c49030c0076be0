namespace Dalnoro.Enum
{
    /// <summary>
    /// These are public static fields, not const, so they can be changed at runtime.
    /// </summary>
    public static class HotfixHeroMainFlag
    {
        /// <summary>
        /// 时装
        /// </summary>
        public static int Clothes = 5;
        /// <summary>
        /// 精灵
        /// </summary>
        public static int Faeries = 6;
    }
}
