/*
 * Shows one drop-table entry in a loop scroll view. Init stores the BagInformationBoxInfo found
 * under the "info" key, and RefreshUI draws its icon and its chance text. The icon component comes
 * from GameObjectPoolManager and is handed back when the row is disabled.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class DropProbabilityItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon _icon;
        private UILabel _desLabel;
        private BagInformationBoxInfo _info;

        public override void Awake()
        {
            _desLabel = this.gameObject.transform.Find("DesLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            var info = obj as HotfixCurrencyLoopBaseInfo;
            // If the key is missing, _info keeps whatever the row held before.
            if (info.hotfixExtendedDict.TryGetValue("info", out var infoVal))
            {
                _info = infoVal as BagInformationBoxInfo;
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            if (this._icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(this._icon);
                this._icon = null;
            }
        }

        public override void OnEnable()
        {

        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {
            if (_info == null)
            {
                return;
            }
            if (this._icon == null)
            {
                // A pooled icon is attached to the Icon child at most once per enable cycle,
                // because OnDisable releases it and clears the field.
                this._icon = GameObjectPoolManager.iconCache.AddComponent(this.gameObject.transform.Find("Icon").gameObject);
            }
            UIUtil.UpdateIcon(this._icon, _info.id, _info.type, _info.count, false, true, 90, this.gameObject);
            // des holds the percentage string built by DropProbabilityPanel.
            _desLabel.text = _info.des;
        }

        public override void Start()
        {
        }
    }
}
