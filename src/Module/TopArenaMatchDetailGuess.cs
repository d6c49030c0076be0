/*
 * Shows the support panel for one group: an item panel for each player, the support counts, two
 * percentage labels and a ratio bar. Awake attaches a HotfixItem to the Left and Right children
 * and keeps their panels. Init binds those panels to Info.first and Info.second. While enabled, it
 * listens for the arena handler's support events and refreshes only when an event's FightGroup
 * matches this group's. Init must run before any event arrives, because both handlers read Info.
 */
using UnityEngine;

using Dalnoro.Defined;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Arena;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TopArenaMatchDetailGuess : IGameHotFixItemInterface
    {
        TopArenaChampionGroupInfo Info;

        private TopArenaMatchDetailGuessItem left;
        private TopArenaMatchDetailGuessItem right;
        UILabel totalSupportLabel;
        UILabel leftSupportLabel;
        UILabel rightSupportLabel;
        UIProgressBar supportBar;
        public override void Awake()
        {
            totalSupportLabel = transform.Find("TotalSupport/Label").GetComponent<UILabel>();
            leftSupportLabel = transform.Find("SupportRatio/Left/Label").GetComponent<UILabel>();
            rightSupportLabel = transform.Find("SupportRatio/Right/Label").GetComponent<UILabel>();
            supportBar = transform.Find("SupportRatio").GetComponent<UIProgressBar>();

            // The hotfix name must be set before InitAwake so that the item builds the right panel
            // type, which is then read back through hfItem.panel.
            HotfixItem hfItem = transform.Find("Left").AddComponent<HotfixItem>();
            hfItem.hotfixName = typeof(TopArenaMatchDetailGuessItem).Name;
            hfItem.InitAwake();
            left = hfItem.panel as TopArenaMatchDetailGuessItem;
            hfItem = transform.Find("Right").AddComponent<HotfixItem>();
            hfItem.hotfixName = typeof(TopArenaMatchDetailGuessItem).Name;
            hfItem.InitAwake();
            right = hfItem.panel as TopArenaMatchDetailGuessItem;
        }
        /// <summary>
        /// Init fills the ratio labels, and they refresh again when a support event for
        /// this group arrives.
        /// </summary>
        public void Init(TopArenaChampionGroupInfo info)
        {
            Info = info;
            left.Init(info.first);
            right.Init(info.second);
            RefreshSupporInfo();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            HotfixArenaManager.topArenaHandler.OnSupportSuccess -= OnSupportSuccess;
            HotfixArenaManager.topArenaHandler.OnFightGroupSupportBack -= OnFightGroupSupportBack;
        }

        public override void OnEnable()
        {
            HotfixArenaManager.topArenaHandler.OnSupportSuccess += OnSupportSuccess;
            HotfixArenaManager.topArenaHandler.OnFightGroupSupportBack += OnFightGroupSupportBack;
        }
        public override void Start()
        {
        }
        /// <summary>
        /// Ignores support for other groups. For this group, it recomputes the ratios and shows a
        /// short success tip.
        /// </summary>
        private void OnSupportSuccess(int fightGrroup, uint user, int num)
        {
            if (fightGrroup == Info.FightGroup)
            {
                RefreshSupporInfo();
                UIManager.ShowFloatTips(LangDefined.GetText("支持成功!"), 1f);
            }
        }
        /// <summary>
        /// Besides the ratios, it also refreshes both item panels so their own displays match the
        /// returned support data.
        /// </summary>
        void OnFightGroupSupportBack(TopArenaFightGroupSupportInfo info)
        {
            if (info.FightGroup == Info.FightGroup)
            {
                RefreshSupporInfo();
                left.RefreshUI();
                right.RefreshUI();
            }
        }
        /// <summary>
        /// Example: 3 supports for first and 1 for second give a total of 4 and a ratio of 0.75, so
        /// the labels show 75% and 25% and the bar sits at 0.75. With no supports, 0/0 float
        /// division gives NaN, so isNull swaps in 0% on both labels and centres the bar at 0.5.
        /// </summary>
        private void RefreshSupporInfo()
        {
            int leftTime = HotfixArenaManager.topArenaHandler.GetSupportNum(Info.FightGroup, Info.first.UserId);
            int rightTime = HotfixArenaManager.topArenaHandler.GetSupportNum(Info.FightGroup, Info.second.UserId);
            int totalTimes = leftTime + rightTime;
            float ratio = (float)leftTime / (float)totalTimes;
            bool isNull = totalTimes == 0;
            leftSupportLabel.text = string.Format("{0:0%}", isNull ? 0 : ratio);
            rightSupportLabel.text = string.Format("{0:0%}", isNull ? 0 : (1 - ratio));
            totalSupportLabel.text = totalTimes.ToString();
            supportBar.value = isNull?0.5f: ratio;
        }
    }
}
