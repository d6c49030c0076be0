// Stand-in for the client's UI component UseItemSelelctItem: kept to what the hot-fix uses.
// Left empty: Init, SetSelect (drawing the choice's icon and its chosen mark; src's patch reads only the prefab's _icon).
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class UseItemSelelctItem : MonoBehaviour
    {
        public virtual void Init(int i, byte type, uint id, int count)
        {
        }

        public void SetSelect(bool p1)
        {
        }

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
