// Stand-in for the client's base of config rows: the extra columns the hot-fix parses, kept by name.
// Left empty: ParseExtend (base members that subclasses override).
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
    public class BaseGameHotfixBsDefineExtend
    {
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();

        public virtual void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}
