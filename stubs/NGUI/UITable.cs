// Stand-in for NGUI's UITable: lays its children out in columns, each cell as large as its widgets.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITable : UICellContainer
{
    public enum Direction
    {
        Down,
        Up,
    }

    public int columns;
    public Direction direction = Direction.Down;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public bool hideInactive = true;
    public Vector2 padding = Vector2.zero;

    public bool repositionNow
    {
        get { return false; }
        // Setting this to true repositions the children at once here, whereas NGUI only flags the
        // table and repositions on its next update.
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
        return list;
    }

    public override void Reposition()
    {
        List<Transform> list = GetChildList();
        int n = list.Count;
        int perRow = columns > 0 ? columns : n;
        Vector2[] min = new Vector2[n];
        Vector2[] max = new Vector2[n];
        float[] colWidth = new float[Math.Max(perRow, 1)];
        float[] rowHeight = new float[n > 0 ? (n - 1) / Math.Max(perRow, 1) + 1 : 0];
        for (int i = 0; i < n; i++)
        {
            NGUIMath.CalculateRelativeWidgetRect(list[i], list[i], out min[i], out max[i]);
            int c = i % perRow;
            int r = i / perRow;
            colWidth[c] = Math.Max(colWidth[c], max[i].x - min[i].x);
            rowHeight[r] = Math.Max(rowHeight[r], max[i].y - min[i].y);
        }
        float y = padding.y;
        float x = padding.x;
        float totalW = 0f;
        for (int i = 0; i < n; i++)
        {
            int c = i % perRow;
            int r = i / perRow;
            if (c == 0)
            {
                x = padding.x;
                if (r > 0)
                {
                    y += rowHeight[r - 1] + padding.y * 2f;
                }
            }
            float px = x - min[i].x;
            float py = direction == Direction.Down ? -y - max[i].y : y - min[i].y;
            list[i].localPosition = new Vector3(px, py, list[i].localPosition.z);
            x += colWidth[c] + padding.x * 2f;
            totalW = Math.Max(totalW, x - padding.x);
        }
        if (pivot != UIWidget.Pivot.TopLeft && n > 0)
        {
            float totalH = y + rowHeight[rowHeight.Length - 1];
            Vector2 po = NGUIMath.GetPivotOffset(pivot);
            float fx = Mathf.Lerp(0f, totalW, po.x);
            float fy = direction == Direction.Down ? Mathf.Lerp(-totalH, 0f, po.y) : Mathf.Lerp(0f, totalH, po.y);
            foreach (Transform t in list)
            {
                Vector3 pos = t.localPosition;
                t.localPosition = new Vector3(pos.x - fx, pos.y - fy, pos.z);
            }
        }
    }
}
