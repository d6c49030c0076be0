/*
 * Holds an empty seat object and lends it a pooled CommonIcon on demand. The icon getter fetches a
 * component from the icon cache on first access. Disable hands the icon back to the pool and
 * clears the field, so the next access fetches a new one.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class TaixuMiragePutHeroItem
    {
        public GameObject go;
        private CommonIcon _icon;

        public TaixuMiragePutHeroItem(GameObject emptySeat)
        {
            go = emptySeat;
        }

        public CommonIcon icon
        {
            get
            {
                if (_icon == null)
                {
                    _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(go, _icon);
                }
                return _icon;
            }
        }

        public void Disable()
        {
            if (_icon!=null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon,true);
                _icon = null;
            }
        }
    }
}
