/*
 * Extension methods that read back the two research lists stored on a UserInfo under GuildReseach
 * and GuildReseachExtend. Each returns null when the key is missing or the stored value is not a
 * List<GuildResearchInfo>. emptyHotObject must be non-null, since ContainsKey is called on it
 * directly.
 */
using System.Collections.Generic;
using Dalnoro.App.Guild;
using Dalnoro.App.User;

namespace Dalnoro.Hotfix
{
    public static class UserInfoEx
    {
        public static List<GuildResearchInfo> GetGuildResearchInfo(this UserInfo info)
        {
            if (info.emptyHotObject.ContainsKey("GuildReseach"))
            {
                return info.emptyHotObject["GuildReseach"] as List<GuildResearchInfo>;
            }
            return null;
        }

        public static List<GuildResearchInfo> GetGuildResearchInfoExtend(this UserInfo info)
        {
            if (info.emptyHotObject.ContainsKey("GuildReseachExtend"))
            {
                return info.emptyHotObject["GuildReseachExtend"] as List<GuildResearchInfo>;
            }
            return null;
        }
    }
}
