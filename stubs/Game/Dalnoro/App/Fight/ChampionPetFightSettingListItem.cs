// Stand-in for the client's UI component ChampionPetFightSettingListItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Fight
{
    public class ChampionPetFightSettingListItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public PetInfo Info;
        public bool isSelect;

        private GameObject _flag;

        private CommonIcon _icon;

        private UILabel _levelLabel;

        private UILabel _nameLabel;

        private GameObject _rarity;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _flag = transform.Find("flag").gameObject;
            _icon = transform.Find("icon").GetComponent<CommonIcon>();
            _levelLabel = transform.Find("levelLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
            _rarity = transform.Find("rarity").gameObject;
        }
    }
}
