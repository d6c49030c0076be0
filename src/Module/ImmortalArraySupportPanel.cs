/*
 * Shows the overall support split between two camps and hosts one ImmortalArrayDetailGuessItem for
 * betting. Awake builds that item through a HotfixItem and creates the camp tab bar. Init selects
 * a tab, names the camps, draws the totals, and requests fresh data when the cache is missing or
 * more than 10 seconds old. Manager callbacks redraw the totals or reselect the tab. A tab change
 * reaches OnSelectCamp, which refreshes the guess item for the chosen camp.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Util;
using Dalnoro.Defined;

using Extension = hot.Extension;
using Object = System.Object;

using Qingame;
using Dalnoro.Hotfix;
using Dalnoro.App.TimeDate;

namespace Dalnoro.Module
{
    public class ImmortalArraySupportPanel : IGameHotFixPanelInterface
    {
        private TabBar campTabBar;
        private ImmortalArrayDetailGuessItem left;

        private UILabel totalSupportLabel;
        private UILabel leftSupportLabel;
        private UILabel rightSupportLabel;
        private UIProgressBar supportBar;
        private UILabel campName1,campName2;

        public override void Awake()
        {
            campName1= transform.Find("SupportGroup/Left/CampName").GetComponent<UILabel>();
            campName2 = transform.Find("SupportGroup/Left/CampName (1)").GetComponent<UILabel>();

            totalSupportLabel = transform.Find("SupportGroup/SupportTotalNum").GetComponent<UILabel>();
            leftSupportLabel = transform.Find("SupportGroup/SupportRatio/Left/Label").GetComponent<UILabel>();
            rightSupportLabel = transform.Find("SupportGroup/SupportRatio/Right/Label").GetComponent<UILabel>();
            supportBar = transform.Find("SupportGroup/SupportRatio").GetComponent<UIProgressBar>();

            // hotfixName is assigned before InitAwake; the created instance is then taken from
            // panel and kept as the guess item.
            var hotfixItem = transform.Find("SupportGroup/Left").AddComponent<HotfixItem>();
            hotfixItem.hotfixName = typeof(ImmortalArrayDetailGuessItem).Name;
            hotfixItem.InitAwake();
            left = hotfixItem.panel as ImmortalArrayDetailGuessItem;
            campTabBar = transform.Find("SupportGroup/Left/CampTab/TabBar").AddComponent<TabBar>();
            campTabBar.Initialize("Button", 1);
            campTabBar.SelectIndex = 0;

        }

        public override void Init(object obj = null,bool isResume = false)
        {
            // 已投注队伍
            if(ImmortalArrayDetailGuessItem.HasSupport())
            {
                // The tab follows the logged bet: 1 when it was for GetCamp(true), 2 otherwise.
                // With no bet, the panel defaults to 1.
                campTabBar.SelectIndex = (ImmortalArrayManager.data.supportLogs[0].camp == ImmortalArrayManager.GetCamp(true) ? 1 : 2);
            }
            else
            {
                campTabBar.SelectIndex = 1;
            }
            campName1.text = ImmortalArrayManager.GetCampName(ImmortalArrayManager.GetCamp(true));
            campName2.text = ImmortalArrayManager.GetCampName(ImmortalArrayManager.GetCamp(false));

            // Tab position 0 is labelled with GetCamp(true) and every other position with
            // GetCamp(false).
            for (var i = 0; i < campTabBar.items.Count; i++)
            {
                var label = campTabBar.items[i].target.transform.Find("Label").GetComponent<UILabel>();
                if (i == 0)
                {
                    label.text = ImmortalArrayManager.GetCampName(ImmortalArrayManager.GetCamp(true));
                }
                else
                {
                    label.text = ImmortalArrayManager.GetCampName(ImmortalArrayManager.GetCamp(false)); 
                }
            }
            RefreshSupporInfo();
            // 检测数据是否过期
            if (ImmortalArrayManager.data.supportInfo != null)
            {
                // Cached totals older than 10 seconds trigger only the all-support request. With
                // no cache at all, the player's own support info is requested as well.
                if (ImmortalArrayManager.data.supportInfo.cacheTime.AddSeconds(10) < TimeManager.GetServerLocalDateTime())
                {
                    ImmortalArrayManager.ReqAllSupportInfo();
                }
            }
            else
            {
                ImmortalArrayManager.ReqAllSupportInfo();
                ImmortalArrayManager.ReqSupportSelfInfo();
            }
        }

        private void RefreshSelfSupportInfo()
        {
            OnSelectCamp(campTabBar.SelectIndex);
        }

        /// <summary>
        /// The left side is whichever of number1 or number2 belongs to GetCamp(true). For example,
        /// left 30 and right 10 give a total of 40 and a ratio of 0.75, shown as 75% and 25%, with
        /// the bar at 0.75. A zero total would make the ratio undefined, so the labels show 0% and
        /// the bar sits at the centre, 0.5.
        /// </summary>
        private void RefreshSupporInfo()
        {
            var supportInfo = ImmortalArrayManager.data.supportInfo;
            if (supportInfo == null)
            {
                return;
            }

            long left = 0;
            long right = 0;
            if (ImmortalArrayManager.GetCamp(true) == 1)
            {
                left = supportInfo.number1;
                right = supportInfo.number2;
            }
            else
            {
                right = supportInfo.number1;
                left = supportInfo.number2;
            }

            long total = left + right;
            float ratio = left * 1.0f / total;
            bool isZero = total == 0;
            leftSupportLabel.text = string.Format("{0:0%}", isZero?0f:ratio);
            rightSupportLabel.text = string.Format("{0:0%}", isZero?0f:1-ratio);

            totalSupportLabel.text = total.ToString();
            supportBar.value = isZero?0.5f:ratio;
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            // Clearing the selection to -1 leaves the tab bar unselected until the next Init
            // assigns a tab again.
            campTabBar.OnSelectChanged -= OnSelectCamp;
            campTabBar.SelectIndex = -1;
            ImmortalArrayManager.OnReqSupport -= OnSupportSuccess;
            ImmortalArrayManager.OnReqSupportInfo -= OnSelfGroupSupportBack;
            ImmortalArrayManager.OnReqAllSupportInfo -= OnAllSupportInfoBack;
        }

        public override void OnEnable()
        {
            campTabBar.OnSelectChanged += OnSelectCamp;
            ImmortalArrayManager.OnReqSupport += OnSupportSuccess;
            ImmortalArrayManager.OnReqSupportInfo += OnSelfGroupSupportBack;
            ImmortalArrayManager.OnReqAllSupportInfo += OnAllSupportInfoBack;
        }

        public override void OnClose(GameObject button = null)
        {
            
        }

        public override void Start()
        {
            
        }

        /// <summary>
        /// Only the totals and a success tip are handled here; the guess item updates its own state
        /// through its own subscription.
        /// </summary>
        private void OnSupportSuccess(int fightGrroup,int num)
        {
            RefreshSupporInfo();
            UIManager.ShowFloatTips(LangDefined.GetText("支持成功!"));
        }

        private void OnAllSupportInfoBack()
        {
            RefreshSupporInfo();
        }

        /// <summary>
        /// The guess item is refreshed for the current tab first, then the tab is reselected from
        /// the support log by the same rule Init uses.
        /// </summary>
        private void OnSelfGroupSupportBack()
        {
            RefreshSelfSupportInfo();
            if (ImmortalArrayDetailGuessItem.HasSupport())
            {
                campTabBar.SelectIndex = (ImmortalArrayManager.data.supportLogs[0].camp == ImmortalArrayManager.GetCamp(true) ? 1 : 2);
            }
            else
            {
                campTabBar.SelectIndex = 1;
            }
        }

        /// <summary>
        /// Index 1 shows the camp from GetCamp(true); any other index shows the other camp.
        /// </summary>
        private void OnSelectCamp(int tabIndex)
        {
            if (tabIndex == 1)
            {
                left.Refresh(ImmortalArrayManager.GetCamp(true), campTabBar);
            }
            else
            {
                left.Refresh(ImmortalArrayManager.GetCamp(false), campTabBar);
            }
        }
    }
}
