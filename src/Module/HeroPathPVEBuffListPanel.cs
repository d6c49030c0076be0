/*
 * Lists the buff ids in HeroPathPVEManager.buffList as a scrolling grid of HeroPathPVEBuffItem
 * rows. Awake finds the scroll view, the grid and the row prefab. Init sorts the list, fills one
 * pooled row per id through GetItem, hides any leftover rows, and then lays out the grid and
 * scroll view again. Rows are created on demand and kept in itemList, so they are reused on later
 * Init calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroPathPVEBuffListPanel : IGameHotFixPanelInterface
    {
        private UIScrollView _sv;
        private UIGrid _grid;
        private PrefabMount _perfabMount;
        GameObject buffItem;
        List<HeroPathPVEBuffItem> itemList = new List<HeroPathPVEBuffItem>();
        public override void Awake()
        {
            _sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            _grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _perfabMount = transform.GetComponent<PrefabMount>();
            buffItem = _perfabMount.GetGameObject("HeroPathPVEBuffItem");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // tempBuffIdList is the same list object as the manager's, so the in-place Sort below
            // reorders both. The manager's shared list keeps that order afterwards.
            List<uint> tempBuffIdList = HeroPathPVEManager.buffList;
            HeroPathPVEManager.buffList.Sort(buffSort);
            for (int i = 0; i < tempBuffIdList.Count; i++)
            {
                HeroPathPVEBuffItem item = GetItem(i);
                item.gameObject.SetActive(true);
                HeroPathPVEBuffDefiniton def = HeroPathPVEDefined.GetInstance().GetBuffDef(tempBuffIdList[i]);
                item.Init(def);
            }
            // Rows left over from a longer earlier list are hidden, not destroyed, so they can be
            // reused.
            for (int i = tempBuffIdList.Count; i < itemList.Count; i++)
            {
                itemList[i].gameObject.SetActive(false);
            }
            // Lays out the grid again after rows were shown or hidden, then moves the scroll view
            // back to its start.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        /// <summary>
        /// Orders buffs by higher rarity first, then lower effectLimit, then lower id. For example,
        /// a rarity-5 buff comes before a rarity-3 one. Two rarity-4 buffs with limits 1 and 2 put
        /// the limit-1 buff first. The result is 0 only when rarity, limit and id all match.
        /// </summary>
        private int buffSort(uint left, uint right)
        {
            HeroPathPVEBuffDefiniton ldef = HeroPathPVEDefined.GetInstance().GetBuffDef(left);
            HeroPathPVEBuffDefiniton rdef = HeroPathPVEDefined.GetInstance().GetBuffDef(right);
            if (ldef.rarity > rdef.rarity)
            {
                return -1;
            }
            else if (ldef.rarity < rdef.rarity)
            {
                return 1;
            }
            else if (ldef.effectLimit < rdef.effectLimit)
            {
                return -1;
            }
            else if (ldef.effectLimit > rdef.effectLimit)
            {
                return 1;
            }
            else if (ldef.id < rdef.id)
            {
                return -1;
            }
            else if (ldef.id > rdef.id)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns the pooled row at idx. Otherwise it instantiates the prefab under the grid, runs
        /// it as HeroPathPVEBuffItem through HotfixItem, and appends it. Only one row is appended
        /// per call, so indices must be requested in ascending order without gaps, as Init does.
        /// </summary>
        public HeroPathPVEBuffItem GetItem(int idx)
        {
            if(itemList.Count > idx)
            {
                return itemList[idx];
            }
            else
            {
                var item = NGUITools.AddChild(_grid.transform, buffItem).GetOrAddHComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(HeroPathPVEBuffItem).Name);
                var itemHot = item.panel as HeroPathPVEBuffItem;
                itemList.Add(itemHot);
                return itemHot;
            }
        }
        
        
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }
        public override void OnEnable()
        {
        }
        public override void OnDisable()
        {
        }
    }
}
