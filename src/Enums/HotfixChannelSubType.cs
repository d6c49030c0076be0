namespace Dalnoro.Enums
{
    public static class HotfixChannelSubType
    {
        /// <summary>
        /// The value, including its tilde suffix, is compared as it is. The field name is not part
        /// of the key.
        /// </summary>
        public static string qin_qd_uc = "qin_qd~9";//UC SubType to let Game.Channel.ChannelSubType compile
    }
}
