// Stand-in for NGUI's UIScrollView: moves its content within its panel's clip region.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public Movement movement = Movement.Horizontal;
    public bool disableDragIfFits;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;

    private UIPanel mPanel;
    private bool mPressed;
    private bool mDragStarted;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    public bool isDragging
    {
        get { return mPressed && mDragStarted; }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    // The content's widgets, in this object's space.
    public Bounds bounds
    {
        get
        {
            Vector2 min;
            Vector2 max;
            NGUIMath.CalculateRelativeWidgetRect(transform, transform, out min, out max);
            Vector2 c = (min + max) * 0.5f;
            Vector2 s = max - min;
            return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(s.x, s.y, 0f));
        }
    }

    private Vector4 ClipRegion()
    {
        UIPanel p = panel;
        return p != null ? p.finalClipRegion : new Vector4(0f, 0f, Screen.width, Screen.height);
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            p.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
        }
    }

    // Places the content so that (x, y) of its scrollable range shows: (0, 0) its top-left.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        // updateScrollbars has no effect here. In NGUI, passing true also moves the scroll bars
        // attached to the view.
        Bounds b = bounds;
        if (b.size.x == 0f && b.size.y == 0f)
        {
            return;
        }
        Vector4 cr = ClipRegion();
        float hx = cr.z * 0.5f;
        float hy = cr.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;
        if (left > right)
        {
            left = right = (left + right) * 0.5f;
        }
        if (bottom > top)
        {
            bottom = top = (bottom + top) * 0.5f;
        }
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);
        Vector3 rel = Vector3.zero;
        if (canMoveHorizontally)
        {
            rel.x = cr.x - ox;
        }
        if (canMoveVertically)
        {
            rel.y = cr.y - oy;
        }
        MoveRelative(rel);
    }

    public void ResetPosition()
    {
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, false);
    }

    // Moves the content back inside the clip region; true if it moved.
    public bool RestrictWithinBounds(bool instant)
    {
        return RestrictWithinBounds(instant, true, true);
    }

    /// <summary>
    /// instant is ignored here, so the content always jumps into place at once, whereas NGUI
    /// springs it back over time when instant is false.
    /// </summary>
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Bounds b = bounds;
        if (b.size.x == 0f && b.size.y == 0f)
        {
            return false;
        }
        Vector4 cr = ClipRegion();
        Vector3 c = Vector3.zero;
        if (horizontal && canMoveHorizontally)
        {
            c.x = UIPanel.ConstrainAxis(b.min.x, b.max.x, cr.x - cr.z * 0.5f, cr.x + cr.z * 0.5f);
        }
        if (vertical && canMoveVertically)
        {
            c.y = UIPanel.ConstrainAxis(b.min.y, b.max.y, cr.y - cr.w * 0.5f, cr.y + cr.w * 0.5f);
        }
        if (c.x * c.x + c.y * c.y > 0.1f)
        {
            MoveRelative(c);
            return true;
        }
        return false;
    }

    public void Press(bool pressed)
    {
        if (pressed)
        {
            mPressed = true;
            return;
        }
        mPressed = false;
        if (mDragStarted)
        {
            mDragStarted = false;
            RestrictWithinBounds(false);
            if (onDragFinished != null)
            {
                onDragFinished();
            }
        }
    }

    /// <summary>
    /// With no argument the delta is zero, so the content does not move, whereas NGUI's Drag reads
    /// the delta of the current touch.
    /// </summary>
    public void Drag()
    {
        Drag(Vector2.zero);
    }

    // Moves the content by a drag of delta along the allowed directions.
    public void Drag(Vector2 delta)
    {
        if (!mPressed)
        {
            return;
        }
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null)
            {
                onDragStarted();
            }
        }
        // disableDragIfFits is never checked here, so content that fits inside the panel still
        // moves, unlike NGUI.
        Vector3 rel = Vector3.zero;
        if (canMoveHorizontally)
        {
            rel.x = delta.x;
        }
        if (canMoveVertically)
        {
            rel.y = delta.y;
        }
        if (rel.x != 0f || rel.y != 0f)
        {
            MoveRelative(rel);
        }
    }
}
