/*
 * Shows one bracket pairing of two players, an optional winner slot and each side's share of
 * supporters. Awake caches the child nodes once. Init first resets everything through SetDefault,
 * then fills the heads and names from a TopArenaChampionGroupInfo and asks the arena handler for
 * support data, at most once per fight group. The handler's events, subscribed in OnEnable and
 * removed in OnDisable, call RefreshSupportInfo so the percentages and support marks follow the
 * handler's cached data.
 */
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TopArenaMatchProcessFightGroup : IGameHotFixItemInterface
    {
        public GameObject likeItemPrefab;

        private Transform player1;

        private Transform player2;

        /// <summary>
        /// Optional slot; when the prefab has no "Win" child, every winner field stays null and all
        /// winner code is skipped through null checks.
        /// </summary>
        private Transform winner;

        private Transform line1;

        private Transform defaultIcon1;

        private PlayerHeadIcon headIcon1;

        private GameObject suppoted1;

        private GameObject supportBg1;

        private UILabel supportNumLabel1;

        private UILabel nicknameLabel1;

        private UILabel runnerUp1;

        private Transform line2;

        private Transform defaultIcon2;

        private PlayerHeadIcon headIcon2;

        private GameObject suppoted2;

        private GameObject supportBg2;

        private UILabel supportNumLabel2;

        private UILabel nicknameLabel2;

        private UILabel runnerUp2;

        private Transform winnerDefaultIcon;

        private PlayerHeadIcon winnerHeadIcon;

        private UILabel winnerNicknameLabel;

        private Transform battleLine;

        /// <summary>
        /// Null until Init runs, and stays null if Init is given null; the event handlers and click
        /// handlers check it before use.
        /// </summary>
        private TopArenaChampionGroupInfo Info;

        private GameObject clickBtn;

        /// <summary>
        /// Fight group whose support info was last requested; -1 means none, so the first Init
        /// always sends a request.
        /// </summary>
        private int lastReqFightGroup = -1;

        public override void Awake()
        {
            // Player1, Player2 and their DefaultIcon, Panel/Supported, SupportNumLabel and Texture
            // children are dereferenced without checks and must exist, while lines, labels, winner
            // and Bg are optional.
            player1 = base.transform.Find("Player1");
            player2 = base.transform.Find("Player2");
            winner = base.transform.Find("Win");
            line1 = base.transform.Find("Line1/Line");
            line2 = base.transform.Find("Line2/Line");
            battleLine = base.transform.Find("BattleLine");
            defaultIcon1 = player1.Find("DefaultIcon");
            defaultIcon2 = player2.Find("DefaultIcon");
            suppoted1 = player1.Find("Panel/Supported").gameObject;
            supportNumLabel1 = player1.Find("SupportNumLabel").GetComponent<UILabel>();
            supportBg1 = player1.Find("Texture").gameObject;
            // Moving the background under the percentage label means hiding the label also hides
            // the background, since a Unity child is inactive when its parent is.
            supportBg1.transform.SetParent(supportNumLabel1.transform);
            Transform transform = player1.Find("NicknameLabel");
            if (transform != null)
            {
                nicknameLabel1 = transform.GetComponent<UILabel>();
            }

            transform = base.transform.Find("RunnerUp1");
            if (transform != null)
            {
                runnerUp1 = transform.GetComponent<UILabel>();
            }
            
            suppoted2 = player2.Find("Panel/Supported").gameObject;
            supportNumLabel2 = player2.Find("SupportNumLabel").GetComponent<UILabel>();
            supportBg2 = player2.Find("Texture").gameObject;
            supportBg2.transform.SetParent(supportNumLabel2.transform);
            transform = player2.Find("NicknameLabel");
            if (transform != null)
            {
                nicknameLabel2 = transform.GetComponent<UILabel>();
            }

            transform = base.transform.Find("RunnerUp2");
            if (transform != null)
            {
                runnerUp2 = transform.GetComponent<UILabel>();
            }
            
            player1.Find("Panel").GetComponent<UIPanel>().addOrder = 3;
            player2.Find("Panel").GetComponent<UIPanel>().addOrder = 3;
            player1.GetComponent<BoxCollider>().enabled = false;
            player2.GetComponent<BoxCollider>().enabled = false;
            // Head icons are added at runtime as components on the player nodes, with their own
            // click handling turned off.
            headIcon1 = AssetManager.AddUIComponent<PlayerHeadIcon>(player1);
            headIcon1.clickEnabled = false;
            headIcon2 = AssetManager.AddUIComponent<PlayerHeadIcon>(player2);
            headIcon2.clickEnabled = false;
            if (winner != null)
            {
                winnerDefaultIcon = winner.Find("DefaultIcon");
                winnerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(winner);
                winnerHeadIcon.clickEnabled = false;
                transform = winner.Find("DefaultIcon/NicknameLabel");
                if (transform != null)
                {
                    winnerNicknameLabel = transform.GetComponent<UILabel>();
                }
            }

            transform = base.transform.Find("Bg");
            if (transform != null)
            {
                clickBtn = transform.gameObject;
            }
        }

        public void Init(TopArenaChampionGroupInfo groupInfo)
        {
            // Info is stored before the reset so a reused item drops the previous group's heads,
            // names and results; a null group leaves only the placeholder icons.
            Info = groupInfo;
            SetDefault();
            if (groupInfo != null)
            {
                // Example: Init(group 5) twice sends one request, and a later Init(group 7) sends
                // another because the stored group differs.
                if (lastReqFightGroup != Info.FightGroup)
                {
                    HotfixArenaManager.topArenaHandler.ReqFightGroupSupportInfo(Info.FightGroup);
                    lastReqFightGroup = Info.FightGroup;
                }

                defaultIcon1.gameObject.SetActive(value: false);
                defaultIcon2.gameObject.SetActive(value: false);
                headIcon1.gameObject.SetActive(value: true);
                headIcon2.gameObject.SetActive(value: true);
                headIcon1.SetSize(100, 100);
                headIcon2.SetSize(100, 100);
                headIcon1.Init(groupInfo.first.HeadImgId, groupInfo.first.HeadBorderId, groupInfo.first.HeadPath);
                headIcon1.levelLabel = groupInfo.first.Level.ToString();
                headIcon2.Init(groupInfo.second.HeadImgId, groupInfo.second.HeadBorderId, groupInfo.second.HeadPath);
                headIcon2.levelLabel = groupInfo.second.Level.ToString();
                if (nicknameLabel1 != null)
                {
                    nicknameLabel1.text = Info.first.Nickname;
                }

                if (nicknameLabel2 != null)
                {
                    nicknameLabel2.text = Info.second.Nickname;
                }

                // The result visuals are applied only when the match state is 3; for any other
                // state the defaults from SetDefault stay.
                int matchState = TopArenaUtil.GetMatchState(groupInfo.Time);

                if (matchState == 3)
                {
                    if (winnerHeadIcon != null)
                    {
                        winnerHeadIcon.gameObject.SetActive(value: true);
                        winnerHeadIcon.Init(groupInfo.Winner.HeadImgId, groupInfo.Winner.HeadBorderId,
                            groupInfo.Winner.HeadPath);
                        winnerHeadIcon.SetSize(100, 100);
                    }

                    // Each side is driven by its own IsWin flag: if first.IsWin is true, head 1
                    // stays in colour with line1 shown, and head 2 turns gray with runnerUp2
                    // shown.
                    headIcon1.SetGray(!groupInfo.first.IsWin);
                    headIcon2.SetGray(!groupInfo.second.IsWin);
                    line1?.gameObject.SetActive(groupInfo.first.IsWin);
                    line2?.gameObject.SetActive(groupInfo.second.IsWin);
                    runnerUp1?.gameObject.SetActive(!groupInfo.first.IsWin);
                    runnerUp2?.gameObject.SetActive(!groupInfo.second.IsWin);
                    winnerDefaultIcon?.gameObject.SetActive(value: false);
                    if (winnerNicknameLabel != null)
                    {
                        winnerNicknameLabel.text = groupInfo.Winner.Nickname;
                    }
                }

                // Support is drawn from whatever the handler has cached now; when the requested
                // data arrives, OnFightGroupSupportBack draws it again.
                RefreshSupportInfo();
            }
        }

        /// <summary>
        /// Puts every visual back to the empty pairing state: placeholders shown, head icons hidden
        /// and ungrayed, texts cleared, lines, runner-up labels, support marks and percentage
        /// labels hidden.
        /// </summary>
        private void SetDefault()
        {
            line1?.gameObject.SetActive(value: false);
            line2?.gameObject.SetActive(value: false);
            winnerHeadIcon?.SetGray(gray: false);
            winnerHeadIcon?.gameObject.SetActive(value: false);
            winnerDefaultIcon?.gameObject.SetActive(value: true);
            battleLine?.gameObject.SetActive(value: true);
            defaultIcon1.gameObject.SetActive(value: true);
            defaultIcon2.gameObject.SetActive(value: true);
            headIcon1.gameObject.SetActive(value: false);
            headIcon2.gameObject.SetActive(value: false);
            headIcon1.SetGray(gray: false);
            headIcon2.SetGray(gray: false);
            if (nicknameLabel1 != null)
            {
                nicknameLabel1.text = string.Empty;
            }

            if (nicknameLabel2 != null)
            {
                nicknameLabel2.text = string.Empty;
            }

            if (winnerNicknameLabel != null)
            {
                winnerNicknameLabel.text = string.Empty;
            }

            // The "0%" custom format turns 0 into "0%"; these texts stay hidden until
            // RefreshSupportInfo activates the labels.
            supportNumLabel1.text = $"{(0):0%}";
            supportNumLabel2.text = $"{(0):0%}";
            suppoted1.SetActive(value: false);
            suppoted2.SetActive(value: false);
            runnerUp1?.gameObject.SetActive(false);
            runnerUp2?.gameObject.SetActive(false);
            supportNumLabel1?.gameObject.SetActive(false);
            supportNumLabel2?.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows nothing for states 0 and 1 and shows the marks and percentages for states 2 and 3;
        /// any other state value leaves the labels untouched.
        /// </summary>
        private void RefreshSupportInfo()
        {
            if (Info == null)
            {
                return;
            }

            int matchState = TopArenaUtil.GetMatchState(Info.Time);
            if (matchState == 0 || matchState == 1)
            {
                suppoted1.SetActive(value: false);
                suppoted2.SetActive(value: false);
                supportNumLabel1.gameObject.SetActive(value: false);
                supportNumLabel2.gameObject.SetActive(value: false);
                return;
            }

            if (matchState == 2 || matchState == 3)
            {
                // When the handler holds no support record for this group, the Supported marks
                // keep their current state, which is hidden after SetDefault.
                if (HotfixArenaManager.topArenaHandler.HasSupport(Info.FightGroup, out var support))
                {
                    // Only one mark is shown: a match on the first player's id marks side 1, and
                    // any other id marks side 2.
                    bool supportsFirst = support.UserId == Info.first.UserId;
                    suppoted1.SetActive(supportsFirst);
                    suppoted2.SetActive(!supportsFirst);
                }

                int supportNum =
                    HotfixArenaManager.topArenaHandler.GetSupportNum(Info.FightGroup, Info.first.UserId);
                int supportNum2 =
                    HotfixArenaManager.topArenaHandler.GetSupportNum(Info.FightGroup, Info.second.UserId);
                // If neither side has supporters the total is zero and the division gives NaN. The
                // noSupport below makes both labels show 0% in that case.
                int supportTotal = supportNum + supportNum2;
                // Example: 3 and 1 supporters give total 4 and firstShare 0.75, shown as "75%" and
                // "25%"; 1 and 2 give 0.333 and 0.667, rounded by the format to "33%" and "67%".
                float firstShare = (float)supportNum / (float)supportTotal;
                bool noSupport = supportTotal == 0;
                supportNumLabel1.gameObject.SetActive(value: true);
                supportNumLabel2.gameObject.SetActive(value: true);
                supportNumLabel1.text = $"{(!noSupport ? firstShare : 0f):0%}";
                // The second share is taken as the remainder of the first, so the two values
                // always add to 1 before rounding.
                supportNumLabel2.text = $"{(!noSupport ? 1f - firstShare : 0f):0%}";
            }
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Removes every handler added in OnEnable, so a disabled item no longer reacts to arena
        /// handler events or clicks; the head icons are also taken off TipsManager.
        /// </summary>
        public override void OnDisable()
        {
            TipsManager.UnRegister(headIcon1.gameObject);
            TipsManager.UnRegister(headIcon2.gameObject);
            if (winnerHeadIcon != null)
            {
                TipsManager.UnRegister(winnerHeadIcon.gameObject);
            }

            UIEventListener.Get(player1).onClick -= OnClickPlayer;
            UIEventListener.Get(player2).onClick -= OnClickPlayer;
            if (clickBtn != null)
            {
                UIEventListener.Get(clickBtn).onClick -= OnClickItem;
            }

            HotfixArenaManager.topArenaHandler.OnSupportSuccess -= OnSupportSuccess;
            HotfixArenaManager.topArenaHandler.OnFightGroupSupportBack -= OnFightGroupSupportBack;
            HotfixArenaManager.topArenaHandler.OnSupportRecordBack -= OnSupportRecordBack;
        }

        /// <summary>
        /// Subscriptions here are paired with the removals in OnDisable, so repeated enable and
        /// disable cycles do not stack duplicate handlers.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(player1).onClick += OnClickPlayer;
            UIEventListener.Get(player2).onClick += OnClickPlayer;
            if (clickBtn != null)
            {
                UIEventListener.Get(clickBtn).onClick += OnClickItem;
            }

            HotfixArenaManager.topArenaHandler.OnFightGroupSupportBack += OnFightGroupSupportBack;
            HotfixArenaManager.topArenaHandler.OnSupportSuccess += OnSupportSuccess;
            HotfixArenaManager.topArenaHandler.OnSupportRecordBack += OnSupportRecordBack;
        }

        public override void Start()
        {
            
        }

        /// <summary>
        /// The handler raises this for every fight group, so only a response for this item's group
        /// triggers a refresh.
        /// </summary>
        private void OnFightGroupSupportBack(TopArenaFightGroupSupportInfo info)
        {
            if (info != null && Info != null && info.FightGroup == Info.FightGroup)
            {
                RefreshSupportInfo();
            }
        }

        /// <summary>
        /// Clearing the stored group means the next Init for the same group requests support info
        /// again instead of reusing the earlier request.
        /// </summary>
        private void OnSupportSuccess(int fightGroup, uint userid, int supportNum)
        {
            if (lastReqFightGroup == fightGroup)
            {
                lastReqFightGroup = -1;
            }

            if (Info != null && fightGroup == Info.FightGroup)
            {
                RefreshSupportInfo();
            }
        }

        /// <summary>
        /// The record list itself is not read; any arrival simply redraws from the handler's
        /// current data.
        /// </summary>
        private void OnSupportRecordBack(global::System.Collections.Generic.List<TopArenaSupportRecordInfo> list)
        {
            RefreshSupportInfo();
        }

        /// <summary>
        /// Opens the matches panel for this pairing; the click does nothing before Init has
        /// supplied a group.
        /// </summary>
        private void OnClickItem(GameObject go)
        {
            if (Info != null)
            {
                UIManager.ShowModule(HotfixUIModuleName.TopArenaMatchesPanel, Info);
            }
        }

        /// <summary>
        /// Only in match state 1 does a click give feedback, a localized float tip; in every other
        /// state the click is ignored.
        /// </summary>
        private void OnClickPlayer(GameObject go)
        {
            if (Info != null && TopArenaUtil.GetMatchState(Info.Time) == 1)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("准备期无法查看阵容!"));
            }
        }
    }
}
