// Stand-in for the client's HeroAdvancedUpPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshSkill (src's patch replaces it whole).
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroAdvancedUpPanel : BasePanel
    {
        private HeroAdvancedUpSkillItem _skillItem;
        private HeroInfo _heroInfo;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void RefreshSkill()
        {
        }
    }
}
