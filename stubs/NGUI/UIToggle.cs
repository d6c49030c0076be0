// Stand-in for NGUI's UIToggle: an on/off state, exclusive within its group, with onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    // Toggles of the same non-zero group are exclusive: turning one on turns the others off.
    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mIsActive;
    private bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
            }
            else if (group == 0 || value || !mIsActive)
            {
                Set(value, true);
            }
        }
    }

    private void OnEnable()
    {
        if (!list.Contains(this))
        {
            list.Add(this);
        }
    }

    private void OnDisable()
    {
        list.Remove(this);
    }

    private void Start()
    {
        if (!mStarted)
        {
            mStarted = true;
            mIsActive = !startsActive;
            Set(startsActive, false);
        }
    }

    // A click turns it on; outside a group it also turns it off.
    private void OnClick()
    {
        if (enabled && (!value || group == 0))
        {
            value = !value;
        }
    }

    public void Set(bool state, bool notify)
    {
        if (!mStarted)
        {
            mStarted = true;
            mIsActive = !state;
            startsActive = state;
        }
        if (state && group != 0)
        {
            foreach (UIToggle t in list.ToArray())
            {
                if (t != this && t != null && t.group == group && t.mIsActive)
                {
                    t.Set(false, notify);
                }
            }
        }
        if (mIsActive == state)
        {
            return;
        }
        mIsActive = state;
        if (notify)
        {
            UIToggle prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }
}
