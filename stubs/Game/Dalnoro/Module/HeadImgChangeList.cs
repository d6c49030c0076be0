// Stand-in for the client's HeadImgChangeList: the scroll list of the looks panel.
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeadImgChangeList : MonoBehaviour
    {
        public GameObject itemPrefab;
        public ArrangeDirection direction;
        public float cellWidth;
        public float cellHeight;
        public int constraintCount;

        public List<CustomizeShowDefinition> list = new List<CustomizeShowDefinition>();
        public int chooseIndex;

        public void Init(List<CustomizeShowDefinition> list, int chooseIndex)
        {
            this.list = list;
            this.chooseIndex = chooseIndex;
        }

        public void ConfigScrollView(GameObject prefab, ArrangeDirection direction, float cellWidth, float cellHeight, float spacing, int constraintCount, bool initialCenter)
        {
            itemPrefab = prefab;
            this.direction = direction;
            this.cellWidth = cellWidth;
            this.cellHeight = cellHeight;
            this.constraintCount = constraintCount;
        }
    }
}
