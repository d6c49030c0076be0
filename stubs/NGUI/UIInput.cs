// Stand-in for NGUI's UIInput: a text field that keeps its value and calls onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string mValue = "";
    private string mDefaultText = "";

    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value ?? "";
            UpdateLabel();
        }
    }

    public string value
    {
        get { return mValue; }
        set { Set(value, true); }
    }

    public string text
    {
        get { return value; }
        set { this.value = value; }
    }

    // Keeps value (cut to characterLimit) and shows it, or the default text, on the label.
    public void Set(string value, bool notify)
    {
        value = value ?? "";
        if (characterLimit > 0 && value.Length > characterLimit)
        {
            value = value.Substring(0, characterLimit);
        }
        if (mValue == value)
        {
            return;
        }
        mValue = value;
        UpdateLabel();
        if (notify)
        {
            UIInput prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }

    public void UpdateLabel()
    {
        if (label != null)
        {
            label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
        }
    }
}
