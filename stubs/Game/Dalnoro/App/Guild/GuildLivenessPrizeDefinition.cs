// Stand-in for the client's class GuildLivenessPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Guild
{
    public class GuildLivenessPrizeDefinition
    {
        public uint awardId;
        public uint id;
        public int needLiveness;
    }
}
