namespace Dalnoro.Enums
{
    /// <summary>
    /// These are the open-condition kinds 6 and 7, kept as bytes.
    /// </summary>
    internal class HotfixFuncOpenType
    {
        /// <summary>
        /// 相对开服
        /// </summary>
        public const byte ServerOpenWeek = 6;

        /// <summary>
        /// 角色创建天数开放（等于创建天数开启）
        /// </summary>
        public const byte CreateDay = 7;
    }
}
