// Stand-in for the client's HeroPathMainPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its parts: the description button (OnDesButtonClick) and the road sub panel.
// The names _desButton, _roadSubPanel and _dreamMode are the stand-in's own; src names none of them.
// Left empty: OnDesButtonClick (src's patch replaces it whole).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroPathMainPanel : BasePanel
    {
        private static bool _dreamMode;
        private GameObject _desButton;
        private HeroPathRoadSubPanel _roadSubPanel;

        private static bool IsDreamMode()
        {
            return _dreamMode;
        }

        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_desButton).onClick += OnDesButtonClick;
        }

        public void OnDesButtonClick(GameObject go)
        {
        }
    }
}
