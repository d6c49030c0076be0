// Stand-in for the client's AchieveDailyQuestType: whether a quest resets daily or weekly.

namespace Dalnoro.Enums
{
    public enum AchieveDailyQuestType : byte
    {
        None = 0,
        DailyQuest = 1,
        WeeklyQuest = 2,
    }
}
