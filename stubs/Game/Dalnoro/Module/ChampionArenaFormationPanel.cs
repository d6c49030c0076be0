// Stand-in for the client's ChampionArenaFormationPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (Unity messages), OnPetClose, OnFormatioSave (handlers), RefreshFormation (drawing); LoadHeroListFromUI (the lineups are kept in championHandler.tempHeroList itself, which InsertHero and ClearHero write: there is no copy on screen to load).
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

        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
            _fightParam = obj as FightParam;
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        private void OnPetClose(object obj)
        {
        }

        private void OnFormatioSave()
        {
        }

        // Puts the hero in the given cell of the three six-cell lineups, leaving the cell it was in.
        private void InsertHero(HeroInfo heroInfo, int cellIndex, bool needRefresh)
        {
            List<HeroInfo> list = ArenaManager.championHandler.tempHeroList;
            ClearHero(heroInfo);
            while (list.Count <= cellIndex)
            {
                list.Add(null);
            }
            list[cellIndex] = heroInfo;
            if (needRefresh)
            {
                RefreshFormation();
            }
        }

        private void ClearHero(HeroInfo heroInfo)
        {
            List<HeroInfo> list = ArenaManager.championHandler.tempHeroList;
            int index = list.IndexOf(heroInfo);
            if (index >= 0)
            {
                list[index] = null;
            }
        }

        private void RefreshFormation()
        {
        }

        private void LoadHeroListFromUI()
        {
        }

        // A hero picked in the list leaves the lineups if it is in them, else takes their first free cell.
        private void OnHeroChoose(HeroInfo arg0)
        {
            List<HeroInfo> list = ArenaManager.championHandler.tempHeroList;
            if (list.Contains(arg0))
            {
                ClearHero(arg0);
                RefreshFormation();
                return;
            }
            int cell = list.IndexOf(null);
            InsertHero(arg0, cell >= 0 ? cell : list.Count, true);
        }

        private bool IsHeroChoose(HeroInfo arg0)
        {
            return ArenaManager.championHandler.tempHeroList.Contains(arg0);
        }
    }
}
