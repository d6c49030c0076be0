/*
 * One reward icon inside a fund row. Init borrows a pooled CommonIcon for the "Icon" child, shows
 * the item id and count, shows the lock when the reward is not free, and marks it selected when
 * claimed. OnDisable returns the icon to the pool, so the next Init fetches one again.
 */
namespace Dalnoro.Module
{
    using Dalnoro.App.Cache;
    using Dalnoro.App.UI;
    using Dalnoro.App.User;
    using Dalnoro.Enums;
    using Dalnoro.Hotfix;
    using Dalnoro.Mount;
    using UnityEngine;

    public class ActivityDiamondFundIcon : IGameHotFixItemInterface
    {
        private GameObject _superLock;
        private CommonIcon _icon;

        public override void Awake()
        {
            this._superLock = base.transform.Find("SuperLock").gameObject;
        }

        public void Init(uint id, uint count, bool isfree, bool isGet)
        {
            // _icon is null after OnDisable, so a pooled icon is fetched or added for the child.
            this._icon = GameObjectPoolManager.iconCache.AddOrGetComponent(base.transform.Find("Icon").gameObject, this._icon);
            if (this._icon.GetComponent<TwoDragScrollView>() == null)
            {
                // The drag helper is added only once per icon object, however many times Init
                // runs.
                this._icon.AddComponent<TwoDragScrollView>();
            }
            UIUtil.UpdateIconShow(this._icon, id, 5, (long) count, false, this._icon.gameObject, TipsTriggerType.LongClick, 2);
            this._superLock.SetActive(!isfree);
            this._icon.isSelect = isGet;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (this._icon != null)
            {
                GameObjectPoolManager.ManualDropToCache<CommonIcon>(this._icon, true);
                this._icon = null;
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
