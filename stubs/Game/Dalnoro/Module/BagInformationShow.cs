// Stand-in for the client's UI component BagInformationShow: kept to what the hot-fix uses; Init keeps the item or equipment shown.
// The use click opens the batch use panel for more than one item, else uses the one item (ItemManager.UseItemToServer); the
// equipment's sell click asks the server to sell it: src names no command for it, so the request is sent as "equip.sell"
// (EquipId, Count), a name of the stand-in's own.
// Left empty: RefreshItem, RefreshEquip (drawing of the labels and buttons, which src's patches rewrite); OnEnable, OnDisable
// (the client's own event hooks: src reads nothing they set).
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Qingame.Sproto;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BagInformationShow : MonoBehaviour
    {
        // Shows the item or, when given, the equipment.
        public virtual void Init(ItemInfo itemInfo, EquipInfo equipInfo = null)
        {
            _itemInfo = itemInfo;
            _equipInfo = equipInfo;
            if (equipInfo != null)
            {
                RefreshEquip();
            }
            else
            {
                RefreshItem();
            }
        }

        public virtual void OnUseClick(GameObject go)
        {
            if (_itemInfo == null)
            {
                return;
            }
            if (_itemInfo.count > 1)
            {
                UIManager.ShowModule("BatchUsePanel", _itemInfo);
            }
            else if (ItemManager.ItemUseVerify(_itemInfo.itemId, 1))
            {
                ItemManager.UseItemToServer(_itemInfo.itemId, 1);
            }
        }

        public virtual void RefreshItem()
        {
        }

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void RefreshEquip()
        {
        }

        public event Action<object> OnGetBack;
        public event Action<object> OnProbabilityBack;

        public const string SellCommand = "equip.sell";

        private void OnSellClick(object p1)
        {
            if (_equipInfo != null)
            {
                SocketConnection.SendDiscRetry(SellCommand, new SpTable("EquipId", _equipInfo.equipId, "Count", _equipInfo.count));
            }
        }

        private UIGrid _bottomGrid;

        private GameObject _composeBtn;

        private UILabel _desLabel;

        private GameObject _detailsBtn;

        private EquipAttrGroup _equipGroup;

        private EquipInfo _equipInfo;

        private ItemInfo _itemInfo;

        private UILabel _nameLabel;

        private GameObject _sellBtn;

        private UIGrid _topGrid;

        private GameObject _useBtn;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _bottomGrid = transform.Find("bottomGrid").GetComponent<UIGrid>();
            _composeBtn = transform.Find("composeBtn").gameObject;
            _desLabel = transform.Find("desLabel").GetComponent<UILabel>();
            _detailsBtn = transform.Find("detailsBtn").gameObject;
            _equipGroup = transform.Find("equipGroup").GetComponent<EquipAttrGroup>();
            _nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
            _sellBtn = transform.Find("sellBtn").gameObject;
            _topGrid = transform.Find("topGrid").GetComponent<UIGrid>();
            _useBtn = transform.Find("useBtn").gameObject;
        }
    }
}
