/*
 * Fills one cell of a looping list with a treasury reward icon. Init reads the
 * ActivityTreasuryDefinition from the loop info's hotfixExtendedDict under the key "geDef".
 * RefreshItem takes an icon from the shared pool on the cell's Icon child and shows the
 * definition's first award, with a press tip on the whole cell. The icon returns to the pool in
 * OnDisable and is fetched again on the next Init. Without a matching definition the cell is left
 * as it was.
 */
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;

using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityTreasuryItem : IGameHotFixLoopItemInterface
    {

        private CommonIcon _icon;
        private ActivityTreasuryDefinition _def;

        private HotfixCurrencyLoopBaseInfo _baseInfo;

        public override void Awake()
        {
        }

        public override void Init(object obj)
        {

            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Reset before lookup so a recycled cell does not show a previous definition.
            _def = null;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                object defObj;
                if (_baseInfo.hotfixExtendedDict.TryGetValue("geDef", out defObj))
                {
                    _def = defObj as ActivityTreasuryDefinition;
                }
            }
            if (_def != null)
            {
                RefreshItem();
            }
        }

        private void RefreshItem()
        {
            if (_icon == null)
            {
                // AddOrGetComponent is called only when no icon is held, so repeated Init calls
                // reuse one pooled icon.
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, _icon);
            }

            if (_def.@get.list.Count > 0)
            {
                AwardInfoDefinition info = _def.@get.list[0];

                // The tip trigger is the cell's GameObject, not the icon, so pressing anywhere on
                // the cell shows it.
                UIUtil.UpdateIconShow(_icon, info.id, info.type, info.count, false, gameObject, TipsTriggerType.Press,2);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // The null check covers cells disabled before any Init created an icon.
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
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
        }

        public override void Start()
        {
        }
    }
}
