// Stand-in for the client's UI component ShopNewItem: kept to what the hot-fix uses.
// The buy click opens the shop buy panel on its entry.
// Left empty: RefreshUI (drawing the entry; src's patch sets what it reads itself); OnEnable, OnDisable (the client's
// own listeners; src reads nothing they set).
using System;
using System.Collections.Generic;
using Dalnoro.App.Shop;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ShopNewItem : LoopBaseItem<ShopInfo>
    {

        public void OnBuyClick(GameObject p1)
        {
            UIManager.ShowModule(ModuleDefined.ShopBuyPanel, Info);
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void RefreshUI()
        {
        }

        private UILabel _disCountLabel;

        private CommonIcon _icon;

        private UILabel _nameLabel;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _disCountLabel = transform.Find("disCountLabel").GetComponent<UILabel>();
            _icon = transform.Find("icon").GetComponent<CommonIcon>();
            _nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
        }
    }
}
