// Stand-in for the client's GuildWarScorePrizeDefined: the guild-war score prize table, in score order.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildWarScorePrizeDefined
    {
        private static readonly GuildWarScorePrizeDefined _instance = new GuildWarScorePrizeDefined();

        public List<GuildWarScorePrizeDefiniton> list = new List<GuildWarScorePrizeDefiniton>();

        public static GuildWarScorePrizeDefined GetInstance()
        {
            return _instance;
        }

        public GuildWarScorePrizeDefiniton minDef
        {
            get { return list.Count > 0 ? list[0] : null; }
        }

        public GuildWarScorePrizeDefiniton maxDef
        {
            get { return list.Count > 0 ? list[list.Count - 1] : null; }
        }

        public GuildWarScorePrizeDefiniton GetDefinitonByIndex(int index)
        {
            return list.Find(p => p.index == index);
        }

        public GuildWarScorePrizeDefiniton GetDefinitonByScore(uint score)
        {
            return list.Find(p => score >= p.startScore && (p.endScore < 0 || score <= p.endScore));
        }
    }
}
