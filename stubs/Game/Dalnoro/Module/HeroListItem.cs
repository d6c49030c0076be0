// Stand-in for the client's UI component HeroListItem: a cell of the hero list (HeroListSV), kept to what the hot-fix uses.
// Init shows the hero's group marks (ShowHeroUnitGp); the list gives the cell its hero through Init; a click on the cell
// opens its hero through the list's HeroListPanel.OpenMainPanel.
// Left empty: ShowHeroUnitGp (drawing: the hero's group marks).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroListItem : LoopBaseItem<HeroInfo>
    {
        private void Awake()
        {
            UIEventListener.Get(gameObject).onClick += go => GetComponentInParent<HeroListPanel>().OpenMainPanel(this);
        }

        public override void UpdateItem(HeroInfo info, int index)
        {
            base.UpdateItem(info, index);
            Init(info);
        }

        // Keeps the hero it shows, and shows its group marks.
        public virtual void Init(HeroInfo info)
        {
            Info = info;
            ShowHeroUnitGp();
        }

        public virtual void ShowHeroUnitGp()
        {
        }
    }
}
