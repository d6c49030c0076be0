// Stand-in for the client's right-aligned grid: its children in order; laying out moves nothing visible.
// Left empty: Reposition (laying out: drawing).
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Mount
{
    public class RightGrid : MonoBehaviour
    {
        public List<Transform> GetChildList()
        {
            List<Transform> list = new List<Transform>();
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    list.Add(child);
                }
            }
            return list;
        }

        public void Reposition()
        {
        }
    }
}
