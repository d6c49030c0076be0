// Stand-in for the client's GuildEliteActionDefined: the guild elite run of each weekday.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildEliteActionDefined
    {
        private static GuildEliteActionDefined _instance;

        public static GuildEliteActionDefined GetInstance()
        {
            return _instance ?? (_instance = new GuildEliteActionDefined());
        }

        public Dictionary<DayOfWeek, LevelDefinition> dict = new Dictionary<DayOfWeek, LevelDefinition>();

        public LevelDefinition GetDef(DayOfWeek day)
        {
            return dict.TryGetValue(day, out var def) ? def : null;
        }
    }
}
