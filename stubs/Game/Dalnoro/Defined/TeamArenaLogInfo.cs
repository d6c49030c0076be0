// Stand-in for the client's TeamArenaLogInfo: holds the fields the hot-fix reads.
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
