/*
 * Shows one material slot of the merge panel and forwards clicks on it to a callback.
 * MergeCostInfo pairs a chosen furniture piece with the slot it fills. The slot's CommonIcon is
 * borrowed from the shared icon pool in OnEnable and returned in OnDisable, together with the
 * click handler. Init draws the given furniture or clears the icon when given null, so it needs
 * the object to be enabled first.
 */
using System;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.UI;
using hot;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class HomeworldMergeCostIcon : IGameHotFixItemInterface
    {
        public CommonIcon _itemIcon;
        public List<FurnitureSelectInfo> selectSource = new List<FurnitureSelectInfo>();

        /// <summary>
        /// Replaced on every Init, so a reused slot always calls the handler from its latest Init.
        /// </summary>
        public System.Action ClickCallback;

        public override void Awake()
        {

        }
        public void Init(int index, HomeworldFurnitureInfo costItem, Action OnClickCallback)
        {
            ClickCallback = OnClickCallback;
            if (costItem != null)
            {
                HotCommonIcon.InitFurniture(_itemIcon, costItem);
            }
            else
            {
                _itemIcon.Clear();
            }
        }
        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            if (_itemIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_itemIcon, true);
                _itemIcon = null;
            }
            UIEventListener.Get(this.gameObject).onClick -= OnClickSelf;
        }

        public override void OnEnable()
        {
            if (_itemIcon == null)
            {
                _itemIcon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("_Icon").gameObject);
            }
            UIEventListener.Get(this.gameObject).onClick += OnClickSelf;
        }

        public void OnClickSelf(GameObject go)
        {
            // A click before any Init finds no callback and does nothing.
            ClickCallback?.Invoke();
        }
    }
    public class MergeCostInfo
    {
        public HomeworldFurnitureInfo furnitureInfo;
        /// <summary>
        /// Zero-based slot position, matched against the loop index in RefreshCostItems.
        /// </summary>
        public int indexShow;
    }
}
