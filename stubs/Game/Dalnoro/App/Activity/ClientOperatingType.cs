// Stand-in for the client's ClientOperatingType: client-side operation ids.

namespace Dalnoro.App.Activity
{
    public enum ClientOperatingType
    {
        ACTIVITY_LUCK_DRAW = 1,
        ACTIVITY_DRAGON_PRIZE = 2,
    }
}
