// Stand-in for the client's throne ranking list view: the item prefab it lists with; nothing is drawn.
using UnityEngine;

namespace Dalnoro.App.ThroneNew
{
    public class ThroneNewSingleRankGroup : MonoBehaviour
    {
        public GameObject perfabItem;

        public void InitSv()
        {
        }
    }
}
