// Stand-in for the client's config table ArenaTeamDailyPrizeDefined: kept to what the hot-fix uses.
// Its config file name (Table "arenaTeamDailyPrize") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: Initialize (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ArenaTeamDailyPrizeDefined
    {
        public const string Table = "arenaTeamDailyPrize";

        private static readonly ArenaTeamDailyPrizeDefined _instance = new ArenaTeamDailyPrizeDefined();

        public static ArenaTeamDailyPrizeDefined GetInstance()
        {
            return _instance;
        }

        public virtual void Initialize(byte[] bytes)
        {
        }
    }
}
