// Stand-in for the client's AchieveDailyAwardSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.Module
{
    public class AchieveDailyAwardSubPanel : MonoBehaviour
    {
        public void Awake()
        {
        }

        public void OnItemClick(GameObject go)
        {
        }
    }
}
