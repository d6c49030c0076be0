// Stand-in for the client's activity reward kind codes: the ones the hot-fix names.
namespace proto
{
    public static class ActivityRewardType
    {
        public const byte PROP = 0;
    }
}
