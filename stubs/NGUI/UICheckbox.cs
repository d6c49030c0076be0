// Stand-in for NGUI's older UICheckbox: a checked state that a click flips.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public UIWidget checkSprite;

    private bool mChecked;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            mChecked = value;
            if (checkSprite != null)
            {
                checkSprite.alpha = value ? 1f : 0f;
            }
        }
    }

    private void OnClick()
    {
        if (enabled)
        {
            isChecked = !mChecked;
        }
    }
}
