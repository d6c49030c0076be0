// Stand-in for the client's ShowHeroInfo: holds the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class ShowHeroInfo
    {
        public byte level;
        public byte suitModelId;
        public byte unitId;
    }
}
