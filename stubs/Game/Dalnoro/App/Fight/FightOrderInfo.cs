// Stand-in for the client's FightOrderInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.Fight
{
    public class FightOrderInfo
    {
        public object renderer;
    }
}
