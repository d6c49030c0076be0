// Stand-in for the client's UI component UserOtherLineupItem: kept to what the hot-fix uses.
// Left empty: Init, RefreshHero (drawing the line-up's hero icons; src's patches only fill and size the icons).
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class UserOtherLineupItem : MonoBehaviour
    {
        private GameObject _fightHeroContainer;
        private ListCache<CommonIcon> _fightHeroItemList;

        private void Awake()
        {
            ViewParts.Fill(this);
            _fightHeroItemList.parent = _fightHeroContainer;
        }

        public virtual void Init(int type)
        {
        }

        public virtual void RefreshHero(List<HeroInfo> heros)
        {
        }
    }
}
