// Stand-in for the client's UI component ShopNewActivityItem: kept to what the hot-fix uses.
// Left empty: OnBuyClick, RefreshUI (src's patches replace them whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ShopNewActivityItem : MonoBehaviour
    {
        public ActivityShopDefinition Info;

        public void RefreshUI()
        {
        }

        private void OnBuyClick(GameObject go)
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
