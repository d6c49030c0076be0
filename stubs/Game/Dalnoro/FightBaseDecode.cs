// Stand-in for the client's FightBaseDecode: holds the fields the hot-fix reads.
// Left empty: SetFightResult, SetDefault (src's patches replace them whole).
using System.Collections;
using Qingame.Sproto;

namespace Dalnoro
{
    public class FightBaseDecode
    {
        public bool SetFightResult(SpObject data, Hashtable table, FightLogInfo logInfo)
        { return default; }
        public void SetDefault(SpObject data, Hashtable table, byte type, FightLogInfo logInfo)
        { }
    }
}
