// Stand-in for the client's mirage master (talent) state: which talent and its level.
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.TaixuMirage
{
    public class TaixuMirageMasterInfo
    {
        public uint id;
        public int level;
        public TaixuMirageTalentDefinition def;
        public TaixuMirageTalentLvDefinition lvDef;

        public static TaixuMirageMasterInfo CreateFromProto(SpObject obj)
        {
            TaixuMirageMasterInfo info = new TaixuMirageMasterInfo();
            info.id = obj["Id"] != null ? obj["Id"].AsUint() : 0;
            info.level = obj["Level"] != null ? obj["Level"].AsInt() : 0;
            return info;
        }
    }
}
