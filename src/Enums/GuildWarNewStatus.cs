namespace Dalnoro.Enums
{
    /// <summary>
    /// Phases run 0–5, so an unset int field reads as NotStart.
    /// </summary>
    public static class GuildWarNewStatus
    {
        /// <summary>
        /// 未开启
        /// </summary>
        public const int NotStart = 0;    // '未开启',

        /// <summary>
        /// 准备期
        /// </summary>
        public const int Sleep = 1;     // '准备期',
        /// <summary>
        /// Enroll and Formation follow Sleep; the values rise in phase order up to End (5).
        /// </summary>
        public const int Enroll = 2;    // '报名期',
        public const int Formation = 3; // '编队期',

        /// <summary>
        /// (队伍)战斗小局期
        /// </summary>
        public const int Fight = 4;     // '战斗小局期',
        public const int End = 5;       // '节点结束 ',
        public const int Sign = Enroll;
        public const int Action = Fight;
        public const int Over = End;
    }
}
