// Stand-in for NGUI's UILabel: a widget that keeps its text and style and sizes itself to the text.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8,
    }

    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public bool supportEncoding = true;
    public int maxLineCount;

    // The client's width limit for a freely resizing label (0: none).
    public int overflowWidth;

    private string mText = "";
    private string mProcessedText = "";
    private int mFontSize = 16;
    private Overflow mOverflow = Overflow.ShrinkContent;
    private NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    private int mSpacingX;
    private int mSpacingY;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            ProcessText();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            mFontSize = value;
            ProcessText();
        }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set
        {
            mOverflow = value;
            ProcessText();
        }
    }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        // Unlike NGUI, setting the alignment does not re-wrap the text, so processedText and the
        // size change only on the next ProcessText.
        set { mAlignment = value; }
    }

    public int spacingX
    {
        get { return mSpacingX; }
        set
        {
            mSpacingX = value;
            ProcessText();
        }
    }

    public int spacingY
    {
        get { return mSpacingY; }
        set
        {
            mSpacingY = value;
            ProcessText();
        }
    }

    public string processedText
    {
        get { return mProcessedText; }
    }

    public Vector2 printedSize
    {
        get
        {
            UpdateNGUIText();
            return NGUIText.CalculatePrintedSize(mProcessedText);
        }
    }

    public override int width
    {
        get { return mWidth; }
        set
        {
            base.width = value;
            ProcessText();
        }
    }

    public void UpdateNGUIText()
    {
        NGUIText.fontSize = mFontSize;
        NGUIText.fontScale = 1f;
        NGUIText.spacingX = mSpacingX;
        NGUIText.spacingY = mSpacingY;
        NGUIText.maxLines = maxLineCount;
        NGUIText.encoding = supportEncoding;
        NGUIText.alignment = mAlignment;
        NGUIText.rectWidth = mWidth;
        NGUIText.rectHeight = mHeight;
        NGUIText.regionWidth = mWidth;
        NGUIText.regionHeight = mHeight;
        if (mOverflow == Overflow.ResizeFreely)
        {
            NGUIText.rectWidth = NGUIText.regionWidth = overflowWidth > 0 ? overflowWidth : 1000000;
            NGUIText.rectHeight = NGUIText.regionHeight = 1000000;
        }
        else if (mOverflow == Overflow.ResizeHeight)
        {
            NGUIText.rectHeight = NGUIText.regionHeight = 1000000;
        }
    }

    // Wraps the text to the label's region and, for the resizing overflows, fits the label to it.
    public void ProcessText()
    {
        UpdateNGUIText();
        NGUIText.WrapText(mText, out mProcessedText);
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight)
        {
            return;
        }
        Vector2 size = NGUIText.CalculatePrintedSize(mProcessedText);
        int w = mOverflow == Overflow.ResizeFreely ? Mathf.Max(2, Mathf.CeilToInt(size.x)) : mWidth;
        int h = Mathf.Max(2, Mathf.CeilToInt(size.y));
        if (w != mWidth || h != mHeight)
        {
            mWidth = w;
            mHeight = h;
            if (onChange != null)
            {
                onChange();
            }
        }
    }
}
