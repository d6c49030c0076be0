/*
 * Shows one item icon with a count, borrowing a CommonIcon from the shared icon pool while enabled
 * and handing it back when disabled. Init passes that pooled icon and its GameObject to
 * UIUtil.UpdateIcon, so it must be called after OnEnable.
 */
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class HomeworldFallbackGetIcon : IGameHotFixItemInterface
    {
        public CommonIcon _itemIcon;
        public override void Awake()
        {

        }
        public void Init(uint id, int count)
        {
            UIUtil.UpdateIcon(_itemIcon, id, 5, count, false, true, 0, _itemIcon.gameObject, TipsTriggerType.ClickWithType, 2);
        }
        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            if (_itemIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_itemIcon, true);
                // Clearing the field makes the next OnEnable fetch a new pooled icon rather than
                // reuse one already returned to the cache.
                _itemIcon = null;
            }
        }

        public override void OnEnable()
        {
            if (_itemIcon == null)
            {
                _itemIcon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("_Icon").gameObject);
            }
        }

        public override void Start()
        {

        }


    }
}
