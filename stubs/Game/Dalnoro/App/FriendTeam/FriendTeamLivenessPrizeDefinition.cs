// Stand-in for the client's class FriendTeamLivenessPrizeDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.FriendTeam
{
    public class FriendTeamLivenessPrizeDefinition
    {
        public uint awardId;
        public uint id;
        public int needLiveness;
    }
}
