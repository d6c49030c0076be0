// Stand-in for the client's ScrollViewUtil: helpers for NGUI scroll views.
public static class ScrollViewUtil
{
    public static void RestrictWithinBounds(UIScrollView scrollView, bool instant)
    {
        if (scrollView != null)
        {
            scrollView.RestrictWithinBounds(instant);
        }
    }
}
