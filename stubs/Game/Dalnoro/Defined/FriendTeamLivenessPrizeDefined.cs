// Stand-in for the client's config table FriendTeamLivenessPrizeDefined: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.FriendTeam;

namespace Dalnoro.Defined
{
    public class FriendTeamLivenessPrizeDefined
    {
        private static readonly FriendTeamLivenessPrizeDefined _instance = new FriendTeamLivenessPrizeDefined();

        public static FriendTeamLivenessPrizeDefined GetInstance()
        {
            return _instance;
        }

        public List<FriendTeamLivenessPrizeDefinition> list = new List<FriendTeamLivenessPrizeDefinition>();
        public int maxNeedLiveness;
        public uint privilegeAwardId;
    }
}
