// Stand-in for the client's GuildResearchInfo: a guild's research in one branch, with the level of each research.
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    public class GuildResearchInfo
    {
        public byte pro;
        public bool isResearched;
        public bool isFree;
        public List<GuildResearchLevelInfo> levelList = new List<GuildResearchLevelInfo>();

        public static GuildResearchInfo CreateSproto(SpObject data)
        {
            GuildResearchInfo info = new GuildResearchInfo();
            info.ParseExtend(data);
            return info;
        }

        public void ParseExtend(SpObject data)
        {
            if (data == null)
            {
                return;
            }
            if (data.ContainsKey("pro"))
            {
                pro = data["pro"].AsByte();
            }
            if (data.ContainsKey("levelList"))
            {
                levelList.Clear();
                foreach (SpObject level in data["levelList"].ToSpObjectList())
                {
                    GuildResearchLevelInfo levelInfo = GuildResearchLevelInfo.CreateProto(level);
                    levelInfo.pro = pro;
                    levelList.Add(levelInfo);
                }
            }
        }
    }
}
