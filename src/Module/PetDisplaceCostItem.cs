/*
 * Shows one cost entry: an item icon and the required amount, drawn in red when the player holds
 * fewer of that item than the cost. Init stores the item and cost and draws once. While the entry
 * is enabled it listens to ItemManager.OnCountChange, so the colour follows the player's stock.
 */
using Qingame.Sproto;
using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.Utils;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class PetDisplaceCostItem : IGameHotFixItemInterface
    {
        private ItemIconLoad _icon;
        private UILabel _numLabel;
        
        private uint _itemId;
        private uint _cost;
        
        public override void Awake()
        {
            // Init relies on the icon loader and label found here, so Awake has to run before the
            // first Init.
            _icon = transform.Find("Icon").AddComponent<ItemIconLoad>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        }

        public void Init(uint itemId,uint cost)
        {
            _itemId = itemId;
            _cost = cost;
            _icon.Init(_itemId);
            ShowNum();
        }

        
        private void ShowNum()
        {
            // Holding exactly the cost is enough: with a cost of 5, a count of 5 shows the normal
            // colour and a count of 4 shows red.
            if (ItemManager.GetItemCount(_itemId) >= _cost)
            {
                _numLabel.text = TextUtil.ShowCostNum(_cost);
            }
            else
            {
                _numLabel.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(_cost));
            }
        }

        /// <summary>
        /// Changes to other items are ignored. The second argument is not read, because ShowNum
        /// fetches the count again itself.
        /// </summary>
        private void OnCountChange(uint id,long arg2)
        {
            if (id == _itemId)
            {
                ShowNum();
            }
        }
        
        
        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            // Pairs with the subscription in OnEnable, so a disabled entry stops reacting to count
            // changes.
            ItemManager.OnCountChange -= OnCountChange;
        }

        public override void OnEnable()
        {
            ItemManager.OnCountChange += OnCountChange;
        }

        public override void Start()
        {
            
        }
    }
}
