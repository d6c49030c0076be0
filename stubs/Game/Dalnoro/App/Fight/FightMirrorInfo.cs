// Stand-in for the client's FightMirrorInfo: holds the fields the hot-fix reads.
using Dalnoro.App;
using System.Collections.Generic;

namespace Dalnoro.App.Fight
{
    public class FightMirrorInfo
    {
        public int formationType;
        public List<HeroPathHeroInfo> heroList = new List<HeroPathHeroInfo>();
        public uint mirrorId;
        public uint userId;
    }
}
