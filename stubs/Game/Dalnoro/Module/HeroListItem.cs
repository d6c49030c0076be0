// Stand-in for the client's UI component HeroListItem: kept to what the hot-fix uses.
// Left empty: ShowHeroUnitGp (drawing: the hero's group marks).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroListItem : MonoBehaviour
    {
        // Keeps the hero it shows.
        public virtual void Init(HeroInfo info)
        {
            Info = info;
        }

        public virtual void ShowHeroUnitGp()
        {
        }

        public HeroInfo Info;
    }
}
