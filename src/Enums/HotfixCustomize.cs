namespace Dalnoro.Enums
{
    /// <summary>
    /// These byte values are per-kind ids. Model (100) and Faeries (101) are not a continuation of
    /// Honor (4) and Medal (5), so the ids do not form a range. The 101 named in Model's comment is
    /// a role number, not this Faeries value.
    /// </summary>
    public class HotfixCustomizeShowType
    {
        /// <summary>
        /// 仙境展示4248
        /// </summary>
        public const byte Honor = 4;

        /// <summary>
        /// 头像框展示(勋章)4273
        /// </summary>
        public const byte Medal = 5;

        /// <summary>
        /// 角色展示（若该功能未开启则默认返回101号角色）4272
        /// </summary>
        public const byte Model = 100;

        /// <summary>
        /// 符灵展示4369
        /// </summary>
        public const byte Faeries = 101;
    }

    /// <summary>
    /// These use a different numbering from HotfixCustomizeShowType. Honor is 6 here but 4 there,
    /// so a value from one class cannot stand in for the other.
    /// </summary>
    public class HotfixCustomizeFlagType
    {
        public const byte Title = 5;
        public const byte Honor = 6;
        public const byte Model = 7;
        public const byte Faeries = 8;
    }

    /// <summary>
    /// 玩家固定显示类型
    /// </summary>
    public class FixedCustomizeGroupType
    {
        /// <summary>
        /// 众王争霸赛冠军
        /// </summary>
        public const int TopChanmpion = 1;

        /// <summary>
        /// 六王争霸一区第一组
        /// </summary>
        public const int SixThrone_AllServer_Camp1_1 = 2;
        
        /// <summary>
        /// 六王争霸六区第三组
        /// </summary>
        public const int SixThrone_AllServer_Camp6_3 = 19;
    }
}
