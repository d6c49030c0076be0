/*
 * Shows one coupon row in the coupon picker. Init stores the coupon award definition and fills a
 * pooled icon, the owned count, the item name and a lock label shown when none are owned. The row
 * starts unselected. Select toggles the highlight object. isLock recomputes ownership from the
 * item inventory on each read, so it reflects current counts rather than those seen at Init.
 */
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Utils;
using UnityEngine;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class PayCouponItem : IGameHotFixItemInterface
    {
        private CommonIcon _icon;
        private UIGrid _grid;
        private UILabel _desLabel;
        private UILabel _lockLabel;
        private GameObject _select;

        private AwardDefinition _def;

        public AwardDefinition def
        {
            get
            {
                return _def;
            }
        }

        /// <summary>
        /// A count of zero or below counts as locked, matching the lock label Init shows.
        /// </summary>
        public bool isLock
        {
            get
            {
                long num = ItemManager.GetItemCount(HotAwardDefinitionUtil.CouponId(_def));
                return num <= 0;
            }
        }

        public override void Awake()
        {
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            _desLabel = _grid.transform.Find("DesLabel").GetComponent<UILabel>();
            _lockLabel = _grid.transform.Find("LockLabel").GetComponent<UILabel>();
            _select = transform.Find("Select").gameObject;
        }

        public void Init(AwardDefinition def)
        {
            _def = def;
            if (_icon == null)
            {
                // The icon is taken from the shared icon pool on first use after each enable.
                // OnDisable returns it and clears the field, which makes the next Init fetch one
                // again.
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
            }
            uint couponId = HotAwardDefinitionUtil.CouponId(_def);
            _icon.Init((byte)CurrencyTypeEnum.AWARD, couponId);
            long num = ItemManager.GetItemCount(couponId);
            // The icon's number shows the player's owned count of the coupon item, not any cost of
            // the award.
            _icon.numLabel = num.ToString();
            _desLabel.text = ItemDefined.GetInstance().GetItemName(couponId);
            _lockLabel.gameObject.SetActive(num <= 0);
            // Every Init clears the highlight. The panel re-selects the row afterwards if it
            // matches the current choice.
            Select(false);
        }

        public void Select(bool flag)
        {
            _select.SetActive(flag);
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// The icon is handed back to the pool so other screens can reuse it. Nulling the field
        /// stops this row from touching a pooled icon it no longer owns.
        /// </summary>
        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }

    }
}
