// Stand-in for the client's UI component ArenaShowAwardItem: kept to what the hot-fix uses.
// Left empty: RefreshAward (drawing of the award icons: src's patch only lays out the grid after it).
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArenaShowAwardItem : MonoBehaviour
    {
        public virtual void RefreshAward(Defined.ArenaPrize prize)
        {
        }

        private UIGrid _grid;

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
