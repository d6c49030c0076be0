/*
 * Shows one cost entry with the item's icon and required count, and turns the count red while the
 * player holds fewer than required. While enabled, it listens to ItemManager.OnCountChange and
 * refreshes only when the changed item is its own.
 */
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using Dalnoro.Utils;

namespace Dalnoro.Module
{ 
    public class FaeriesBreachCost : IGameHotFixItemInterface
    {
        private ItemIconLoad _icon;
        private UILabel _costLabel;
        private uint _id;
        private uint _num;
        
        public override void Awake()
        {
            _costLabel = transform.Find("CostLabel").GetComponent<UILabel>();
        }

        public void Init(uint id, uint num)
        {
            // Init can run many times on a reused view, but the icon loader is added only once.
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
            // Count 5 required with 3 held shows the number red, and it turns back to plain once
            // the held count reaches 5.
            if (ItemManager.GetItemCount(_id) >= _num)
            {
                _costLabel.text = TextUtil.ShowCostNum(_num);
            }
            else
            {
                _costLabel.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(_num));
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
