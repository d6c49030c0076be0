/*
 * Displays one returned item in the dispose panel's reward grid, with an icon for the item id and
 * a count label built by TextUtil.ShowGetNum.
 */
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using Dalnoro.UI;
using Dalnoro.App.Utils;

namespace Dalnoro.Module
{
    public class DisposeSkinGetItem : IGameHotFixItemInterface
    {
        private ItemGetInfo _info;
        private ItemIconLoad _icon;
        private UILabel _label;

        public override void Awake()
        {
            _label = transform.GetComponent<UILabel>();
        }

        public void Init(ItemGetInfo info)
        {
            _info = info;
            // The icon loader is added on the first Init and reused when the row is given new
            // data.
            if (_icon == null)
            {
                _icon = transform.Find("Icon").AddComponent<ItemIconLoad>();
            }
            // A null info leaves the previous icon and label unchanged.
            if (_info != null)
            {
                _icon.Init(_info.id);
                _label.text = TextUtil.ShowGetNum(_info.count);
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }
}
