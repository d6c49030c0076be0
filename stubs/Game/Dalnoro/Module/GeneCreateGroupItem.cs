// Stand-in for the client's UI component GeneCreateGroupItem: one tab of the gene group; it keeps its widgets' own depths.
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GeneCreateGroupItem : MonoBehaviour
    {
        // Each widget under the tab with the depth it had on Awake, which SealLandSelectExtend offsets.
        private Dictionary<UIWidget, int> _dict = new Dictionary<UIWidget, int>();

        private void Awake()
        {
            foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
            {
                _dict[widget] = widget.depth;
            }
        }
    }
}
