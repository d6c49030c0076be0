/*
 * One row of the rank reward list, showing a rank range drawn by RankGroup and a scrolling grid of
 * reward icons taken from an ActivityTimeLimitRankPrizeDefinition. Init stores the definition,
 * sets the range from its start and end, and calls RefreshList. RefreshList reuses icons by index,
 * creates one only when the list runs out, leaves unused ones hidden, and lays out the grid again.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TimeLimitBossRankAwardItem : IGameHotFixItemInterface
    {
        List<CommonIcon> awardsIcons = new List<CommonIcon>();
        public UILabel rankLabel;
        UIGrid awardGrid;
        UIScrollView awardSv;
        ActivityTimeLimitRankPrizeDefinition def;
        RankGroup _rank;
        public override void Awake()
        {
            awardSv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            awardGrid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            rankLabel = transform.Find("RankLabel").GetComponent<UILabel>();
            _rank = transform.Find("RankGroup").AddComponent<RankGroup>();
            // The plain rank label stays hidden; the range is shown through RankGroup instead.
            rankLabel.gameObject.SetActive(false);
        }

        public void Init(object obj)
        {
            def = obj as ActivityTimeLimitRankPrizeDefinition;
            _rank.InitTwo(def.start, def.end);
            RefreshList();
        }

        /// <summary>
        /// Returns the cached icon at idx, or creates and appends one when idx equals the count.
        /// Callers walk idx upward from 0, so the list grows one icon at a time; with 2 cached
        /// icons, idx 2 creates the third.
        /// </summary>
        private CommonIcon GetAwardIcon(List<CommonIcon> commonIcons, Transform parent, int idx)
        {
            if (commonIcons.Count == idx)
            {

                CommonIcon newItem = AssetManager.AddUIComponent<CommonIcon>(parent);
                commonIcons.Add(newItem);
                return newItem;
            }
            else
            {
                return commonIcons[idx];
            }
        }

        public void RefreshList()
        {
            // Every icon is hidden first and the loop below reactivates one per item. Extra icons
            // left from a longer earlier definition therefore stay hidden.
            for (int i = 0; i < awardsIcons.Count; i++)
            {
                if (awardsIcons[i] != null)
                {
                    awardsIcons[i].gameObject.SetActive(false);
                }
            }
            for (int idx = 0; idx < def.itemIds.Length; idx++)
            {
                uint itemId = def.itemIds[idx];
                // Counts are read at the same index as item ids, so the two arrays are paired by
                // position.
                uint itemCnt = def.itemCnts[idx];

                // Every reward icon is drawn with this same award level.
                byte awardLevel = 5;
                CommonIcon commonIcon = GetAwardIcon(awardsIcons, awardGrid.transform, idx);
                // Because icons are reused across refreshes, TwoDragScrollView is added only if
                // the icon does not have one yet.
                if (commonIcon.GetComponent<TwoDragScrollView>() == null)
                {
                    commonIcon.AddComponent<TwoDragScrollView>();
                }
                commonIcon.gameObject.SetActive(true);
                UIUtil.UpdateIconShow(commonIcon, itemId, awardLevel, itemCnt, false, commonIcon.gameObject,TipsTriggerType.Detail, (byte)2);
            }
            // Layout is redone after the icons change, and the scroll view returns to its start.
            awardGrid.Reposition();
            awardSv.ResetPosition();
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnDestory()
        {
        }


        public override void Start()
        {
        }
    }
}
