// Stand-in for the client's FightHeroMobile: holds the fields the hot-fix reads.
using Dalnoro.App.Property;

namespace Dalnoro.App.Unit
{
    public class FightHeroMobile : FightUnitMobile
    {
        public void SetXIndex(byte place)
        { }
        public HeroInfo heroInfo;
    }
}
