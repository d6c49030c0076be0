// Stand-in for the client's DailyChallengeDefined: the daily challenges by section.
// The config file names of the challenges and of their levels (Table, LevelTable, read into DailyChallengesManager.levelDefs) appear nowhere in src: the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DailyChallengeDefined
    {
        public const string Table = "dailyChallenge";
        public const string LevelTable = "dailyChallengeLevel";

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
