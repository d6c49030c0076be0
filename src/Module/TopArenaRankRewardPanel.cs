/*
 * Shows a three-tab reward browser for the arena. Tab 0 (daily prizes) and tab 1 (rank prizes of
 * type 1) share the "Daily" view: it marks the entry that matches the player's current grade,
 * shows that grade's description, and lists the matched rewards in the AwardList strip. Tab 2
 * lists type-2 rank prizes in the "Rank" view, skipping entries whose icon repeats the one before.
 * Every list uses TopArenaRankRewardItem rows built by the generic RefreshList. Tab changes come
 * in through TabBar.OnSelectChanged, subscribed in OnEnable; Init selects tab 0, and OnDisable
 * sets the selection back to -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.App.Util;
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;


namespace Dalnoro.Module
{
    public class TopArenaRankRewardPanel : IGameHotFixPanelInterface
    {
        TabBar tabBar;
        GameObject _itemPrefab;
        GameObject dailyOrGradeRoot;
        GameObject rankRoot;
        HotfixCurrencyLoopScrollView dailyOrGradeSV;
        UILabel curGradeLabel;

        AwardList dailyOrGradeAward;

        HotfixCurrencyLoopScrollView sportRankSV;

        public override void Awake()
        {
            this.dailyOrGradeRoot = this.transform.Find("Daily").gameObject;
            this.rankRoot = this.transform.Find("Rank").gameObject;
            var mount = this.transform.GetComponent<PrefabMount>();
            _itemPrefab = mount.GetGameObject("RewardItem");
            // One prefab drives the rows of both scroll views, and each row is handled by a
            // TopArenaRankRewardItem.
            _itemPrefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(TopArenaRankRewardItem).Name;
            dailyOrGradeSV = dailyOrGradeRoot.transform.Find("DailySV").AddComponent<HotfixCurrencyLoopScrollView>();
            var grid = dailyOrGradeSV.transform.Find("Grid").GetComponent<UIGrid>();
            dailyOrGradeSV.ConfigScrollView(_itemPrefab, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0f, 1, false);

            sportRankSV = rankRoot.transform.Find("RankSV").AddComponent<HotfixCurrencyLoopScrollView>();
            grid = dailyOrGradeSV.transform.Find("Grid").GetComponent<UIGrid>();
            sportRankSV.ConfigScrollView(_itemPrefab, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0f, 1, false);

            UIUtil.UpdatePanelOrder(this.dailyOrGradeSV.GetComponent<UIPanel>(), order: 1);
            UIUtil.UpdatePanelOrder(this.sportRankSV.GetComponent<UIPanel>(), order: 1);

            this.tabBar = this.transform.Find("TabBar").AddComponent<TabBar>();
            this.maskClickClose = false;

            this.curGradeLabel = this.dailyOrGradeRoot.transform.Find("RankLabel").GetComponent<UILabel>();
            this.dailyOrGradeAward = new AwardList();
            // AwardList drives the reward strip under the daily root, and its panel order is set
            // to 2 in its Awake.
            this.dailyOrGradeAward.Awake(this.dailyOrGradeRoot.transform.Find("RewardSV").gameObject);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            this.tabBar.Initialize(0);
            this.tabBar.SelectIndex = 0;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnEnable()
        {
            this.tabBar.OnSelectChanged += OnSelectChanged;
        }

        public override void OnDisable()
        {
            this.tabBar.OnSelectChanged -= OnSelectChanged;
            // The handler is removed before the index is set to -1, so this reset never reaches
            // OnSelectChanged.
            this.tabBar.SelectIndex = -1;
            this.dailyOrGradeAward.OnDisable();
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        void OnSelectChanged(int index)
        {
            if (index == 0)
            {
                this.dailyOrGradeRoot.gameObject.SetActive(true);
                this.rankRoot.gameObject.SetActive(false);
                var prizeDefs = TopArenaDefined.GetInstance().GetDailyPrizeList();
                var selScore = HotfixArenaManager.topArenaHandler.GetSelfScoreDef();
                // Looks for the first daily prize whose rankId equals the player's current grade.
                // If none matches, selIndex stays 0 and the first prize is used. Example: with
                // prize rankIds 1, 2 and 3 and a player rankId of 2, selIndex becomes 1.
                var myRankId = selScore.rankId;
                int selIndex = 0;
                for (int i = 0; i < prizeDefs.Count; i++)
                {
                    if (prizeDefs[i].rankId == myRankId)
                    {
                        selIndex = i;
                        break;
                    }
                }
                RefreshList(prizeDefs, this.dailyOrGradeSV, selIndex);
                this.curGradeLabel.text = selScore.describe;
                // The reward strip shows the rewards of the matched prize, or of the first prize
                // when nothing matched.
                this.dailyOrGradeAward.Init(prizeDefs[selIndex].rewardList);
            }
            else if (index == 1)
            {
                // Tab 1 reuses the daily root and its scroll view; the only difference from tab 0
                // is that the player's grade is matched against param instead of rankId.
                this.dailyOrGradeRoot.gameObject.SetActive(true);
                this.rankRoot.gameObject.SetActive(false);
                var prizeDefs = TopArenaDefined.GetInstance().GetRankPrizeList(1);
                var selScore = HotfixArenaManager.topArenaHandler.GetSelfScoreDef();
                var myRankId = selScore.rankId;
                int selIndex = 0;
                for (int i = 0; i < prizeDefs.Count; i++)
                {
                    if (prizeDefs[i].param == myRankId)
                    {
                        selIndex = i;
                        break;
                    }
                }
                RefreshList(prizeDefs, this.dailyOrGradeSV, selIndex);
                this.curGradeLabel.text = selScore.describe;
                this.dailyOrGradeAward.Init(prizeDefs[selIndex].rewardList);
            }
            else if (index == 2)
            {
                this.rankRoot.gameObject.SetActive(true);
                this.dailyOrGradeRoot.gameObject.SetActive(false);
                // Keeps an entry only when its iconId differs from the last entry kept, so runs of
                // equal icons shrink to their first entry. Example: iconIds 5,5,6,6,6,7 keep the
                // 1st, 3rd and 6th entries. A repeat that comes after a different icon is kept
                // again, and since preIconId starts at 0, a leading entry with iconId 0 is
                // dropped.
                var temlist = TopArenaDefined.GetInstance().GetRankPrizeList(2);
                var prizeDefs = new List< TopArenaRankPrizeDefinition >();
                uint preIconId = 0;
                for (int i = 0; i < temlist.Count; i++)
                {
                    if (temlist[i].iconId != preIconId)
                    {
                        prizeDefs.Add(temlist[i]);
                        preIconId = temlist[i].iconId;
                    }
                }
                RefreshList(prizeDefs, this.sportRankSV);
            }
        }

        /// <summary>
        /// Wraps each definition under the "Info" key that TopArenaRankRewardItem.Init reads. Being
        /// generic lets it take both the daily and the rank prize lists. A null or empty list
        /// returns early, so the view keeps its previous rows.
        /// </summary>
        void RefreshList<T>(List<T> infos, HotfixCurrencyLoopScrollView sv, int index = -1)
        {
            if (infos == null || infos.Count == 0)
            {
                return;
            }
            int i = 0;
            var data = new List<HotfixCurrencyLoopBaseInfo>();
            for (; i < infos.Count; i++)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["Info"] = infos[i];
                data.Add(info);
            }
            sv.Init(data, -1, false);
        }

        /// <summary>
        /// Handles the reward strip under the daily view. It uses the same index-based icon reuse
        /// as TopArenaRankRewardItem.SetReward, but sets isTrigger on reused icons as well as new
        /// ones, and it uses panel order 2.
        /// </summary>
        class AwardList
        {
            UIGrid _rewardGrid;
            UIScrollView _rewardSv;
            ListCache<CommonIcon> _rewardIcons = new ListCache<CommonIcon>();

            public void Awake(GameObject target)
            {
                this._rewardSv = target.transform.GetComponent<UIScrollView>();
                this._rewardGrid = target.transform.Find("Grid").GetComponent<UIGrid>();
                UIUtil.UpdatePanelOrder(this._rewardSv.GetComponent<UIPanel>(), 2);
            }
            public void Init(AwardInfoDefinition[] rewards)
            {
                int i = 0;
                for (; i < rewards.Length; i++)
                {
                    CommonIcon icon;
                    if (i < this._rewardIcons.Count)
                    {
                        icon = this._rewardIcons[i];
                    }
                    else
                    {
                        icon = GameObjectPoolManager.iconCache.AddComponent(this._rewardGrid.gameObject);
                        this._rewardIcons.Add(icon);
                    }
                    icon.isTrigger = true;
                    icon.gameObject.SetActive(true);
                    UIUtil.UpdateIcon(icon, rewards[i].id, rewards[i].type, rewards[i].count, isTrigger: true, tipsParent: icon.gameObject);
                }
                for (; i < this._rewardIcons.Count; i++)
                {
                    this._rewardIcons[i].gameObject.SetActive(false);
                }
                this._rewardGrid.Reposition();
                this._rewardSv.ResetPosition();
            }

            public void OnDisable()
            {
                // Passes the disable on to the icon cache, and the owning panel calls this from
                // its own OnDisable.
                this._rewardIcons.OnDisable();
            }
        }
    }
}
