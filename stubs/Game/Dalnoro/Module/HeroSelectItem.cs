// Stand-in for the client's UI component HeroSelectItem: kept to what the hot-fix uses.
// RefreshUI shows the item's lock (CheckLock).
// Left empty: RefreshUI's drawing of the hero's icon; CheckLock (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroSelectItem : MonoBehaviour
    {
        // Keeps the entry it shows.
        public virtual void Init(Dalnoro.Module.HeroSelectItemInfo info)
        {
            Info = info;
        }

        public virtual void RefreshUI()
        {
            CheckLock();
        }

        public virtual void CheckLock()
        {
        }

        public uint dataIndex;
        public HeroSelectItemInfo Info;

        private CommonIcon _icon;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _icon = transform.Find("icon").GetComponent<CommonIcon>();
        }
    }
}
