// Stand-in for the client's FightHeroBuffPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FightHeroBuffPanel : BasePanel
    {
        private UnityEngine.Transform _grid;
        private FightHeroMobile _fightHero;
        private List<FightHeroBuffItem> _itemList;
        private UIWidget _bg;
        private float _bgX;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void RefreshItemList()
        {
        }

        private FightHeroBuffItem GetItem()
        {
            return default;
        }
    }
}
