// Stand-in for the client's UI component HeroListItem: kept to what the hot-fix uses.
// Init shows the hero's group marks (ShowHeroUnitGp).
// Left empty: ShowHeroUnitGp (drawing: the hero's group marks).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroListItem : MonoBehaviour
    {
        // Keeps the hero it shows, and shows its group marks.
        public virtual void Init(HeroInfo info)
        {
            Info = info;
            ShowHeroUnitGp();
        }

        public virtual void ShowHeroUnitGp()
        {
        }

        public HeroInfo Info;
    }
}
