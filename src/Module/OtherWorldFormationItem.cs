/*
 * Shows one monster in a formation slot as a pooled common icon at 80 by 80. The icon is fetched
 * lazily on the first Init, cleared by Clear, and returned to the pool in OnDisable, after which
 * the next Init fetches a new one.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class OtherWorldFormationItem : IGameHotFixItemInterface
    {
        private CommonIcon _icon;

        /// <summary>
        /// Cell index set by the formation group and matched against spawner cell indices.
        /// </summary>
        public int index;

        public override void Awake()
        {
        }

        public void Init(UnitSpawnerDefinition spawnerDef)
        {
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
            }

            // Only unit, rank, advanced and level are copied from the spawner's monster
            // definition.
            var info = new HeroInfo();
            info.unitId   = spawnerDef.monsterDef.unitId;
            info.rank     = spawnerDef.monsterDef.rank;
            info.advanced = spawnerDef.monsterDef.advanced;
            info.level    = spawnerDef.monsterDef.level;
            _icon.SetSize(80, 80);
            _icon.Init(info);
        }

        public void Clear()
        {
            if (_icon != null)
            {
                _icon.Clear();
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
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
