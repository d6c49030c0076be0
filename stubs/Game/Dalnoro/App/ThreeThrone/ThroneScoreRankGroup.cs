// Stand-in for the client's throne score ranking group: the item prefab it lists with; nothing is drawn.
using UnityEngine;

namespace Dalnoro.App.ThreeThrone
{
    public class ThroneScoreRankGroup : MonoBehaviour
    {
        public GameObject perfabItem;

        public void Awake2()
        {
        }
    }
}
