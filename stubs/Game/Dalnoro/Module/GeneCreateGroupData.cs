// Stand-in for the client's GeneCreateGroupData: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class GeneCreateGroupData : MonoBehaviour
    {
        public int index;
        public Vector3 size;
        public Vector3 pos;
        public int depth;
    }
}
