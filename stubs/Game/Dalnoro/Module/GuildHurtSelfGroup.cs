// Stand-in for the client's GuildHurtSelfGroup: a UI part; its parts are filled on Awake; drawing does nothing.
// Left empty: RefreshUI (src's patch replaces it whole).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildHurtSelfGroup : MonoBehaviour
    {
        private UILabel _hurtExpLabel;
        private UILabel _ratioLabel;
        private IconLoad _guildTex;
        private UISlider _slider;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void RefreshUI()
        {
        }

        public void Init()
        {
            RefreshUI();
        }
    }
}
