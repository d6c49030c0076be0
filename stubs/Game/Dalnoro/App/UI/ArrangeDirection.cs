// Stand-in for the client's ArrangeDirection: how a scroll view lays out its items (the client's aliases share a value).

namespace Dalnoro.App.UI
{
    public enum ArrangeDirection
    {
        Horizontal = 0,
        HORIZONTAL = Horizontal,
        horizontal = Horizontal,
        Dir_Horizontal = Horizontal,
        HORIZONTALLY_LEFT_RIGHT = Horizontal,
        HorizontalCenter = Horizontal,
        Row = Horizontal,
        SINGLE_ROW = Horizontal,
        Left = Horizontal,
        LEFT = Horizontal,
        LeftToRight = Horizontal,
        LEFTTORIGHT = Horizontal,
        Right = 2,
        RIGHT_TO_LEFT = Right,
        Vertical = 1,
        VERTICAL = Vertical,
        vertical = Vertical,
        MiddleVertical = Vertical,
        VerticalUpRightDefault = Vertical,
        Down = Vertical,
        down = Vertical,
        TOP = Vertical,
        TopLeft = Vertical,
        TOP_DOWN = Vertical,
        TopToBottom = Vertical,
        TOP_TO_BOTTOM = Vertical,
        TOPTOBOTTOM = Vertical,
        TOP_TO_BUTTOM = Vertical,
        TopToDown = Vertical,
        FromTopToBottom = Vertical,
        Up_to_Down = Vertical,
        Up = 3,
        Bottom = Up,
        BOTTOMTOTOP = Up,
        VERTICAL_DOWN_UP = Up,
    }
}
