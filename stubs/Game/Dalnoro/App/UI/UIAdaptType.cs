// Stand-in for the client's UIAdaptType: the screen edge or corner a UI piece is anchored to.
namespace Dalnoro.App.UI
{
    public enum UIAdaptType
    {
        Left,
        Right,
        LeftTop,
        TopRight,
        BottomRight,
        RIGHT_TOP,
        RIGHT_BOTTOM,
        middleleft,
        middleright,
    }
}
