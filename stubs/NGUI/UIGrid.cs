// Stand-in for NGUI's UIGrid: lays its children out in cells, in rows or columns, on Reposition.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UICellContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
        CellSnap,
        FixedCount,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public Comparison<Transform> onCustomSort;

    public bool repositionNow
    {
        get { return false; }
        // Setting this to true repositions the children at once here, whereas NGUI only flags the
        // grid and repositions on its next update.
        set
        {
            if (value)
            {
                Reposition();
            }
        }
    }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        if (sorting == Sorting.Alphabetic)
        {
            list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        }
        else if (sorting == Sorting.Horizontal)
        {
            list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        }
        else if (sorting == Sorting.Vertical)
        {
            list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        }
        else if (sorting == Sorting.Custom && onCustomSort != null)
        {
            list.Sort(onCustomSort);
        }
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    public override void Reposition()
    {
        List<Transform> list = GetChildList();
        // CellSnap is laid out like Horizontal here, whereas NGUI's CellSnap rounds each child to
        // its nearest cell and leaves it there.
        bool horizontal = arrangement != Arrangement.Vertical;
        int x = 0;
        int y = 0;
        int maxX = 0;
        int maxY = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
            maxX = Math.Max(maxX, x);
            maxY = Math.Max(maxY, y);
            if (maxPerLine > 0 && ++x >= maxPerLine)
            {
                x = 0;
                ++y;
            }
            else if (maxPerLine <= 0)
            {
                ++x;
            }
        }
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            Vector2 po = NGUIMath.GetPivotOffset(pivot);
            float fx = horizontal ? Mathf.Lerp(0f, maxX * cellWidth, po.x) : Mathf.Lerp(0f, maxY * cellWidth, po.x);
            float fy = horizontal ? Mathf.Lerp(-maxY * cellHeight, 0f, po.y) : Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
            foreach (Transform t in list)
            {
                Vector3 pos = t.localPosition;
                t.localPosition = new Vector3(pos.x - fx, pos.y - fy, pos.z);
            }
        }
    }
}
