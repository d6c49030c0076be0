/*
 * Shows one equipment entry in the cost selection list. Init reads the EquipInfo from the loop
 * info's "info" entry. RefreshUI draws its icon, count and long-press tip, and marks it selected
 * when EquipCostSelectPanel.selectList contains it. The panel toggles the selection through
 * SetSelect.
 */
using System;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class EquipCostSelectItem : Hotfix.IGameHotFixLoopItemInterface
    {
        private CommonIcon _icon;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        public EquipInfo equipInfo;

        public override void Awake()
        {
            
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                object infoObj;
                if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out infoObj))
                {
                    equipInfo = infoObj as EquipInfo;
                }
            }
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            // Undoes the tip registration and returns the icon to the pool. Clearing _icon makes
            // the next RefreshUI fetch a fresh one.
            TipsManager.UnRegister(gameObject);
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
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
            if (_icon == null)
            {
                // Fetched lazily on the first refresh after Awake, or after OnDisable has released
                // it.
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, _icon);
            }
            _icon.Init(equipInfo);
            _icon.numLabel = equipInfo.count.ToString();
            TipsManager.RegisterLongPress("EquipTipsSkin", gameObject, (byte)TipsSourceType.Bag, equipInfo);
            
            SetSelect(EquipCostSelectPanel.selectList.Contains(equipInfo));
        }

        public override void Start()
        {
            
        }

        public void SetSelect(bool select)
        {
            // Does nothing while no icon is held, so a selection change made before the first
            // RefreshUI only shows once RefreshUI reads selectList.
            if (_icon != null)
            {
                _icon.isSelect = select;
            }
        }
    }
}
