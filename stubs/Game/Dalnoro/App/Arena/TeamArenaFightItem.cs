// Stand-in for the client's UI component TeamArenaFightItem: kept to what the hot-fix uses.
// Left empty: RefreshHero (drawing; src's patches call the original and read nothing it sets).
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Arena
{
    public class TeamArenaFightItem : MonoBehaviour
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
