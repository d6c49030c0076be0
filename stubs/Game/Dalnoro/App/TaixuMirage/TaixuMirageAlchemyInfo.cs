// Stand-in for the client's mirage alchemy job: which recipe, how many times, and when it ends.
using Qingame.Sproto;

namespace Dalnoro.App.TaixuMirage
{
    public class TaixuMirageAlchemyInfo
    {
        public uint id;
        public int times;
        public long endTime;

        public static TaixuMirageAlchemyInfo CreateFromProto(SpObject obj)
        {
            TaixuMirageAlchemyInfo info = new TaixuMirageAlchemyInfo();
            info.id = obj["Id"] != null ? obj["Id"].AsUint() : 0;
            info.times = obj["Times"] != null ? obj["Times"].AsInt() : 0;
            info.endTime = obj["EndTime"] != null ? obj["EndTime"].AsLong() : 0;
            return info;
        }
    }
}
