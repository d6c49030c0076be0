/*
 * Lets the player pick one coupon, or none, for a purchase. Init expects an object array holding
 * an AlertInfo, the coupon list and the currently selected coupon. It sorts the list by descending
 * cost, fills reusable rows under the grid and highlights the matching row. Row clicks are refused
 * for unowned coupons and for coupons at their use limit. The OK button passes the chosen
 * definition, or null for none, to the AlertInfo's confirm callback and closes the panel.
 */
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PayCouponPanel : IGameHotFixPanelInterface
    {
        private UIScrollView _sv;
        private UIGrid _grid;
        private GameObject _itemPrefab;
        private GameObject _noCoupon;
        private GameObject _noCouponSelect;
        private GameObject _okButton;

        private List<AwardDefinition> _awardCoupons;
        private PrefabMount _mount;

        private AwardDefinition _selectDef;
        private AlertInfo _alertInfo;

        private List<PayCouponItem> _itemList = new List<PayCouponItem>();
        private PayCouponItem _selectItem;

        public override void Awake()
        {
            _mount = transform.GetComponent<PrefabMount>();
            _itemPrefab = _mount.GetGameObject("PayCouponItem");
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _noCoupon = _sv.transform.Find("NoCoupon").gameObject;
            _noCouponSelect = _noCoupon.transform.Find("Select").gameObject;
            _okButton = transform.Find("OkButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _selectItem = null;
            if (obj is object[])
            {
                object[] objs = obj as object[];
                // The array is read at fixed positions 0, 1 and 2, in the order PayConfirmPanel
                // builds it.
                _alertInfo = objs[0] as AlertInfo;
                _awardCoupons = objs[1] as List<AwardDefinition>;
                _selectDef = objs[2] as AwardDefinition;
            }
            else
            {
                UIManager.HideModule(HotfixUIModuleName.PayCouponPanel);
                return;
            }
            // List.Sort works in place, so this also reorders the list object the caller passed
            // in.
            _awardCoupons.Sort(Sort);
            // The "no coupon" entry is highlighted exactly when nothing is preselected.
            _noCouponSelect.SetActive(_selectDef == null);
            for (int i = 0; i < _awardCoupons.Count; i++)
            {
                PayCouponItem item = GetItem(i);
                item.Init(_awardCoupons[i]);
                // Rows are matched to the preselected coupon by reference, so the preselected
                // definition must be one of the objects in the list.
                if (item.def == _selectDef)
                {
                    _selectItem = item;
                    _selectItem.Select(true);
                }
            }
        }

        /// <summary>
        /// Orders coupons by the first cost entry's count, highest first. Costs of 30, 10 and 20
        /// end up as 30, 20, 10, and equal counts compare as equal.
        /// </summary>
        private int Sort(AwardDefinition x, AwardDefinition y)
        {
            if (x.cost[0].count > y.cost[0].count)
            {
                return -1;
            }
            else if (x.cost[0].count < y.cost[0].count)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Rows are created lazily and kept in _itemList, so reopening the panel reuses existing
        /// rows by index and only creates rows for positions beyond the list.
        /// </summary>
        private PayCouponItem GetItem(int i)
        {
            if (i < _itemList.Count)
            {
                PayCouponItem item = _itemList[i];
                item.gameObject.SetActive(true);
                return item;
            }
            HotfixItem h = NGUITools.AddChild(_grid.gameObject, _itemPrefab).GetComponent<HotfixItem>();
            if (h.panel == null)
            {
                // A fresh prefab instance may not have its hotfix logic attached yet, so the
                // PayCouponItem logic is bound by type name before the cast below.
                h.InitWithHotfixName(typeof(PayCouponItem).Name);
            }
            PayCouponItem couponItem = h.panel as PayCouponItem;
            _itemList.Add(couponItem);
            UIEventListener.Get(couponItem.gameObject).onClick += OnItemClick;
            return couponItem;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
            UIEventListener.Get(_noCoupon).onClick -= OnNoCouponClick;
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_okButton).onClick += OnOkClick;
            UIEventListener.Get(_noCoupon).onClick += OnNoCouponClick;
            for (int i = 0; i < _itemList.Count; i++)
            {
                // Removing first avoids a double handler for rows that were already subscribed in
                // GetItem before this runs.
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
        }

        private void OnItemClick(GameObject go)
        {
            var hotfixItem = go.GetComponent<HotfixItem>();
            if (hotfixItem.panel is PayCouponItem)
            {
                var item = hotfixItem.panel as PayCouponItem;
                if (item.isLock)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("您没有该折扣券,无法选择"));
                    return;
                }
                // The out flag says whether the award has a use limit. Selection is refused only
                // when it does and the use count has reached that limit, for example 3 uses
                // against a limit of 3.
                var limit = AwardManager.GetAwardIsLimit(item.def.id, out var isLock);
                var times = AwardManager.GetTimes(item.def.id);
                if (isLock && limit <= times)
                {
                    UIManager.ShowAlert("DefaultAlertPanel", LangDefined.GetText("该折扣券使用已达上限,无法选择"));
                    return;
                }
                // Clicking the already-selected row does nothing, so it cannot be toggled off.
                // Clearing the choice goes through the "no coupon" entry instead.
                if (item != _selectItem)
                {
                    _noCouponSelect.SetActive(false);
                    if (_selectItem != null)
                    {
                        _selectItem.Select(false);
                    }
                    _selectItem = item;
                    _selectItem.Select(true);
                    _selectDef = _selectItem.def;
                }
            }
        }

        /// <summary>
        /// Clearing the selection leaves _selectDef null, which the confirm callback treats as
        /// paying without a discount.
        /// </summary>
        private void OnNoCouponClick(GameObject go)
        {
            _selectDef = null;
            _noCouponSelect.SetActive(true);
            if (_selectItem != null)
            {
                _selectItem.Select(false);
                _selectItem = null;
            }
        }

        /// <summary>
        /// The callback runs before the panel hides. A null AlertInfo just closes the panel without
        /// reporting a choice.
        /// </summary>
        private void OnOkClick(GameObject go)
        {
            if (_alertInfo != null)
            {
                _alertInfo.OnConfirm(_selectDef);
            }
            UIManager.HideModule(HotfixUIModuleName.PayCouponPanel);
        }

        public override void Start()
        {
        }
    }
}
