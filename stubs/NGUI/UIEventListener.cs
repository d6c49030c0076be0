// Stand-in for NGUI's UIEventListener: an object's one listener, run by OnClick/OnPress/OnDrag... messages.
using UnityEngine;

/// <summary>
/// NGUI's listener also has onHover, onSelect, onScroll, onKey, onSubmit, onDoubleClick and
/// onTooltip. This stub has none of them, so those messages reach no delegate here.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public delegate void BoolDelegate(GameObject go, bool state);

    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public delegate void ObjectDelegate(GameObject go, GameObject obj);

    // Seconds a press lasts before onLongPress fires.
    public static float longPressTime = 0.5f;

    public object parameter;

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public BoolDelegate onLongPress;
    public VoidDelegate onDragStart;
    public VectorDelegate onDrag;
    public VoidDelegate onDragOver;
    public VoidDelegate onDragOut;
    public VoidDelegate onDragEnd;
    public ObjectDelegate onDrop;

    private bool mPressed;
    private bool mLongPressed;
    private float mPressTime;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    public static UIEventListener Get(Component c)
    {
        return Get(c.gameObject);
    }

    public void Clear()
    {
        parameter = null;
        onClick = null;
        onPress = null;
        onLongPress = null;
        onDragStart = null;
        onDrag = null;
        onDragOver = null;
        onDragOut = null;
        onDragEnd = null;
        onDrop = null;
    }


    public void OnClick()
    {
        if (enabled && !mLongPressed && onClick != null)
        {
            onClick(gameObject);
        }
        mLongPressed = false;
    }

    public void OnPress(bool isPressed)
    {
        if (!enabled)
        {
            return;
        }
        mPressed = isPressed;
        if (isPressed)
        {
            mPressTime = Time.unscaledTime;
            mLongPressed = false;
        }
        else if (mLongPressed && onLongPress != null)
        {
            onLongPress(gameObject, false);
        }
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }

    private void Update()
    {
        if (mPressed && !mLongPressed && Time.unscaledTime - mPressTime >= longPressTime)
        {
            mLongPressed = true;
            if (onLongPress != null)
            {
                onLongPress(gameObject, true);
            }
        }
    }

    public void OnDragStart()
    {
        if (enabled && onDragStart != null)
        {
            onDragStart(gameObject);
        }
    }

    public void OnDrag(Vector2 delta)
    {
        if (enabled && onDrag != null)
        {
            onDrag(gameObject, delta);
        }
    }

    public void OnDragOver()
    {
        if (enabled && onDragOver != null)
        {
            onDragOver(gameObject);
        }
    }

    public void OnDragOut()
    {
        if (enabled && onDragOut != null)
        {
            onDragOut(gameObject);
        }
    }

    public void OnDragEnd()
    {
        if (enabled && onDragEnd != null)
        {
            onDragEnd(gameObject);
        }
    }

    public void OnDrop(GameObject go)
    {
        if (enabled && onDrop != null)
        {
            onDrop(gameObject, go);
        }
    }
}
