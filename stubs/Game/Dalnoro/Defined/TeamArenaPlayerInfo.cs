// Stand-in for the client's TeamArenaPlayerInfo: holds the fields the hot-fix reads.
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.Defined
{
    public class TeamArenaPlayerInfo : BaseGameHotFixInfoExtend
    {
        public override void ParseExtend(SpObject obj, string commandId= null)
        {
            base.ParseExtend(obj, commandId);
        }
        public int userId;
    }
}
