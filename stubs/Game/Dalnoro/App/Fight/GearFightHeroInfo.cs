// Stand-in for the client's GearFightHeroInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.Fight
{
    public class GearFightHeroInfo
    {
        public int cellIndex;
    }
}
