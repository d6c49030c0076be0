// Stand-in for the client's OnLockFormationBack: holds the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class OnLockFormationBack
    {
    }
}
