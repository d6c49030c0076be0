// Stand-in for NGUI's EventDelegate: a callback kept in a list that NGUI components run on events.
using System.Collections.Generic;

/// <summary>
/// Only a plain Callback is held here, whereas NGUI's EventDelegate can also be built from a target
/// MonoBehaviour, a method name and parameters, the way the inspector sets it up.
/// </summary>
public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;

    private Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public bool Execute()
    {
        if (mCallback == null)
        {
            return false;
        }
        mCallback();
        return true;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null)
        {
            return null;
        }
        foreach (EventDelegate d in list)
        {
            if (d != null && d.mCallback == callback)
            {
                return d;
            }
        }
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return false;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].mCallback == callback)
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    // Runs each delegate of the list in turn, dropping the one-shot ones once run.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del == null)
            {
                list.RemoveAt(i);
                continue;
            }
            del.Execute();
            if (i < list.Count && list[i] == del && del.oneShot)
            {
                list.RemoveAt(i);
                continue;
            }
            i++;
        }
    }
}
