// Stand-in for the client's UI component UserOtherLineupItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class UserOtherLineupItem : MonoBehaviour
    {
        public virtual void Init(int type)
        {
        }

        public virtual void RefreshHero(List<HeroInfo> heros)
        {
        }
    }
}
