// Stand-in for the client's ChannelLoginType: the sign-in kinds a channel offers: the platform's own account ("qin", as src's
// anti-addiction names it; its real-name state is the platform account's), a guest, and in debug builds an internal one.
using System.Collections.Generic;

namespace Dalnoro.Channel
{
    public static class ChannelLoginType
    {
        public const string Qin = "qin";
        public const string Guest = "guest";
        public const string Internal = "internal";

        public static bool IsInternalLogin(string loginType)
        {
            return loginType == Internal || loginType == Guest;
        }

        public static List<string> GetChannelLoginList(bool isDebug, bool isCloseVip, string channelType)
        {
            List<string> list = new List<string>();
            if (isDebug)
            {
                list.Add(Internal);
            }
            list.Add(Qin);
            list.Add(Guest);
            return list;
        }
    }
}
