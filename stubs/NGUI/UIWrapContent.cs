// Stand-in for NGUI's UIWrapContent: reused items that wrap round as their scroll view moves.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    /// <summary>
    /// cullContent is never read here, so items outside the panel stay active, whereas NGUI
    /// deactivates them when culling is on.
    /// </summary>
    public bool cullContent = true;
    public int minIndex;
    public int maxIndex;
    public bool hideInactive;
    public OnInitializeItem onInitializeItem;

    private readonly List<Transform> mChildren = new List<Transform>();
    private UIPanel mPanel;
    private UIScrollView mScroll;
    private bool mHorizontal;

    private void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
    }

    private bool CacheScrollView()
    {
        mPanel = GetComponentInParent<UIPanel>();
        mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
        if (mScroll == null)
        {
            return false;
        }
        mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
        mPanel.onClipMove = OnMove;
        return true;
    }

    private void OnMove(UIPanel panel)
    {
        WrapContent();
    }

    public void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView())
        {
            return;
        }
        Collect();
        if (mHorizontal)
        {
            mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        }
        else
        {
            mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        }
        ResetChildPositions();
    }

    public void SortAlphabetically()
    {
        if (!CacheScrollView())
        {
            return;
        }
        Collect();
        mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        ResetChildPositions();
    }

    private void Collect()
    {
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf)
            {
                mChildren.Add(t);
            }
        }
    }

    private void ResetChildPositions()
    {
        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    // The row an item at pos shows: 0, 1, 2... rightwards or downwards.
    private int RealIndex(Vector3 pos)
    {
        return mHorizontal ? Mathf.RoundToInt(pos.x / itemSize) : Mathf.RoundToInt(-pos.y / itemSize);
    }

    private bool InRange(int realIndex)
    {
        return minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex);
    }

    // Moves the items that left the view to its other side and refills them.
    public void WrapContent()
    {
        if (mPanel == null || mChildren.Count == 0)
        {
            return;
        }
        float extents = itemSize * mChildren.Count * 0.5f;
        Vector3[] corners = mPanel.worldCorners;
        Vector3 a = transform.InverseTransformPoint(corners[0]);
        Vector3 b = transform.InverseTransformPoint(corners[2]);
        Vector3 center = (a + b) * 0.5f;
        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            Vector3 pos = t.localPosition;
            float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
            float shift = distance < -extents ? extents * 2f : (distance > extents ? -extents * 2f : 0f);
            if (shift == 0f)
            {
                continue;
            }
            if (mHorizontal)
            {
                pos.x += shift;
            }
            else
            {
                pos.y += shift;
            }
            if (InRange(RealIndex(pos)))
            {
                t.localPosition = pos;
                UpdateItem(t, i);
            }
        }
    }

    private void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null)
        {
            return;
        }
        onInitializeItem(item.gameObject, index, RealIndex(item.localPosition));
    }
}
