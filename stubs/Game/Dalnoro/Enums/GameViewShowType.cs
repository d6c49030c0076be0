// Stand-in for the client's GameViewShowType: how the item-get panel shows.

namespace Dalnoro.Enums
{
    public enum GameViewShowType : byte
    {
        ShowCloseBtn = 1,
    }
}
