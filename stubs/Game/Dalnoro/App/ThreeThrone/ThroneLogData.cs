// Stand-in for the client's throne log entry: who held a throne seat from when to when, and its likes.
namespace Dalnoro.App.ThreeThrone
{
    public class ThroneLogData
    {
        public uint id;
        public ThronePlayerShowInfo user;
        public long startTime;
        public long endTime;
        public uint like;
    }
}
