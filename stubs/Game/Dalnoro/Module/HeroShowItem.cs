// Stand-in for the client's UI component HeroShowItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroShowItem : MonoBehaviour
    {
        public virtual void Awake()
        {
        }

        public DisplayHeroInfo Info;
    }
}
