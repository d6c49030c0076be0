// Stand-in for the client's GuildDuplicateBossInfo: one boss of the guild hunt.
using Dalnoro.App.Guild;
using Qingame.Sproto;

namespace Dalnoro.App.Duplicate
{
    /// <summary>
    /// Each null field reads as 0, and killType as state 0.
    /// </summary>
    public class GuildDuplicateBossInfo
    {
        public uint bossId;
        public long blood;
        public long bloodMax;
        public GuildHuntBossState killType;

        public static GuildDuplicateBossInfo CreateProto(SpObject proto)
        {
            GuildDuplicateBossInfo info = new GuildDuplicateBossInfo();
            info.bossId = proto["BossId"]?.AsUint() ?? 0;
            info.blood = proto["Blood"]?.AsLong() ?? 0;
            info.bloodMax = proto["BloodMax"]?.AsLong() ?? 0;
            info.killType = (GuildHuntBossState)(proto["KillType"]?.AsByte() ?? 0);
            return info;
        }
    }
}
