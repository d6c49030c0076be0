// Stand-in for the client's ActivityCardDayIcon: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshUI (src's patch replaces it whole).
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityCardDayIcon : MonoBehaviour
    {
        private Dalnoro.App.UI.CommonIcon icon;
        private UILabel _label;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void RefreshUI()
        {
        }

        public ActivityCardDayIconInfo Info;
    }
}
