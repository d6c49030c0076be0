// Stand-in for the client's UI component BagInformationShow: kept to what the hot-fix uses; Init keeps the item or equipment shown.
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Property;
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

        private void OnSellClick(object p1)
        {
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
