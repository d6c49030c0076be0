// Stand-in for NGUI's UIPanel: a widget group with depth, sorting order, alpha and a clip region.
// Left empty: Refresh (drawing: the panel redraws its widgets).
using System;
using UnityEngine;

public class UIPanel : UIRect
{
    // The client's notice that panels were re-sorted.
    public static event Action OnUIPanelOrderChange;

    public delegate void OnClippingMoved(UIPanel panel);

    public OnClippingMoved onClipMove;

    // The client's offset of this panel's sorting order over its parent panel's.
    public int addOrder;

    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;

    private float mAlpha = 1f;
    private int mDepth;
    private int mSortingOrder;
    private Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    private Vector2 mClipOffset = Vector2.zero;

    public static void DispatchUIPanelOrderChange()
    {
        if (OnUIPanelOrderChange != null)
        {
            OnUIPanelOrderChange();
        }
    }

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int sortingOrder
    {
        get { return mSortingOrder; }
        set { mSortingOrder = value; }
    }

    // Centre (x, y) and size (z, w) of the clip region, before the clip offset.
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            mClipOffset = value;
            if (onClipMove != null)
            {
                onClipMove(this);
            }
        }
    }

    public Vector4 finalClipRegion
    {
        get
        {
            if (clipping == UIDrawCall.Clipping.None)
            {
                Vector2 size = GetViewSize();
                return new Vector4(0f, 0f, size.x, size.y);
            }
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - 0.5f * cr.z;
            float y0 = cr.y - 0.5f * cr.w;
            float x1 = x0 + cr.z;
            float y1 = y0 + cr.w;
            return new Vector3[]
            {
                transform.TransformPoint(new Vector3(x0, y0)),
                transform.TransformPoint(new Vector3(x0, y1)),
                transform.TransformPoint(new Vector3(x1, y1)),
                transform.TransformPoint(new Vector3(x1, y0)),
            };
        }
    }

    public float width
    {
        get { return GetViewSize().x; }
    }

    public float height
    {
        get { return GetViewSize().y; }
    }

    public Vector2 GetViewSize()
    {
        if (clipping != UIDrawCall.Clipping.None)
        {
            return new Vector2(mClipRange.z, mClipRange.w);
        }
        return new Vector2(Screen.width, Screen.height);
    }

    // The client's ordering of a nested panel: addOrder above the panel it sits in.
    public void UpdatePanelOrder(int add = 1)
    {
        addOrder = add;
        UIPanel p = transform.parent != null ? NGUITools.FindInParents<UIPanel>(transform.parent) : null;
        sortingOrder = (p != null ? p.sortingOrder : 0) + add;
    }

    public void Refresh()
    {
    }

    // Moves target so that its widgets' bounds lie within the clip region.
    public void ConstrainTargetToBounds(Transform target, bool immediate)
    {
        Vector2 min;
        Vector2 max;
        if (clipping == UIDrawCall.Clipping.None || !NGUIMath.CalculateRelativeWidgetRect(transform, target, out min, out max))
        {
            return;
        }
        Vector4 cr = finalClipRegion;
        Vector3 offset = Vector3.zero;
        offset.x = ConstrainAxis(min.x, max.x, cr.x - 0.5f * cr.z, cr.x + 0.5f * cr.z);
        offset.y = ConstrainAxis(min.y, max.y, cr.y - 0.5f * cr.w, cr.y + 0.5f * cr.w);
        target.localPosition += offset;
    }

    internal static float ConstrainAxis(float min, float max, float viewMin, float viewMax)
    {
        if (max - min > viewMax - viewMin)
        {
            return viewMin - min + ((viewMax - viewMin) - (max - min)) * 0.5f;
        }
        if (min < viewMin)
        {
            return viewMin - min;
        }
        if (max > viewMax)
        {
            return viewMax - max;
        }
        return 0f;
    }
}
