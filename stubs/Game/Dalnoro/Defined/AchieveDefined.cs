// Stand-in for the client's AchieveDefined: the quest table. Its config file name appears nowhere in src: Table is the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AchieveDefined
    {
        private static AchieveDefined _instance;

        public static AchieveDefined GetInstance()
        {
            return _instance ?? (_instance = new AchieveDefined());
        }

        public const string Table = "achieve";

        public List<AchieveDefinition> list = new List<AchieveDefinition>();

        public AchieveDefinition GetQuestDefinition(uint id)
        {
            return list.Find(p => p.id == id);
        }
    }
}
