// Stand-in for the client's UI component FightSettingHeroListItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (drawing).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FightSettingHeroListItem : MonoBehaviour
    {
        public float hpRatio { get; set; }
        public HeroInfo Info;
        public bool isDied;
        public bool isSelect;
        public float mpRatio;

        private FightSettingHeroListItemIcon _icon;

        private GameObject _lockSprite;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _icon = transform.Find("icon").GetComponent<FightSettingHeroListItemIcon>();
            _lockSprite = transform.Find("lockSprite").gameObject;
        }

        public void RefreshUI()
        {
        }
    }
}
