// Stand-in for the client's UI component LabHeroShowItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class LabHeroShowItem : MonoBehaviour
    {
        public virtual void Set(HeroInfo info)
        {
        }

        public virtual void Clear()
        {
        }

        public int uid;
    }
}
