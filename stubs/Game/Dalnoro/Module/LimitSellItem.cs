// Stand-in for the client's UI component LimitSellItem: kept to what the hot-fix uses.
// Left empty: RefreshLimit, RefreshList (src's patch replaces them whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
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

        // Keeps its offer and shows it.
        public virtual void Init(ActivityShopItemInfo info)
        {
            Info = info;
            RefreshUI();
        }

        // A join of an activity shows the offer's new limit.
        private void OnEnable()
        {
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
        }

        private void OnDisable()
        {
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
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

        // The offer bought shows its new limit.
        public virtual void OnJoinActivity(uint id, uint subId, string type, int? param)
        {
            RefreshUI();
        }

        // Buys the offer (joins its activity), at most once a second.
        public virtual void OnItemClick(GameObject go)
        {
            DateTime now = DateTime.Now;
            if (_lastClickTime is DateTime last && (now - last).TotalSeconds < 1)
            {
                return;
            }
            _lastClickTime = now;
            ActivityManager.ReqJoinActivity(Info.activityInfo.id, Info.activityDef.subId);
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
            _iconList = new ListCache<CommonIcon>();
            UIEventListener.Get(_payBtn).onClick += OnItemClick;
        }
    }
}
