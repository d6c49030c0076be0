// Stand-in for the client's LabTaskConditionType: the hero conditions of a lab task.

namespace Dalnoro.Enums
{
    public enum LabTaskConditionType
    {
        HERO_RANK = 1,
        HERO_ADVANCE = 2,
        HERO_CAMP1 = 3,
        HERO_CAMP2 = 4,
    }
}
