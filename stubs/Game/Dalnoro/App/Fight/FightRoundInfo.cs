// Stand-in for the client's FightRoundInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.Fight
{
    public class FightRoundInfo : BaseFightInfo
    {
    }
}
