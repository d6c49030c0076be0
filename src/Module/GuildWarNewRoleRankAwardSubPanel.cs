/*
 * Shows the attack-score reward tiers for one score group at a time in a recycling vertical list,
 * with left and right buttons that step between groups. Awake sets up the row template and builds
 * the scroll view once. Init picks the starting group from the player's own fight status, or uses
 * the first configured group when there is none. RefreshSv, refreshUpRightBtnShow and both click
 * handlers all read or write the shared _socreGroup field, so the label, the list and the button
 * visibility are redrawn together whenever it changes. Button handlers are attached in OnEnable
 * and removed in OnDisable, so Awake must have found the buttons first.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewRoleRankAwardSubPanel : IGameHotFixItemInterface
    {
        /// <summary>
        /// Recycling list created lazily by InitSv and configured with the Item template.
        /// </summary>
        private HotfixCurrencyLoopScrollView _sv;


        public GameObject Item;
        /// <summary>
        /// Currently displayed score group; it is the lower bound shown in the label and the lookup
        /// key for scoreGroup and GetScoreGroupList.
        /// </summary>
        public uint _socreGroup;
        public UILabel scoreGroupLabel;
        public GameObject leftBtn;
        public GameObject rightBtn;

        public override void Awake()
        {
            scoreGroupLabel = transform.Find("_attackLabel").GetComponent<UILabel>();
            PrefabMount mount = transform.GetComponent<PrefabMount>();
            Item = mount.GetGameObject(nameof(GuildWarNewShowRoleScoreAwardItem));

            // Reuses the template's existing loop-item component or adds one, then names the
            // hotfix class it should host, so every row cloned from the template is driven by
            // GuildWarNewShowRoleScoreAwardItem.
            var loopInit = Item.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (loopInit == null)
            {
                loopInit = Item.AddComponent<HotfixCurrencyLoopBaseItem>();
            }
            loopInit.hotfixName = typeof(GuildWarNewShowRoleScoreAwardItem).Name;
            // InitSv configures the scroll view with Item, so it has to run after the template and
            // its hotfix name are set.
            InitSv();
            leftBtn = transform.Find("leftBtn").gameObject;
            rightBtn = transform.Find("rightBtn").gameObject;
        }

        void InitSv()
        {
            // The guard makes repeated calls harmless, because the scroll view component is only
            // added on the first call.
            if (this._sv == null)
            {
                UIGrid uiGrid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
                this._sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
                // Cell width and height are copied from the existing grid, so the loop view lays
                // out rows with the same spacing as the designed grid.
                this._sv.ConfigScrollView(this.Item, ArrangeDirection.Vertical, uiGrid.cellWidth, uiGrid.cellHeight, 0, 1, false);
            }
        }

        public void Init()
        {
            // Without fight status there is no score to place, so the first configured group is
            // used instead.
            if(GuildWarNewManager.myFightStatus != null)
            {
                
                    uint score = GuildWarNewManager.myFightStatus.attackScore;
                    // Maps the player's attack score to the group that contains it, so the panel
                    // opens on the player's own tier.
                    _socreGroup = GuildWarRoleRankAwardDefined.GetInstance().GetSocreGroup(score);
            }
            else
            {
                _socreGroup = GuildWarRoleRankAwardDefined.GetInstance().scoreGroupList[0];
            }
            // The list and buttons are refreshed only after _socreGroup is settled, because the
            // button check compares against it.
            RefreshSv(_socreGroup);
            refreshUpRightBtnShow();
        }

        void RefreshSv(uint scoreGroup)
        {
            // This is the upper bound of the group. For group 100 with a max of 199, the label
            // reads 100-199; any max of 999999 or more reads 100-∞.
            uint max = GuildWarRoleRankAwardDefined.GetInstance().scoreGroup[scoreGroup];
            if (max >= 999999)
            {
                scoreGroupLabel.text = string.Format("{0}-{1}", scoreGroup, "∞");           
            }
            else
            {
                scoreGroupLabel.text = string.Format("{0}-{1}", scoreGroup, max);
            }

            List<GuildWarRoleRankAwardDefintion> groupList = GuildWarRoleRankAwardDefined.GetInstance().GetScoreGroupList((int)scoreGroup);
            var cacheList = new List<HotfixCurrencyLoopBaseInfo>();
            foreach (var item in groupList)
            {
                // Entries whose score text is "0" are skipped and never reach the list.
                if (item.score == "0")continue;
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                // Each row gets its own dictionary, and the row item reads the definition back
                // under the "info" key in its Init.
                info.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = item;
                cacheList.Add(info);
            }

            _sv.Init(cacheList);
        }

        public void refreshUpRightBtnShow()
        {
            List<uint> scoreGroups = GuildWarRoleRankAwardDefined.GetInstance().scoreGroupList;

            // With an ascending scoreGroupList, left is hidden on the lowest group and right on
            // the highest.
            leftBtn.SetActive(scoreGroups[0] != _socreGroup);
            rightBtn.SetActive(scoreGroups[scoreGroups.Count - 1] != _socreGroup);
        }

        public override void OnDestory()
        { }

        public override void OnEnable()
        {
            // Handlers are added here and removed in OnDisable, so repeated enable and disable
            // cycles do not stack duplicate subscriptions.
            UIEventListener.Get(leftBtn).onClick += OnClickLeftBtn;
            UIEventListener.Get(rightBtn).onClick += OnClickRightBtn;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(leftBtn).onClick -= OnClickLeftBtn;
            UIEventListener.Get(rightBtn).onClick -= OnClickRightBtn;
        }

        public override void Start()
        { }

        public void OnClickLeftBtn(GameObject btn)
        {
            var scoreGroups = GuildWarRoleRankAwardDefined.GetInstance().scoreGroupList;
            // Scans from the end for the first group below the current one. With groups 0,100,300
            // and current 300, this lands on 100. If no group is smaller, nothing changes.
            for (int i = scoreGroups.Count-1; i >=0 ; i--)
            {
                if(scoreGroups[i] < _socreGroup)
                {
                    _socreGroup = scoreGroups[i];
                    RefreshSv(_socreGroup);
                    refreshUpRightBtnShow();
                    return;
                }
            }
        }

        public void OnClickRightBtn(GameObject btn)
        {
            var scoreGroups = GuildWarRoleRankAwardDefined.GetInstance().scoreGroupList;
            // Scans from the start for the first group above the current one. With groups
            // 0,100,300 and current 0, it moves to 100. From the top group, nothing changes.
            for (int i = 0; i < scoreGroups.Count; i++)
            {
                if (scoreGroups[i] > _socreGroup)
                {
                    _socreGroup = scoreGroups[i];
                    RefreshSv(_socreGroup);
                    refreshUpRightBtnShow();
                    return;
                }
            }
        }

    }
}
