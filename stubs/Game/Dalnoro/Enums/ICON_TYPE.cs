// Stand-in for the client's ICON_TYPE: the kinds of icon (kept as bytes, as the icon calls take them).

namespace Dalnoro.Enums
{
    public static class ICON_TYPE
    {
        public const byte ITEM = 1;
        public const byte PLAYER_HEAD = 2;
    }
}
