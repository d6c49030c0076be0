// Stand-in for the client's DailyChallengeDefined: the daily challenges by section.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DailyChallengeDefined
    {
        private static DailyChallengeDefined _instance;

        public static DailyChallengeDefined GetInstance()
        {
            return _instance ?? (_instance = new DailyChallengeDefined());
        }

        public Dictionary<uint, DailyChallengeDefinition> dict = new Dictionary<uint, DailyChallengeDefinition>();

        public DailyChallengeDefinition GetDefinition(uint sectionId)
        {
            return dict.TryGetValue(sectionId, out var def) ? def : null;
        }
    }
}
