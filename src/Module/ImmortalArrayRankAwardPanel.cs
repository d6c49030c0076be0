/*
 * Shows the Immortal Array reward table in four places, all built from one list of reward
 * definitions. SplitAward sorts the definitions by type. Types 3 and 4 become rank tiers in two
 * loop scroll views built from the ImmortalArrayRankAwardItem prefab, and the type 1 and type 2
 * definitions are drawn as icon rows straight into winGrid and failedGrid. The two icon rows keep
 * their CommonIcon objects in ListCache fields across Init calls: they reuse them by index, add
 * pooled ones when a row grows and hide the extras when it shrinks. Init ignores its argument and
 * rebuilds everything from ImmortalArrayDefined each time.
 */
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    class ImmortalArrayRankAwardPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Icons of the win row, kept between Init calls; for each index below the current reward
        /// count, icon i shows reward i of the win definition.
        /// </summary>
        private ListCache<CommonIcon> winAwardList = new ListCache<CommonIcon>();
        private ListCache<CommonIcon> failedAwardList = new ListCache<CommonIcon>();
        private HotfixCurrencyLoopScrollView _sv1;
        private HotfixCurrencyLoopScrollView _sv2;
        public UIGrid winGrid;
        public UIGrid failedGrid;
        private PrefabMount _perfabMount;
        private GameObject _immortalArrayRankAwardItem;
        private UIScrollView _scrollViewSv;
        private UIGrid _scrollViewGrid;
        
        private UIScrollView _scrollViewSv2;
        private UIGrid _scrollViewGrid2;
        public override void Awake()
        {
            maskClickClose = false;
            _perfabMount = transform.GetComponent<PrefabMount>();
            _immortalArrayRankAwardItem = _perfabMount.GetGameObject("ImmortalArrayRankAwardItem");
            
            _scrollViewSv = transform.Find("Award/ScrollView").GetComponent<UIScrollView>();
            _scrollViewGrid = transform.Find("Award/ScrollView/Grid").GetComponent<UIGrid>();
            
            _scrollViewSv2 = transform.Find("AwardHigh/ScrollView").GetComponent<UIScrollView>();
            _scrollViewGrid2 = transform.Find("AwardHigh/ScrollView/Grid").GetComponent<UIGrid>();
            
            _sv1 = _scrollViewSv.transform.AddComponent<HotfixCurrencyLoopScrollView>();
            _sv2 = _scrollViewSv2.transform.AddComponent<HotfixCurrencyLoopScrollView>();
            
            // Both views share one item prefab and take their cell size from the matching UIGrid,
            // so resizing a grid in the prefab resizes its cells.
            _sv1.ConfigScrollView(_immortalArrayRankAwardItem, ArrangeDirection.HORIZONTAL,_scrollViewGrid.cellWidth,_scrollViewGrid.cellHeight,0,autoSiblingIndex:true);
            _sv2.ConfigScrollView(_immortalArrayRankAwardItem, ArrangeDirection.HORIZONTAL,_scrollViewGrid2.cellWidth,_scrollViewGrid2.cellHeight,0,autoSiblingIndex:true);
            winGrid = transform.Find("AwardGrid1").GetComponent<UIGrid>();
            failedGrid = transform.Find("AwardGrid12").GetComponent<UIGrid>();

        }

        public override void Init(object obj = null, bool isResume = false)
        {
            var defs = ImmortalArrayDefined.GetInstance().rewardDefs;
            var normalAwards = new List<ImmortalArrayAwardDefintion>();
            var highAwards = new List<ImmortalArrayAwardDefintion>();
            // These stay null when no definition has the type, and the matching icon row is then
            // fully hidden.
            ImmortalArrayAwardDefintion winAward = null;
            ImmortalArrayAwardDefintion failedAward = null;

            SplitAward(defs,normalAwards,highAwards,ref winAward,ref failedAward);
            RefreshNomalAwardList(normalAwards);
            RefreshHighAwardList(highAwards);
            RefreshWinAwardList(winAward);
            RefreshFailAwardList(failedAward);
        }

        private void RefreshFailAwardList(ImmortalArrayAwardDefintion faildAward)
        {
            // The null check sits in the loop condition, so a missing definition goes straight to
            // the hiding loop. rewardTypes sets the count, so rewardId and rewardCount must be at
            // least as long.
            for (int index = 0; faildAward != null && index < faildAward.rewardTypes.Length; index++)
            {
                CommonIcon icon = null;
                if (failedAwardList.Count > index)
                {
                    icon = failedAwardList[index];
                }
                else
                {
                    // A new icon is created only once every cached one is in use, and it is added
                    // to the cache so the next Init reuses it.
                    icon = GameObjectPoolManager.iconCache.AddComponent(failedGrid.gameObject);
                    failedAwardList.Add(icon);
                }
                UIUtil.UpdateIconShow(icon,faildAward.rewardId[index],faildAward.rewardTypes[index],faildAward.rewardCount[index],false,icon.gameObject);
            }
            var icons = failedAwardList.GetList();
            // Hides icons beyond the current reward count: with 5 cached icons and 3 rewards,
            // indices 3 and 4 are hidden, and with no definition all 5 are.
            for (int i = faildAward == null ? 0 : faildAward.rewardTypes.Length; i < icons.Count; i++)
            {
                icons[i].gameObject.SetActive(false);
            }
        }

        private void RefreshWinAwardList(ImmortalArrayAwardDefintion winAward)
        {
            for (int index = 0; winAward != null && index < winAward.rewardTypes.Length; index++)
            {
                CommonIcon icon = null;
                if (winAwardList.Count > index)
                {
                    icon = winAwardList[index];
                }
                else
                {
                    icon = GameObjectPoolManager.iconCache.AddComponent(winGrid.gameObject);
                    winAwardList.Add(icon);
                }
                UIUtil.UpdateIconShow(icon,winAward.rewardId[index],winAward.rewardTypes[index],winAward.rewardCount[index],false,icon.gameObject);
            }

            var icons = winAwardList.GetList();
            // Works like the failure row, so extra icons left from an earlier, longer win row are
            // hidden.
            for (int i = winAward == null ? 0 : winAward.rewardTypes.Length; i < icons.Count; i++)
            {
                icons[i].gameObject.SetActive(false);
            }
        }

        private void RefreshHighAwardList(List<ImmortalArrayAwardDefintion> rankAward2)
        {
            var infos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < rankAward2.Count; i++)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = rankAward2[i];
                infos.Add(info);
            }
            // The high tiers keep the order they had in rewardDefs.
            _sv2.Init(infos,-1);
        }

        private void RefreshNomalAwardList(List<ImmortalArrayAwardDefintion> rankAward1)
        {
            var infos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < rankAward1.Count; i++)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = rankAward1[i];
                infos.Add(info);
            }
            _sv1.Init(infos,-1);
        }

        /// <summary>
        /// Types 1 and 2 each keep only the last matching definition, types 3 and 4 keep every
        /// match in table order, and any other type is dropped. Type 3 fills the Award view and
        /// type 4 the AwardHigh view.
        /// </summary>
        private static void SplitAward(List<ImmortalArrayAwardDefintion> defs, List<ImmortalArrayAwardDefintion> rankAward1,
            List<ImmortalArrayAwardDefintion> rankAward2, ref ImmortalArrayAwardDefintion winAward, ref ImmortalArrayAwardDefintion faildAward)
        {
            for (int i = 0; i < defs.Count; i++)
            {
                var def = defs[i];
                if (def.type==1)
                {
                    winAward = def;
                }
                else if (def.type==2)
                {
                    faildAward = def;
                }
                else if (def.type==3)
                {
                    rankAward1.Add(def);
                }
                else if (def.type == 4)
                {
                    rankAward2.Add(def);
                }
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
            winAwardList.OnDisable();
            failedAwardList.OnDisable();
        }
    }
}
