// Stand-in for the client's UI component HeroListItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroListItem : MonoBehaviour
    {
        public virtual void Init(HeroInfo info)
        {
        }

        public virtual void ShowHeroUnitGp()
        {
        }

        public HeroInfo Info;
    }
}
