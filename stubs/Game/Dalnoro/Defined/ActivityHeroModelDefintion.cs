// Stand-in for the client's ActivityHeroModelDefintion: the child definition of a hero-model activity.
using Qingame.Utils;
namespace Dalnoro.Defined
{
    public class ActivityHeroModelDefintion : BaseChildActivityDefinition
    {
        public uint type;
        public uint subType;
        public uint unitId;
        public uint num;
        public uint rank;
        public uint rankShow;
        public uint startShowNum;
        public uint rewardType;
        public uint rewardNum;
        public uint mailId;
    }
}
