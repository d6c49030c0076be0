// Stand-in for the client's ClickType: more "don't ask again today" keys.

namespace Dalnoro.Enums
{
    public enum ClickType : byte
    {
        ACTIVITY_LOVE_GIFT_CLICK_CANCEL = 1,
    }
}
