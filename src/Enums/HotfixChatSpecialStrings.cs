namespace Dalnoro.Enums
{
    /// <summary>
    /// Marker strings wrapped in hash signs so they can be picked out of chat text.
    /// </summary>
    public class HotfixChatSpecialStrings
    {
        /// <summary>
        /// 组队广播消息日志
        /// </summary>
        public const string TeamRecruitmentLog = "#TeamRecruitmentLog#";
    }
    
    /// <summary>
    /// Game.Chat.ChatSpecialType
    /// </summary>
    public class ChatSpecialType
    {
        /// <summary>
        /// 兑换码
        /// </summary>
        public const uint Code = 5001;
        public const uint OtherWorld = 5002;
    }
}
