/*
 * Shows one cost entry: an item icon and the required count, and the count turns red when the
 * player holds fewer of that item than the cost. Awake binds the Icon and NumLabel children. Init
 * stores the item id and cost and draws them. While the entry is enabled it listens to the
 * item-count event, so the colour updates whenever that item's count changes.
 */
using Dalnoro.App.Cache;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;
using Dalnoro.App.Utils;

namespace Dalnoro.Module
{
    public class GemstonePutCostItem : IGameHotFixItemInterface
    {
        private ItemIconLoad _iconLoad;
        private UILabel _numLabel;
        uint _itemId;
        uint _cost;
        public override void Awake()
        {
            _iconLoad = transform.Find("Icon").AddComponent<ItemIconLoad>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        }

        public void Init(uint itemId, uint cost)
        {
            _itemId = itemId;
            _cost = cost;
            _iconLoad.Init(_itemId);
            ShowNum();
        }

        private void ShowNum()
        {
            // An equal count is enough: holding 5 against a cost of 5 shows plain text, while
            // holding 4 shows red.
            if (ItemManager.GetItemCount(_itemId) >= _cost)
            {
                _numLabel.text = TextUtil.ShowCostNum(_cost);
            }
            else
            {
                _numLabel.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(_cost));
            }
        }
        public override void OnDestory()
        {

        }
        /// <summary>
        /// Counts of other items are ignored, so only changes to this entry's item redraw it.
        /// </summary>
        private void OnCountChange(uint itemId, long arg2)
        {
            if (itemId == _itemId)
            {
                ShowNum();
            }
        }

        public override void OnDisable()
        {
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
