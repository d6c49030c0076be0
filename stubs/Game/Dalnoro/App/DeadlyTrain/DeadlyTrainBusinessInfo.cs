// Stand-in for the client's DeadlyTrainBusinessInfo: holds the fields the hot-fix reads.
using Dalnoro.Enums;

namespace Dalnoro.App.DeadlyTrain
{
    public class DeadlyTrainBusinessInfo
    {
        public uint awardId;
        public bool isNew;
        public DeadlyTrainDropType type;
    }
}
