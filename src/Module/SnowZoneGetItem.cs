/*
 * Displays one reward entry from an ItemGetInfo. Awake caches the count label, so it must run
 * before Init writes to it. Init fills the icon from the item's id and type, with press-triggered
 * tips and no border, and writes the formatted count into the label.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class SnowZoneGetItem : IGameHotFixItemInterface
    {
        private CommonIcon _icon;
        private UILabel _numLabel;
        private ItemGetInfo _info;

        public override void Awake()
        {
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        }

        public void Init(ItemGetInfo info)
        {
            _info = info;
            // The icon component is added and sized to 40x40 only on the first Init, so calling
            // Init again on a reused entry updates the same icon instead of adding another.
            if(_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
                _icon.SetSize(40, 40);
            }
            UIUtil.UpdateIconShow(_icon, _info.id, _info.type, isAtive: false, tipsTriggerType: TipsTriggerType.Press);
            _icon.isShowBorder = false;
            _numLabel.text = TextUtil.ShowGetNum(_info.count);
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
