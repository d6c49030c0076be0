// Stand-in for the client's TeamArenaLogInfo: holds the fields the hot-fix reads.
// Left empty: ParseExtend (a patch of src replaces it).
using Dalnoro.App.Chat;
using Qingame.Sproto;

namespace Dalnoro.Defined
{
    public class TeamArenaLogInfo
    {
        public static void ParseExtend(ChatInfo info, SpObject obj, string commandId= null)
        { }
    }
}
