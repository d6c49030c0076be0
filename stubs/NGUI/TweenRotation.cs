// Stand-in for NGUI's TweenRotation: tweens the local rotation between two sets of Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value
    {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // NGUI lerps each angle with Mathf.Lerp, which clamps factor to 0..1; this sum does not
        // clamp.
        Vector3 e = from * (1f - factor) + to * factor;
        value = Quaternion.Euler(e.x, e.y, e.z);
    }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.value.eulerAngles;
        comp.to = rot.eulerAngles;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    public override void SetStartToCurrentValue()
    {
        from = value.eulerAngles;
    }

    public override void SetEndToCurrentValue()
    {
        to = value.eulerAngles;
    }
}
