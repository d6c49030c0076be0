// Stand-in for the client's FloatingBottleInfo: holds what it is given.

namespace Dalnoro.App.SnowZone
{
    public class FloatingBottleInfo
    {
        public uint userId;
        public string userName;
        public string text;
    }
}
