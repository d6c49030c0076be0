// Stand-in for the client's config table GuildLivenessPrizeDefined: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Guild;

namespace Dalnoro.Defined
{
    public class GuildLivenessPrizeDefined
    {
        private static readonly GuildLivenessPrizeDefined _instance = new GuildLivenessPrizeDefined();

        public static GuildLivenessPrizeDefined GetInstance()
        {
            return _instance;
        }

        public List<GuildLivenessPrizeDefinition> list = new List<GuildLivenessPrizeDefinition>();
        public float maxNeedLiveness;
    }
}
