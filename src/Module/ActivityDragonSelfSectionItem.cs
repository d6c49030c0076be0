/*
 * Shows one selectable award in the picker list. Init stores the award definition and index and
 * applies the selection state, and a click on the icon reports the index through OnSelct; the
 * owning panel then calls SetSelect on every item. The pooled icon is fetched lazily and returned
 * to the pool on disable.
 */
namespace Dalnoro.Module
{
    using UnityEngine;
    using System;
    using Dalnoro.Hotfix;
    using Dalnoro.App.UI;
    using Dalnoro.App.Cache;





    internal class ActivityDragonSelfSectionItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Raised with this item's index when its icon is clicked; the panel removes its handler
        /// before adding it, so a reused item carries only one.
        /// </summary>
        public Action<int> OnSelct;

        private Defined.AwardInfoDefinition def = null;

        public int index;

        GameObject iconRoot;


        private CommonIcon icon = null;
        public override void Awake()
        {
            iconRoot = transform.Find("Icon").gameObject;
        }

        public void Init(Defined.AwardInfoDefinition def, bool select, int index)
        {
            this.def = def;
            this.index = index;
            SetSelect(select);
        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(iconRoot).onClick -= ClickItem;
            if (icon != null)
            {
                App.Cache.GameObjectPoolManager.ManualDropToCache(icon);
                icon = null;
            }

        }

        public override void OnEnable()
        {
            UIEventListener.Get(iconRoot).onClick += ClickItem;
        }

        public override void Start()
        {
        }
        private void ClickItem(GameObject go)
        {
            OnSelct?.Invoke(index);
        }

        /// <summary>
        /// Icon contents are written only when the icon is first fetched, so def must already be
        /// set; later calls just toggle isSelect.
        /// </summary>
        public void SetSelect(bool selcet = false)
        {
            if (icon == null)
            {
                icon = GameObjectPoolManager.iconCache.AddOrGetComponent(iconRoot, icon);
                UIUtil.UpdateIcon(icon,def.id,def.type,def.count,true,true,0, null, Enums.TipsTriggerType.ClickShow);
            }
            icon.isSelect = selcet;
        }





    }
    public class ActivityDragonSelfSectionInfo
    {
        public Defined.ActivityDragonPrizeDefinition def;
        public int selectIndex = -1;
    }
}
