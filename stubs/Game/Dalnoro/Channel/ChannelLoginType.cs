// Stand-in for the client's ChannelLoginType: the sign-in kinds a channel offers.
using System.Collections.Generic;

namespace Dalnoro.Channel
{
    public static class ChannelLoginType
    {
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
            list.Add(Guest);
            return list;
        }
    }
}
