// Stand-in for NGUI's UIDragScrollView: passes presses and drags on its object to a scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    private UIScrollView Target()
    {
        if (scrollView == null)
        {
            scrollView = GetComponentInParent<UIScrollView>();
        }
        return scrollView;
    }

    private void OnPress(bool pressed)
    {
        UIScrollView sv = Target();
        if (sv != null && enabled)
        {
            sv.Press(pressed);
        }
    }

    private void OnDrag(Vector2 delta)
    {
        UIScrollView sv = Target();
        if (sv != null && enabled)
        {
            sv.Drag(delta);
        }
    }
}
