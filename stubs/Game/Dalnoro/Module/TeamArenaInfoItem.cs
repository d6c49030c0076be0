// Stand-in for the client's UI component TeamArenaInfoItem: kept to what the hot-fix uses.
// Left empty: RefreshHero (drawing the heroes' icons; src's patch only moves them on screen).
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaInfoItem : MonoBehaviour
    {
        public virtual void RefreshHero(List<HeroInfo> heros)
        {
        }

        private GameObject _fightHeroContainer;

        private ListCache<CommonIcon> _fightHeroItemList;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _fightHeroContainer = transform.Find("fightHeroContainer").gameObject;
        }
    }
}
