// Stand-in for the client's FightRemoveBuff: holds the fields the hot-fix reads.
using Dalnoro.App.Unit;

namespace Dalnoro.App.Fight
{
    public class FightRemoveBuff : BaseFightInfo
    {
        public int uid;
        public FightUnitMobile unit;
    }
}
