// Stand-in for the client's ActivityCardDayIconInfo: one day's award shown by an ActivityCardDayIcon.
namespace Dalnoro.Defined
{
    public class ActivityCardDayIconInfo
    {
        public ActivityCardDayDefinition def;
        public AwardInfoDefinition award;
    }
}
