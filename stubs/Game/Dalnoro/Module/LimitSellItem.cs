// Stand-in for the client's UI component LimitSellItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class LimitSellItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        public virtual void Init(ActivityShopItemInfo info)
        {
        }

        // Shows its offer: the purchase limit and the goods.
        public void RefreshUI()
        {
            RefreshLimit();
            RefreshList();
        }

        public virtual void RefreshLimit()
        {
        }

        public virtual void RefreshList()
        {
        }

        public virtual void OnJoinActivity(uint id, uint subId, string type, int? param)
        {
        }

        public virtual void OnItemClick(GameObject go)
        {
        }

        public ActivityShopItemInfo Info;

        private UIGrid _iconGrid;

        private ListCache<CommonIcon> _iconList;

        private object _lastClickTime;

        private UILabel _limitLabel;

        private GameObject _payBtn;

        private UIScrollView _uiSv;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _iconGrid = transform.Find("iconGrid").GetComponent<UIGrid>();
            _limitLabel = transform.Find("limitLabel").GetComponent<UILabel>();
            _payBtn = transform.Find("payBtn").gameObject;
            _uiSv = transform.Find("uiSv").GetComponent<UIScrollView>();
        }
    }
}
