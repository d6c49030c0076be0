// Stand-in for the client's HeroPathRoadSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshItems, ShowPath (drawing the road); RefreshUI (src's patch replaces it whole).
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroPathRoadSubPanel : MonoBehaviour
    {
        public void Awake()
        {
        }

        public void RefreshUI()
        {
        }

        public void ShowPath()
        {
        }

        private void RefreshItems()
        {
        }
    }
}
