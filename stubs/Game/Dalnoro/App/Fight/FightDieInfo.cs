// Stand-in for the client's FightDieInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.Fight
{
    public class FightDieInfo
    {
        public byte cellIndex;
    }
}
