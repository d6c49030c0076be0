// Stand-in for the client's UI component FightSettingHeroListItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FightSettingHeroListItem : MonoBehaviour
    {
        public int hpRatio;
        public HeroInfo Info;
        public bool isDied;
        public bool isSelect;
        public float mpRatio;

        private CommonIcon _icon;

        private GameObject _lockSprite;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _icon = transform.Find("icon").GetComponent<CommonIcon>();
            _lockSprite = transform.Find("lockSprite").gameObject;
        }
    }
}
