/*
 * Fills a scroll view with the reward entries configured for one guild dungeon boss level. Init
 * stores the boss definition and rebuilds the grid from GuildDuplicateDefined's reward list for
 * its levelId, reusing existing entry objects.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Dalnoro.Module
{
    public class GuildDuplicateBossAward : IGameHotFixItemInterface
    {
        private List<GuildHuntAwardItem> _awardList = new List<GuildHuntAwardItem>();
        /// <summary>
        /// Prefab cloned for each new reward entry; it must be assigned before an Init that needs
        /// more entries than already exist.
        /// </summary>
        public GameObject GuildHuntAwardItem;
        private GuildBossDefinition _currentDef;
        private UIScrollView _scrollView;
        private UIGrid _awardGrid;
        public override void Awake()
        {
            _scrollView = transform.GetComponent<UIScrollView>();
            _awardGrid = transform.Find("Grid").GetComponent<UIGrid>();
        }

        public void Init(GuildBossDefinition currentDef)
        {
            _currentDef = currentDef;
            RefreshAwardUI();
        }

        /// <summary>
        /// Entries are created only when the reward list is longer than the pool, and extra ones
        /// are hidden. A null definition or a null reward list changes nothing, so the previous
        /// rewards stay visible.
        /// </summary>
        private void RefreshAwardUI()
        {
            if (_currentDef != null)
            {
                var rewardList = GuildDuplicateDefined.GetInstance().GetRewardList(_currentDef.levelId);
                if (rewardList != null)
                {
                    for (int i = 0; i < rewardList.Count; i++)
                    {
                        if (i >= _awardList.Count)
                        {
                            _awardList.Add(NGUITools.AddChild(_awardGrid.gameObject, GuildHuntAwardItem).GetComponent<GuildHuntAwardItem>());
                        }
                        _awardList[i].gameObject.SetActive(true);
                        _awardList[i].Init(rewardList[i]);
                    }
                    for (int i = rewardList.Count; i < _awardList.Count; i++)
                    {
                        _awardList[i].gameObject.SetActive(false);
                    }
                    _awardGrid.Reposition();
                    _scrollView.ResetPosition();
                }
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

        public override void Start()
        {
        }
    }
}
