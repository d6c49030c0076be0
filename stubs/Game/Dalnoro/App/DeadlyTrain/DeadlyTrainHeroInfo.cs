// Stand-in for the client's DeadlyTrainHeroInfo: holds the fields the hot-fix reads.
using Dalnoro.App.Property;
using Qingame.Sproto;

namespace Dalnoro.App.DeadlyTrain
{
    public class DeadlyTrainHeroInfo : HeroInfo
    {
        public static DeadlyTrainHeroInfo TransformFromProto(SpObject spObject, DeadlyTrainHeroInfo info= null)
        { return default; }
        public int hpMax;
        public int sortPower;
    }
}
