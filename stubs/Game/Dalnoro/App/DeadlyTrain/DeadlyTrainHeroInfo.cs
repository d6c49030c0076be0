// Stand-in for the client's DeadlyTrainHeroInfo: holds the fields the hot-fix reads.
using Dalnoro.App.Property;
using Qingame.Sproto;

namespace Dalnoro.App.DeadlyTrain
{
    public class DeadlyTrainHeroInfo : HeroInfo
    {
        public static DeadlyTrainHeroInfo TransformFromProto(SpObject spObject, DeadlyTrainHeroInfo info= null)
        {
            info = info ?? new DeadlyTrainHeroInfo();
            if (spObject["Uid"] != null)
            {
                info.uid = spObject["Uid"].AsUint();
            }
            if (spObject["UnitId"] != null)
            {
                info.unitId = spObject["UnitId"].AsUint();
            }
            if (spObject["Level"] != null)
            {
                info.level = spObject["Level"].AsUint();
            }
            if (spObject["HpMax"] != null)
            {
                info.hpMax = spObject["HpMax"].AsInt();
            }
            return info;
        }
        public int hpMax;
        public int sortPower;
    }
}
