// Stand-in for the client's HeroPathOpponentPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnHandleItemFunc, UpdateUI, OnEnable, OnDisable (drawing: the opponent's view and the fight set-up's hero items).
using Dalnoro.App;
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

        // A hero fallen on the path is not listed for its fights.
        private bool OnFilterHeroList(HeroInfo arg0)
        {
            return !IsDead(arg0);
        }

        // A hero can fight on the path while it has not fallen there.
        private bool OnHeroCanFight(HeroInfo arg0, bool arg1)
        {
            return !IsDead(arg0);
        }

        private static bool IsDead(HeroInfo info)
        {
            HeroPathHeroInfo hero = HeroPathManager.GetMyHeroList().Find(p => p.info != null && p.info.uid == info.uid);
            return hero != null && hero.isDie;
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }
    }
}
