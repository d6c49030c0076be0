// Stand-in for the client's HeroPathOpponentPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroPathOpponentPanel : BasePanel
    {
        private HeroPathOpponentInfo _info;
        private UIGrid _grid;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnHandleItemFunc(FightSettingHeroListItem item)
        {
        }

        public void UpdateUI()
        {
        }

        private bool OnFilterHeroList(HeroInfo arg0)
        {
            return default;
        }

        private bool OnHeroCanFight(HeroInfo arg0, bool arg1)
        {
            return default;
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }
    }
}
