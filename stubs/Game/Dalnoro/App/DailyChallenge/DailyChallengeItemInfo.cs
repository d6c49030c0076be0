// Stand-in for the client's class DailyChallengeItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.DailyChallenge
{
    public class DailyChallengeItemInfo
    {
        public DailyChallengeDefinition definition;
        public bool isOpen;
        public uint levelId;
        public uint openLevel;
        public uint sectionId;
    }
}
