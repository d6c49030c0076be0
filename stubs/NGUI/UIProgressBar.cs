// Stand-in for NGUI's UIProgressBar: keeps a value in 0..1 and calls onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private UIWidget mFG;
    private float mValue = 1f;

    // A filled sprite here shows the value as its fill amount.
    public UIWidget foregroundWidget
    {
        get { return mFG; }
        set
        {
            mFG = value;
            ForceUpdate();
        }
    }

    public float value
    {
        get { return mValue; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val)
            {
                return;
            }
            mValue = val;
            ForceUpdate();
            UIProgressBar prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }

    public void ForceUpdate()
    {
        UIBasicSprite sprite = mFG as UIBasicSprite;
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
        {
            sprite.fillAmount = mValue;
        }
    }
}
