/*
 * Shows one row of the honor-award tab: a camp heading over a grid of award items, one item per
 * prize definition in the group. Init reads the definition list from the loop info's extended
 * dictionary under "defList". RefreshUI reuses item objects made on earlier refreshes, clones new
 * ones from the mounted prefab only when the list grows, and hides any that are left over. Awake
 * resolves the label, scroll view, grid and prefab, so it must run before RefreshUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class AncientWarsHonorAwardGroup : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Prefab template taken from the PrefabMount; it is cloned under the grid only when more
        /// items are needed than already exist.
        /// </summary>
        private GameObject AncientWarsHonorAwardItem;
        private UILabel _campLabel;
        private UIScrollView _sv;
        private UIGrid _grid;
        private Mount.PrefabMount _prefabMount = null;

        //UI
        private List<AncientWarsHonorAwardItem> _itemList = new List<AncientWarsHonorAwardItem>();

        //data
        private App.UI.HotfixCurrencyLoopBaseInfo _baseInfo;
        /// <summary>
        /// All entries here share one param1 value, because the panel groups them that way; only
        /// the first entry's param1 picks the heading.
        /// </summary>
        private List<Defined.AncientWarsPrizeDefinition> _defList;

        public override void Awake()
        {
            Transform ts = gameObject.transform;
            _prefabMount = ts.GetComponent<Mount.PrefabMount>();
            AncientWarsHonorAwardItem = _prefabMount.GetGameObject("AncientWarsHonorAwardItem");
            _campLabel = ts.Find("CampLabel").GetComponent<UILabel>();
            _sv = ts.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // Puts the nested scroll view's panel one depth above the enclosing panel and copies
            // that panel's add and sorting order, so the clipped list draws above its host. With
            // no parent panel this step is skipped.
            UIPanel panel = ts.GetComponentInParent<UIPanel>();
            if (panel != null)
            {
                UIPanel p = _sv.GetComponent<UIPanel>();
                p.depth = panel.depth + 1;
                p.addOrder = panel.addOrder;
                p.sortingOrder = panel.sortingOrder;
            }
        }
        public override void Init(object obj)
        {
            _baseInfo = obj as App.UI.HotfixCurrencyLoopBaseInfo;
            // Cleared before the lookup, so a reused group whose info has no "defList" entry does
            // not keep the previous list, and RefreshUI then does nothing.
            _defList = null;
            object data;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("defList", out data))
            {
                _defList = data as List<Defined.AncientWarsPrizeDefinition>;
            }
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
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
            if (_defList != null && _defList.Count > 0)
            {
                // A param1 of 0 shows the all-regions text. Any other value is cast to byte and
                // named through UnitCamp, so values above 255 wrap in the cast.
                if (_defList[0].param1 == 0)
                {
                    _campLabel.text = Defined.LangDefined.GetText("全区域");
                }
                else
                {
                    _campLabel.text = string.Format("区域-{0}", Enums.UnitCamp.GetName((byte)_defList[0].param1));
                }
                // i is declared outside the loop so the hide pass starts right after the last
                // filled item. For example, with 3 definitions and 5 existing items, items 0 to 2
                // are refreshed and items 3 and 4 are hidden.
                int i = 0;
                for (; i < _defList.Count; i++)
                {
                    AncientWarsHonorAwardItem item = null;
                    if (i < _itemList.Count)
                    {
                        item = _itemList[i];
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        HotfixItem hotItem = NGUITools.AddChild(_grid.gameObject, AncientWarsHonorAwardItem).GetComponent<HotfixItem>();
                        // A fresh clone may not have hotfix logic bound yet; initializing it with
                        // the type's name attaches an AncientWarsHonorAwardItem, which is then
                        // read back from panel.
                        if (hotItem.panel == null)
                        {
                            hotItem.InitWithHotfixName(typeof(AncientWarsHonorAwardItem).Name);
                        }
                        item = hotItem.panel as AncientWarsHonorAwardItem;
                        _itemList.Add(item);
                    }
                    item.Init(_defList[i]);
                }
                for (int n = i; n < _itemList.Count; n++)
                {
                    _itemList[n].gameObject.SetActive(false);
                }
                // The grid is laid out again after the visibility changes so hidden items leave no
                // gaps, and the scroll view is then reset to its start.
                _grid.Reposition();
                _sv.ResetPosition();
            }
        }
        public override void Start()
        {
        }
    }
}
