// Stand-in for the client's LevelOpenVerify: holds the fields the hot-fix reads.
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.User
{
    public class LevelOpenVerify
    {
        public static bool IsOpen(FuncOpenTipsDefinition def, bool showTips = true)
        { return default; }

        public static bool IsOpen(FuncFixedId id, bool showTips = true)
        {
            return IsOpen(FuncOpenTipsDefined.GetInstance().GetDefinition((uint)id), showTips);
        }

        public static bool IsOpen(uint id, bool showTips = true)
        {
            return IsOpen(FuncOpenTipsDefined.GetInstance().GetDefinition(id), showTips);
        }
    }
}
