/*
 * One material slot of a gem-replacement entry. Given an item id, it shows that item's icon at the
 * given square size. Given id 0, it clears the icon and shows the Add marker instead. The icon is
 * taken from the shared icon pool on first use and handed back to it in OnDisable.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityGemReplaceAddItem : IGameHotFixItemInterface
    {
        private CommonIcon _icon;
        private UnityEngine.GameObject _add;

        public override void Awake()
        {
            _add = transform.Find("Add").gameObject;
        }

        public void Init(uint id, int size)
        {
            if (id == 0) /*兼容GetInfoByIdAndSubId*/
            {
                if (_icon != null)
                {
                    _icon.Clear();
                }

                _add.SetActive(true);
                return;
            }

            if (_icon == null)
            {
                // The icon is fetched from the pool only when no icon is currently held, so
                // consecutive Init calls reuse the same one.
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
            }

            _icon.SetSize(size, size, false);
            _icon.Init((byte)IconType.ITEM, id);
            _add.SetActive(false);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                // Setting the field to null makes the next Init fetch a new pooled icon instead of
                // using one that was handed back.
                _icon = null;
            }
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
