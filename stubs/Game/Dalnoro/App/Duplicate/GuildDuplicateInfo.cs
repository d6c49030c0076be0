// Stand-in for the client's GuildDuplicateInfo: the guild hunt of today.
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Duplicate
{
    /// <summary>
    /// Parsing reads the level, times and boss list, with null fields as 0, and leaves getTypeList
    /// empty.
    /// </summary>
    public class GuildDuplicateInfo
    {
        public uint levelId;
        public uint times;
        public List<GuildDuplicateBossInfo> bossList = new List<GuildDuplicateBossInfo>();
        public List<uint> getTypeList = new List<uint>();

        public static GuildDuplicateInfo CreateSproto(SpRpcResult result)
        {
            return CreateSproto(result.Data);
        }

        public static GuildDuplicateInfo CreateSproto(SpObject obj)
        {
            GuildDuplicateInfo info = new GuildDuplicateInfo();
            info.levelId = obj["LevelId"]?.AsUint() ?? 0;
            info.times = obj["Times"]?.AsUint() ?? 0;
            SpObject bosses = obj["BossList"];
            for (int i = 0; bosses != null && i < bosses.Count; i++)
            {
                info.bossList.Add(GuildDuplicateBossInfo.CreateProto(bosses[i]));
            }
            return info;
        }
    }
}
