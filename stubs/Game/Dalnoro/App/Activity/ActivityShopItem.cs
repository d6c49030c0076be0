// Stand-in for the client's UI component ActivityShopItem: kept to what the hot-fix uses; one currency item per cost of its row, and
// how often the row can be bought with what the player holds.
// Left empty: OnBuyClick, ShowTimes (src's patches replace them whole).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityShopItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        public virtual void OnBuyClick(GameObject go)
        {
        }

        public virtual void ShowTimes()
        {
        }

        // One currency item per cost of the row, reused from the last refresh; the ones left over are hidden.
        public virtual void RefreshList()
        {
            _itemList = _itemList ?? new List<ActivityShopCurrencyItem>();
            List<AwardInfoDefinition> costs = Info == null || Info.activityDef == null || Info.activityDef.costList == null ? new List<AwardInfoDefinition>() : Info.activityDef.costList.list;
            for (int i = 0; i < costs.Count; i++)
            {
                if (i >= _itemList.Count)
                {
                    _itemList.Add(NGUITools.AddChild(_commoditySv.gameObject).AddComponent<ActivityShopCurrencyItem>());
                }
                _itemList[i].gameObject.SetActive(true);
                _itemList[i].Init(costs[i]);
            }
            for (int i = costs.Count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
        }

        public ActivityShopItemInfo Info;

        // How often the row can be bought with the items the player holds (its other costs are not counted here).
        private int GetMin(ActivityShopDefinition def)
        {
            long min = int.MaxValue;
            if (def != null && def.costList != null)
            {
                foreach (AwardInfoDefinition cost in def.costList.list)
                {
                    if (cost.type == (int)DisplayGetType.ITEM && cost.count > 0)
                    {
                        min = Math.Min(min, Dalnoro.App.Property.ItemManager.GetItemCount(cost.id) / cost.count);
                    }
                }
            }
            return (int)min;
        }

        private UISprite _buyButton;

        private UIScrollView _commoditySv;

        private List<ActivityShopCurrencyItem> _itemList;

        private UILabel _timesLabel;

        private UIScrollView _uiSv;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _buyButton = transform.Find("buyButton").GetComponent<UISprite>();
            _commoditySv = transform.Find("commoditySv").GetComponent<UIScrollView>();
            _timesLabel = transform.Find("timesLabel").GetComponent<UILabel>();
            _uiSv = transform.Find("uiSv").GetComponent<UIScrollView>();
        }
    }
}
