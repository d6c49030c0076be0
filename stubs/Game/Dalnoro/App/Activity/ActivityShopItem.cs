// Stand-in for the client's UI component ActivityShopItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityShopItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        public virtual void OnBuyClick(GameObject go)
        {
        }

        public virtual void ShowTimes()
        {
        }

        public virtual void RefreshList()
        {
        }

        public ActivityShopItemInfo Info;

        private void GetMin(object p1)
        {
        }

        private UISprite _buyButton;

        private UIScrollView _commoditySv;

        private List<ActivityShopCurrencyItem> _itemList;

        private UILabel _timesLabel;

        private UIScrollView _uiSv;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _buyButton = transform.Find("buyButton").GetComponent<UISprite>();
            _commoditySv = transform.Find("commoditySv").GetComponent<UIScrollView>();
            _timesLabel = transform.Find("timesLabel").GetComponent<UILabel>();
            _uiSv = transform.Find("uiSv").GetComponent<UIScrollView>();
        }
    }
}
