// Stand-in for the client's LevelOpenVerify: whether a function is open, from its opening definition and the player's level.
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.User
{
    public class LevelOpenVerify
    {
        // A function with no definition is not open; one with a level condition opens at that level, after its
        // preceding function.
        public static bool IsOpen(FuncOpenTipsDefinition def, bool showTips = true)
        {
            if (def == null)
            {
                return false;
            }
            List<int> levels;
            if (def.openDict.TryGetValue((byte)FuncOpenTipsDefinition.OpenType.LV, out levels) && levels.Count > 0 && UserManager.level < levels[0])
            {
                return false;
            }
            return def.preFuncId == 0 || def.preFuncId == def.id || IsOpen(def.preFuncId, false);
        }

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
