// Stand-in for the client's UI component HeroShowItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroShowItem : MonoBehaviour
    {
        private HeroCard card;

        public virtual void Awake()
        {
            ViewParts.Fill(this);
        }

        public DisplayHeroInfo Info;
    }
}
