// Stand-in for the client's DeadlyTrainBusinessInfo: holds the fields the hot-fix reads.
using Dalnoro.Enums;

namespace Dalnoro.App.DeadlyTrain
{
    public class DeadlyTrainBusinessInfo
    {
        public object awardId;
        public DeadlyTrainDropType type;
    }
}
