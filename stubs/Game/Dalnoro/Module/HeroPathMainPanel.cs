// Stand-in for the client's HeroPathMainPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnDesButtonClick (src's patch replaces it whole).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroPathMainPanel : BasePanel
    {
        private static bool _dreamMode;

        private static bool IsDreamMode()
        {
            return _dreamMode;
        }

        public void Awake()
        {
        }

        public void OnDesButtonClick(GameObject go)
        {
        }
    }
}
