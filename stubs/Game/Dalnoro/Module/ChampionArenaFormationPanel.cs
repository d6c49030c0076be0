// Stand-in for the client's ChampionArenaFormationPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ChampionArenaFormationPanel : BasePanel
    {
        private FightParam _fightParam;
        private ToggleButton _skipFightBtn;
        private HeroSelectSubPanel _heroSelectSubPanel;
        private UILabel _fightLabel;
        private List<ArenaChampionFormationItem> _items;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        private void LoadHeroListFromUI()
        {
        }

        private void OnHeroChoose(HeroInfo arg0)
        {
        }

        private bool IsHeroChoose(HeroInfo arg0)
        {
            return default;
        }
    }
}
