/*
 * Shows one selectable hero cell that remembers its unit id. Init takes an icon from the shared
 * cache on first use, draws the unit and clears the selection mark. OnDisable returns the icon to
 * the pool, so the next Init fetches it again. Awake must run before Init, because SetSelect uses
 * the Select child that Awake finds.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityFosteringHero : IGameHotFixItemInterface
    {
        CommonIcon _icon;
        GameObject _select;
        public uint unitId;
        public override void Awake()
        {
            _select = transform.Find("Select").gameObject;
        }
        public void Init(uint unitId)
        {
            this.unitId = unitId;
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(transform.transform.Find("Icon").gameObject);
            }
            _icon.Init((byte)0, unitId);
            SetSelect(false);
        }
        public void SetSelect(bool flag)
        {
            _select.SetActive(flag);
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
