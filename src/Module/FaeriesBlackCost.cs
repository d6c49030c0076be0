/*
 * Shows the cost of one item as an icon and a count, with the count turned red when the player
 * owns fewer than needed. Init creates the icon loader once and records the id and amount. While
 * the object is enabled, any count change for that id redraws the label.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class FaeriesBlackCost : IGameHotFixItemInterface
    {
        private ItemIconLoad _icon;
        private UILabel _costLabel;
        private uint _id;
        private uint _num;
        public override void Awake()
        {
            _costLabel = transform.Find("CostLabel").GetComponent<UILabel>();
        }
        /// <summary>
        /// The icon loader is added only on the first Init and is reused when later calls pass a
        /// different item id.
        /// </summary>
        public void Init(uint id, uint num)
        {
            if (_icon == null)
            {
                _icon = transform.Find("CostIcon").AddComponent<ItemIconLoad>();
            }
            _id = id;
            _num = num;
            _icon.Init(_id);
            RefreshUI();
        }
        private void RefreshUI()
        {
            // An owned count equal to the cost counts as enough, so the label stays in its normal
            // color.
            if (ItemManager.GetItemCount(_id) >= _num)
            {
                _costLabel.text = App.Utils.TextUtil.ShowCostNum(_num);
            }
            else
            {
                _costLabel.text = Dalnoro.Utils.TextColorUtil.GetRed(App.Utils.TextUtil.ShowCostNum(_num));
            }
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            ItemManager.OnCountChange -= OnCountChange;
        }
        public override void OnEnable()
        {
            ItemManager.OnCountChange += OnCountChange;
        }
        /// <summary>
        /// Count changes for other item ids are ignored.
        /// </summary>
        private void OnCountChange(uint id, long arg2)
        {
            if (_id == id)
            {
                RefreshUI();
            }
        }
        public override void Start()
        {
        }
    }
}
