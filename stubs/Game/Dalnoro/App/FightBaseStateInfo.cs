// Stand-in for the client's FightBaseStateInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App
{
    public class FightBaseStateInfo
    {
    }
}
