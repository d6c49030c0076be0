// Stand-in for the client's AwardPreviewList: a scroll list of award previews, one cell per entry.
// Left empty: ResetPosition (the scroll position on screen: drawing).
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AwardPreviewList : MonoBehaviour
    {
        public List<AwardPreviewItemInfo> datasList = new List<AwardPreviewItemInfo>();

        private GameObject _itemPrefab;
        private ArrangeDirection _direction;
        private float _cellWidth;
        private float _cellHeight;

        public void ConfigScrollView(GameObject itemPrefab, ArrangeDirection direction, float cellWidth, float cellHeight, float padding, int maxPerLine, bool loop)
        {
            _itemPrefab = itemPrefab;
            _direction = direction;
            _cellWidth = cellWidth;
            _cellHeight = cellHeight;
        }

        public void Init(List<AwardPreviewItemInfo> list, bool showMax = true)
        {
            datasList = list ?? new List<AwardPreviewItemInfo>();
        }

        public void ResetPosition()
        {
        }
    }
}
