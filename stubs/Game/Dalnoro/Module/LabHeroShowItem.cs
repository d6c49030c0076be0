// Stand-in for the client's UI component LabHeroShowItem: a lab slot showing one assigned hero; its parts are filled on Awake.
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class LabHeroShowItem : MonoBehaviour
    {
        private CommonIcon _icon;
        private GameObject _missObj;
        private GameObject _vacancyObj;

        public uint uid { get; private set; }

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // Shows the hero's icon in the slot and keeps its uid.
        public virtual void Set(HeroInfo info)
        {
            uid = info.uid;
            _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject, _icon);
            _icon.Init(info);
        }

        // Empties the slot: the icon goes back to the pool.
        public virtual void Clear()
        {
            uid = 0;
            GameObjectPoolManager.ManualDropToCache(_icon);
            _icon = null;
        }
    }
}
