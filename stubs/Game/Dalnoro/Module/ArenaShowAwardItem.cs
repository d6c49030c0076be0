// Stand-in for the client's UI component ArenaShowAwardItem: kept to what the hot-fix uses.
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
