// Stand-in for the client's mirage building state: its level and last collection time, as the server reports them.
using System;
using Dalnoro.App.TimeDate;
using Qingame.Sproto;

namespace Dalnoro.App.TaixuMirage
{
    public class TaixuMirageBuildInfo
    {
        public uint id;
        public uint level;
        public DateTime lastTime;

        public TaixuMirageBuildLvDefinition levelDef
        {
            get { return TaixuMirageBuildDefined.GetInstance().GetLevelDef(id, level); }
        }

        public static TaixuMirageBuildInfo CreateFromProto(SpObject obj)
        {
            TaixuMirageBuildInfo info = new TaixuMirageBuildInfo();
            info.id = obj["Id"] != null ? obj["Id"].AsUint() : 0;
            info.level = obj["Level"] != null ? obj["Level"].AsUint() : 0;
            if (obj["LastTime"] != null)
            {
                info.lastTime = TimeUtil.ToServerLocalDateTime(obj["LastTime"].AsLong());
            }
            return info;
        }
    }
}
