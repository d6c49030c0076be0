// Stand-in for the client's FightHeroBuffPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshItemList (src's patch replaces it whole).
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

        // The buff slot at an index, a new one (a copy of the slot prefab) made under the grid when there is none yet.
        private FightHeroBuffItem GetItem(int index)
        {
            while (_itemList.Count <= index)
            {
                GameObject go = GameObject.CreatePlaceholder("FightHeroBuffItem");
                go.transform.SetParent(_grid, false);
                _itemList.Add(go.AddComponent<FightHeroBuffItem>());
            }
            return _itemList[index];
        }
    }
}
