// Stand-in for the client's throne seat: who holds it, since when, and its likes.
namespace Dalnoro.App.ThreeThrone
{
    public class ThroneData
    {
        public uint type;
        public uint roleId;
        public uint[] mirrorId;
        public long startTime;
        public long matchStartTime;
        public uint like;
    }
}
