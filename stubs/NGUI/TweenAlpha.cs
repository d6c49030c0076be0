// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget or panel on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private float mValue = 1f;
    private UIRect mRect;

    /// <summary>
    /// Only a UIRect on the object or its children is tweened here. NGUI's TweenAlpha also fades a
    /// SpriteRenderer or a renderer's material when there is no UIRect.
    /// </summary>
    private UIRect Target()
    {
        if (mRect == null)
        {
            mRect = GetComponent<UIRect>();
            if (mRect == null)
            {
                mRect = GetComponentInChildren<UIRect>();
            }
        }
        return mRect;
    }

    public float value
    {
        get
        {
            UIRect r = Target();
            return r != null ? r.alpha : mValue;
        }
        set
        {
            mValue = value;
            UIRect r = Target();
            if (r != null)
            {
                r.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    public override void SetStartToCurrentValue()
    {
        from = value;
    }

    public override void SetEndToCurrentValue()
    {
        to = value;
    }
}
