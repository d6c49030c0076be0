// Stand-in for the client's UI component HeroChooseListItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (drawing: the hero's icon); OnDisable (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroChooseListItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        public virtual void RefreshUI()
        {
        }

        public virtual void OnDisable()
        {
        }

        public HeroInfo heroInfo;

        private CommonIcon _icon;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _icon = transform.Find("icon").GetComponent<CommonIcon>();
        }
    }
}
