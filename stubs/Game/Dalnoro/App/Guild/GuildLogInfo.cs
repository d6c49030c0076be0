// Stand-in for the client's GuildLogInfo: one line of the guild log.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Guild
{
    public class GuildLogInfo : BaseGameHotFixInfoExtend
    {
        public const byte JOIN = 1;
        public const byte EXIT = 2;
        public const byte MEMBER_REMOVED = 3;
        public const byte PROMOTED = 4;
        public const byte DEMOTED = 5;
        public const byte PRESIDENT_TRANSFER = 6;
        public const byte PRESIDENT_AUTO_TRANSFER = 7;
        public const byte WAIT_EXIT = 8;
        public const byte WAIT_DISSOLUTION = 9;
        public const byte WAIT_CANCEL = 10;
        public const byte WAIT_DISSOLUTION_FAIL = 11;

        public byte type;
        public long date;
        public string name;
        public string targetName;

        public override void ParseExtend(SpObject spObject, string commandId = null)
        {
        }
    }
}
