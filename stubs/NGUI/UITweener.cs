// Stand-in for NGUI's UITweener: runs a tween from 0 to 1 as frames step and calls onFinished at its end.
// Left empty: SetStartToCurrentValue, SetEndToCurrentValue (virtual: each tween overrides them with its own value).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public static UITweener current;

    public AnimationCurve animationCurve;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool mStarted;
    private float mStartTime;
    private float mFactor;
    private bool mForward = true;

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    protected virtual void Start()
    {
        DoUpdate();
    }

    protected void Update()
    {
        DoUpdate();
    }

    // Steps the factor by the frame's unscaled time (after the delay); at either end it samples
    // there, stops and runs onFinished.
    private void DoUpdate()
    {
        float delta = Time.unscaledDeltaTime;
        float time = Time.unscaledTime;
        if (!mStarted)
        {
            delta = 0f;
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime)
        {
            return;
        }
        float step = duration > 0f ? delta / duration : 1f;
        mFactor += mForward ? step : -step;
        if (mForward ? mFactor >= 1f : mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (current != this)
            {
                UITweener before = current;
                current = this;
                EventDelegate.Execute(onFinished);
                current = before;
            }
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (animationCurve != null)
        {
            val = animationCurve.Evaluate(val);
        }
        OnUpdate(val, isFinished);
    }

    public void Play()
    {
        Play(true);
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        mForward = forward;
        if (!enabled)
        {
            enabled = true;
            mStarted = false;
        }
        DoUpdate();
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mForward ? 0f : 1f;
        Sample(mFactor, false);
    }

    // The client's jumps to the start or the end of the tween, sampled there.
    public void ResetToStart()
    {
        mStarted = false;
        mFactor = 0f;
        Sample(0f, false);
    }

    public void ResetToEnd()
    {
        mStarted = false;
        mFactor = 1f;
        Sample(1f, true);
    }

    // Plays the other way from where it is.
    public void Toggle()
    {
        Play(mFactor <= 0f);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.mStarted = false;
        comp.mForward = true;
        comp.mFactor = 0f;
        comp.duration = duration;
        comp.delay = delay;
        comp.animationCurve = null;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }

    public virtual void SetStartToCurrentValue()
    {
    }

    public virtual void SetEndToCurrentValue()
    {
    }
}
