// Stand-in for the client's FightDieInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.Fight
{
    public class FightDieInfo : BaseFightInfo
    {
        public byte cellIndex;
    }
}
