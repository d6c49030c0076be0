// Stand-in for the client's GuildDuplicateLogInfo: one line of the guild hunt log.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Guild
{
    public class GuildDuplicateLogInfo : BaseGameHotFixInfoExtend
    {
        public byte type;
        public string name;
        public long hurt;
        public long time;

        public static GuildDuplicateLogInfo CreateFromProto(SpObject obj)
        {
            GuildDuplicateLogInfo info = new GuildDuplicateLogInfo();
            info.type = obj["Type"]?.AsByte() ?? 0;
            info.name = obj["Name"]?.AsString();
            info.hurt = obj["Hurt"]?.AsLong() ?? 0;
            info.time = obj["Time"]?.AsLong() ?? 0;
            info.ParseExtend(obj);
            return info;
        }

        public override void ParseExtend(SpObject spObject, string commandId = null)
        {
        }
    }
}
