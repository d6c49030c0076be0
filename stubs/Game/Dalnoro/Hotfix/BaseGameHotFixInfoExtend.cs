// Stand-in for the client's base of server data: the extra fields the hot-fix parses, kept by name.
// Left empty: ParseExtend (base members that subclasses override).
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.Hotfix
{
    public class BaseGameHotFixInfoExtend
    {
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();
        public Dictionary<string, object> emptyHotObject = new Dictionary<string, object>();

        public virtual void ParseExtend(SpObject spObject, string commandId = null)
        {
        }
    }
}
