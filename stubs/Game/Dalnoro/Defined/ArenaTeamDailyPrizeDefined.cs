// Stand-in for the client's config table ArenaTeamDailyPrizeDefined: kept to what the hot-fix uses.
// Left empty: Initialize (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ArenaTeamDailyPrizeDefined
    {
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
