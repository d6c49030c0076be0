// Stand-in for the client's HeroPathOpponentInfo: holds the fields the hot-fix reads.
// Left empty: GetFightPower (src's patch replaces it and does not call it).
using Dalnoro.App.Fight;

namespace Dalnoro.App.Property
{
    public class HeroPathOpponentInfo
    {
        public long GetFightPower()
        { return default; }
        public byte mirrorId;
        public FightMirrorInfo mirrorInfo;
        public bool needRequest;
        public int stepId;
    }
}
