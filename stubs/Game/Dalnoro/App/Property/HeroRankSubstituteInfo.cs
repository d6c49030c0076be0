// Stand-in for the client's HeroRankSubstituteInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.Property
{
    public class HeroRankSubstituteInfo
    {
        public int camp;
        public HeroInfo heroInfo;
        public ItemInfo itemInfo;
        public int selectNum;
    }
}
