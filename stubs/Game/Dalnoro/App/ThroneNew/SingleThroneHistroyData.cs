// Stand-in for the client's throne history entry of one seat: kept to what the hot-fix uses.
namespace Dalnoro.App.ThroneNew
{
    public class SingleThroneHistroyData
    {
        public uint id;
        public uint type;
        public ThronePlayerShowInfo role;
        public long startTime;
        public uint like;
    }
}
