// Stand-in for the client's HeroRenewalInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.Property
{
    public class HeroRenewalInfo
    {
        public uint camp;
        public uint heroId;
        public long num;
        public uint rank;
    }
}
