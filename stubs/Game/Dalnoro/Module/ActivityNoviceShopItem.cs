// Stand-in for the client's UI component ActivityNoviceShopItem: kept to what the hot-fix uses. The pay click asks to join the
// activity for its entry (ActivityManager.ReqJoinActivity), whose answer starts the payment.
// Left empty: RefreshItemList, GetLockCountDown (src's patch replaces them whole); RefreshButton (drawing of the pay button).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityNoviceShopItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        public virtual void RefreshItemList()
        {
        }

        public virtual void OnPayClick(GameObject go)
        {
            ActivityManager.ReqJoinActivity(_activityInfo.id, Convert.ToUInt32(_subId));
        }

        public virtual long GetLockCountDown()
        {
            return default;
        }

        public virtual void RefreshButton()
        {
        }

        private ActivityInfo _activityInfo;

        private ActivityNoviceDefinition _actvityDef;

        private AwardDefinition _awardDef;

        private UIGrid _grid;

        private GameObject _itemIcon;

        private ListCache<CommonIcon> _itemList;

        private UIWidget _payButton;

        private PayDefinition _payDef;

        private ActivityPayInfo _payInfo;

        private object _subId;

        private UIScrollView _sv;

        private UILabel _timeLimitLabel;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _grid = transform.Find("grid").GetComponent<UIGrid>();
            _itemIcon = transform.Find("itemIcon").gameObject;
            _payButton = transform.Find("payButton").GetComponent<UIWidget>();
            _sv = transform.Find("sv").GetComponent<UIScrollView>();
            _timeLimitLabel = transform.Find("timeLimitLabel").GetComponent<UILabel>();
        }
    }
}
