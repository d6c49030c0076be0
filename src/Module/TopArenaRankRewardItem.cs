/*
 * Draws one row of the arena reward lists. Init stores the definition found under the "Info" key,
 * and RefreshUI picks what to draw from its concrete type. A daily prize fills the reward icons
 * and shows the grade icon found by its rankId. A rank prize fills the icons and then shows a
 * grade icon looked up by param (type 1) or its own rank icon (type 2). Reward icons are pooled in
 * _rewardIcons and reused on later refreshes.
 */
using System;
using System.Linq;

using UnityEngine;

using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Enums;


namespace Dalnoro.Module
{
    public class TopArenaRankRewardItem : IGameHotFixLoopItemInterface
    {
        GameObject cur;
        GameObject rankRoot;
        IconLoad rankIcon;
        GameObject gradeRoot;
        IconLoad gradeIcon;

        UIGrid _rewardGrid;
        UIScrollView _rewardSv;
        /// <summary>
        /// Icons created by SetReward stay in this cache and are reused by index on later calls;
        /// OnDisable passes the disable on to the cache.
        /// </summary>
        ListCache<CommonIcon> _rewardIcons = new ListCache<CommonIcon>();
        object Info;

        UILabel curGradeLabel;

        public override void Awake()
        {
            var trans = gameObject.transform;
            this.cur = trans.Find("Label").gameObject;
            this.curGradeLabel = trans.Find("CurGradeLabel").GetComponent<UILabel>();
            this.rankRoot = trans.Find("Rank").gameObject;
            this.rankIcon = this.rankRoot.transform.Find("Icon").AddComponent<IconLoad>();
            this.gradeRoot = trans.Find("Grade").gameObject;
            this.gradeIcon = this.gradeRoot.transform.Find("Icon").AddComponent<IconLoad>();

            this._rewardGrid = trans.Find("Scroll View/Grid").GetComponent<UIGrid>();
            this._rewardSv = trans.Find("Scroll View").GetComponent<UIScrollView>();
            UIUtil.UpdatePanelOrder(this._rewardSv.GetComponent<UIPanel>(), 1);
        }

        public override void Init(object obj = null)
        {
            var item = obj as HotfixCurrencyLoopBaseInfo;
            // Expects row data whose dictionary has an "Info" entry, as
            // TopArenaRankRewardPanel.RefreshList builds it; the value may be either definition
            // type, and RefreshUI sorts them out.
            Info = item.hotfixExtendedDict["Info"];
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
            this._rewardIcons.OnDisable();
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Reuses cached icons by index, creates a new one only when there are more rewards than
        /// icons, and hides the rest. Example: with 5 cached icons and 3 rewards, icons 0 to 2 are
        /// updated and 3 to 4 are hidden; with 7 rewards, 2 new icons are added.
        /// </summary>
        public void SetReward(AwardInfoDefinition[] rewards)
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
                    icon.isTrigger = true;
                    this._rewardIcons.Add(icon);
                }
                icon.gameObject.SetActive(true);
                UIUtil.UpdateIcon(icon, rewards[i].id, rewards[i].type, rewards[i].count, isTrigger: true, tipsParent: icon.gameObject);
            }
            for (; i < this._rewardIcons.Count; i++)
            {
                this._rewardIcons[i].gameObject.SetActive(false);
            }
            // The grid is laid out again only after every icon's active state is settled, and the
            // scroll view then goes back to its start position.
            this._rewardGrid.Reposition();
            this._rewardSv.ResetPosition();
        }

        /// <summary>
        /// The rank root and the grade root are shown one at a time, and each setter turns on its
        /// own root and hides the other; a null definition returns early and leaves both roots and
        /// icons as they were.
        /// </summary>
        void SetRank(TopArenaRankPrizeDefinition def)
        {
            if (def == null)
            {
                return;
            }
            this.gradeRoot.SetActive(false);
            this.rankRoot.SetActive(true);
            this.rankIcon.Init(HotfixAssetChildPath.IconTopArena, def.iconId);
        }

        void SetGrade(TopArenaScoreRatioDefinition def)
        {
            if (def == null)
            {
                return;
            }
            this.gradeRoot.SetActive(true);
            this.rankRoot.SetActive(false);
            this.gradeIcon.Init(HotfixAssetChildPath.IconTopArena, def.iconId);
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            // The "Label" object is hidden on every refresh and nothing here turns it on again.
            this.cur.SetActive(false);
            if (Info != null)
            {
                if (Info is TopArenaDailyPrizeDefinition)
                {
                    var def = Info as TopArenaDailyPrizeDefinition;
                    if (def.rewardList != null)
                    {
                        SetReward(def.rewardList);
                    }
                    // Daily prizes always show a grade icon looked up by rankId, and the early
                    // return skips the rank-prize branch.
                    var gradeDef = TopArenaDefined.GetInstance().GetRankRatioDefByRankId(def.rankId);
                    SetGrade(gradeDef);
                    return;
                }
                else if (Info is TopArenaRankPrizeDefinition)
                {
                    var def = Info as TopArenaRankPrizeDefinition;
                    if (def.rewardList != null)
                    {
                        SetReward(def.rewardList);
                    }
                    // For type 1, param holds the grade's rank id; type 2 shows the prize's own
                    // iconId; any other type leaves both icon roots unchanged.
                    if (def.type == 1)
                    {
                        var gradeDef = TopArenaDefined.GetInstance().GetRankRatioDefByRankId(def.param);
                        SetGrade(gradeDef);
                    }
                    else if (def.type == 2)
                    {
                        this.SetRank(def);
                    }
                }
            }
        }
    }
}
