// Stand-in for the client's UI component ActivityNoviceBoxItem: kept to what the hot-fix uses.
// Left empty: RefreshList (drawing of the reward icons).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityNoviceBoxItem : MonoBehaviour
    {
        public virtual void RefreshList()
        {
        }

        private UIGrid _grid;

        private ListCache<CommonIcon> _iconList;

        private NoviceInfo _info;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _grid = transform.Find("grid").GetComponent<UIGrid>();
        }
    }
}
