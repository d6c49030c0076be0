// Stand-in for NGUI's UIWidget: a rectangle with size, depth, colour and pivot; drawing does nothing.
// Left empty: ResizeCollider (layout on screen: the collider follows the drawn size).
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight,
    }

    public delegate void OnDimensionsChanged();

    public OnDimensionsChanged onChange;
    public UIDrawCall.OnRenderCallback onRender;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    public bool autoResizeBoxCollider;

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth;

    public virtual int width
    {
        get { return mWidth; }
        set { SetDimensions(value, mHeight); }
    }

    public virtual int height
    {
        get { return mHeight; }
        set { SetDimensions(mWidth, value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public UIPanel panel
    {
        get { return GetComponentInParent<UIPanel>(); }
    }

    public bool isVisible
    {
        get { return isActiveAndEnabled && mColor.a > 0.001f; }
    }

    // Corners in local space: bottom-left, top-left, top-right, bottom-right.
    public Vector3[] localCorners
    {
        get
        {
            Vector2 po = NGUIMath.GetPivotOffset(mPivot);
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; i++)
            {
                c[i] = transform.TransformPoint(c[i]);
            }
            return c;
        }
    }

    public void SetDimensions(int w, int h)
    {
        if (keepAspectRatio == AspectRatioSource.BasedOnWidth && w != mWidth)
        {
            h = Mathf.RoundToInt(w / aspectRatio);
        }
        else if (keepAspectRatio == AspectRatioSource.BasedOnHeight && h != mHeight)
        {
            w = Mathf.RoundToInt(h * aspectRatio);
        }
        if (w == mWidth && h == mHeight)
        {
            return;
        }
        mWidth = w < 2 ? 2 : w;
        mHeight = h < 2 ? 2 : h;
        if (onChange != null)
        {
            onChange();
        }
    }

    /// <summary>
    /// This always gives null and its setter drops the value, whereas NGUI's base widget returns
    /// its material's texture and throws on a set.
    /// </summary>
    public virtual Texture mainTexture
    {
        get { return null; }
        set { }
    }

    // The client's grey look (a shader switch when drawn); kept as state.
    public bool isGray { get; private set; }

    public void SetGray(bool gray)
    {
        isGray = gray;
    }

    public void SetColorNoAlpha(Color c)
    {
        mColor = new Color(c.r, c.g, c.b, mColor.a);
    }

    public void ResizeCollider()
    {
    }
}
