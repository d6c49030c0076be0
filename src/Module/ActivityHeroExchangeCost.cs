/*
 * Shows an item icon with a required amount, and paints the amount red when the player holds
 * fewer. Init must follow Awake, which finds the label and adds the icon loader. While enabled, it
 * listens to item count changes and redraws only for its own item id.
 */
using Dalnoro.App.Property;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using Dalnoro.Utils;
using UnityEngine;

namespace Dalnoro.Module
{
	public class ActivityHeroExchangeCost : IGameHotFixItemInterface
	{
		private ItemIconLoad _icon;

		private UILabel _costLabel;

		private int _num;
		private uint _id;

		public override void Awake()
        {
			_costLabel = transform.Find("CostLabel").GetComponent<UILabel>();
			_icon = transform.AddComponent<ItemIconLoad>();
		}

		public void Init(uint id, int num)
        {
			_id = id;
			_num = num;
			_icon.Init(_id); 
			RefreshUI();
		}

		void RefreshUI()
        {
			var count = ItemManager.GetItemCount(_id);
			// Holding exactly the required amount counts as enough; with count 5 and num 5 the
			// amount keeps its normal colour.
			if (count >= _num)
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
