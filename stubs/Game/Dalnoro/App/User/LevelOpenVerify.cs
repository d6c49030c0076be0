// Stand-in for the client's LevelOpenVerify: holds the fields the hot-fix reads.
using Dalnoro.Defined;

namespace Dalnoro.App.User
{
    public class LevelOpenVerify
    {
        public static bool IsOpen(FuncOpenTipsDefinition def, bool isShowTip= true)
        { return default; }
    }
}
