/*
 * Shows one upgrade cost as an item icon with the required amount, and draws the amount in red
 * while the player holds fewer than needed. Init stores the item id and amount and refreshes the
 * label. While the item is enabled it listens for item count changes and refreshes only for its
 * own item.
 */
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class PetDependentsUpCost : Dalnoro.Hotfix.IGameHotFixItemInterface
    {

        private ItemIconLoad _icon;
        private UILabel _numLabel;


        private uint _itemId;
        private uint _num;

        public override void Awake()
        {
            _icon = transform.Find("Icon").AddComponent<ItemIconLoad>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        }

        public void Init(uint itemId, uint num)
        {
            _itemId = itemId;
            _num = num;
            _icon.Init(_itemId);
            RefreshUI();
        }

        private void RefreshUI()
        {
            // Holding exactly the cost counts as enough. Holding 5 against a cost of 5 shows plain
            // text; holding 4 shows it in red.
            if (ItemManager.GetItemCount(_itemId) >= _num)
            {
                _numLabel.text = TextUtil.ShowCostNum(_num);
            }
            else
            {
                _numLabel.text = Dalnoro.Utils.TextColorUtil.GetRed(TextUtil.ShowCostNum(_num));
            }
        }

        public override void OnDestory()
        {}

        public override void OnDisable()
        {
            ItemManager.OnCountChange -= OnCountChange;
        }

        public override void OnEnable()
        {
            ItemManager.OnCountChange += OnCountChange;
        }

        private void OnCountChange(uint id, long count)
        {
            if (id == _itemId)
            {
                RefreshUI();
            }
        }

        public override void Start()
        {}
    }
}
