// Stand-in for the client's CELL: the star-stage cell of an icon.
using UnityEngine;

namespace Dalnoro.Module
{
    public class CELL : MonoBehaviour
    {
        public int stage;

        public void SetStage(int stage)
        {
            this.stage = stage;
        }
    }
}
