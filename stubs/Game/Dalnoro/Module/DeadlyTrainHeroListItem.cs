// Stand-in for the client's UI component DeadlyTrainHeroListItem: kept to what the hot-fix uses.
// Left empty: RefreshItemView (src's patch replaces it whole); RefreshUI, RefreshFightItem, RefreshSettingIcon (drawing of the row).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DeadlyTrainHeroListItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public virtual void RefreshFightItem(HeroInfo info)
        {
        }

        public virtual void RefreshItemView()
        {
        }

        public CommonIcon _icon;
        public HeroInfo Info;

        public void RefreshSettingIcon()
        {
        }

        private CommonIconHeroStar _startGroup;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _startGroup = transform.Find("startGroup").GetComponent<CommonIconHeroStar>();
        }
    }
}
