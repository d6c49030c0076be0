// Stand-in for the client's UI component ArenaChampionFormationItem: kept to what the hot-fix uses.
// Left empty: ClearHeroList, RefreshHeroList (drawing); Init (src's patches replace them and do not call them); OnItemDrop, OnEnable, OnDisable (drawing; src's patches call the original and read nothing it sets).
// index is a property, as src's patch of its setter (set_index) shows.
using System;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Arena
{
    public class ArenaChampionFormationItem : MonoBehaviour
    {
        public virtual void Init(FightSettingInfo info, int index)
        {
        }

        public virtual void OnItemDrop(GameObject go, GameObject obj)
        {
        }

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }

        public int index { get; set; }

        private void ClearHeroList()
        {
        }

        private void RefreshHeroList()
        {
        }

        private UILabel _fightLabel;

        private object _info;

        private CommonIcon _petIcon;

        private PetInfo _petInfo;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _fightLabel = transform.Find("fightLabel").GetComponent<UILabel>();
            _petIcon = transform.Find("PetIcon").GetComponent<CommonIcon>();
        }
    }
}
