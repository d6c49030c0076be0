/*
 * One cost row showing an item icon and a count label. In cost mode the required count turns red
 * when ItemManager holds fewer than needed; in owned mode the label shows the held count. While
 * enabled, the row listens to ItemManager.OnCountChange and redraws when its own item's count
 * changes.
 */
using Dalnoro.App.Item;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    class OneClickResourcesItem : IGameHotFixItemInterface
    {
        private UILabel _numLabel;
        private ItemIconLoad _icon;

        private bool _isHave;
        private AwardInfoDefinition info;

        public void Init(AwardInfoDefinition info, bool isHave)
        {
            this.info = info;
            _isHave = isHave;
            _icon.Init(info.id);
            ShowNum();
        }
        private void ShowNum()
        {
            if (!_isHave)
            {
                // Needing 10 and holding 7 shows the 10 in red; holding 10 or more shows it
                // uncolored.
                if (App.Property.ItemManager.GetItemCount(info.id)>= info.count)
                {
                    _numLabel.text = TextUtil.ShowCostNum(info.count);
                }
                else
                {
                    _numLabel.text = Utils.TextColorUtil.GetRed(TextUtil.ShowCostNum(info.count));
                }
            }
            else
            {
                _numLabel.text = TextUtil.ShowGetNum(App.Property.ItemManager.GetItemCount(info.id));
            }
        }

        private void OnCountChange(uint id, long arg2)
        {
            // Ignores events that arrive before the first Init and events for other items.
            if (info != null && id == info.id)
            {
                ShowNum();
            }
        }
        public override void Awake()
        {
            _numLabel = base.transform.Find("NumLabel").GetComponent<UILabel>();
            _icon = transform.Find("Icon").AddComponent<ItemIconLoad>();
        }
        public override void OnEnable()
        {
            App.Property.ItemManager.OnCountChange += OnCountChange;
        }

        public override void OnDisable()
        {
            App.Property.ItemManager.OnCountChange -= OnCountChange;
        }

        public override void Start()
        {

        }
   

        public override void OnDestory()
        {
        }
    }
}
