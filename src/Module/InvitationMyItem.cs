/*
 * Shows the current user's invitation card: nickname, level, role id, head icon, title, honor and
 * invitation code, with buttons to copy the code or share it to chat. Awake caches the child
 * widgets, and Init fills them and starts a once-a-second tick that counts down the share cooldown
 * measured from HotChatManager.codeTime. OnEnable and OnDisable add and remove the click handlers
 * and the OnChatSpecialSend subscription as a pair. That event restarts the countdown after a
 * share. The tick stops when the cooldown runs out, and on disable or destroy.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Invitation;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Chat;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class InvitationMyItem : IGameHotFixItemInterface
    {
        UILabel _nameLabel;
        UILabel _idLabel;
        PlayerHeadIcon _head;
        UILabel _levelLabel;
        UILabel _codeLabel;
        private GameObject _copyButton;
        /// <summary>
        /// Kept as a UIWidget so it can be greyed while the cooldown runs; its CdLabel child shows
        /// either the seconds left or the share text.
        /// </summary>
        private UIWidget _chatButton;
        private UILabel _chatCdLabel;

        Transform _titleShow;
        Transform _honorShow;

        public override void Awake()
        {
            // Each path must exist under this transform, otherwise the chained GetComponent call
            // fails; Init relies on all of these being set.
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _codeLabel = transform.Find("CodeLabel").GetComponent<UILabel>();

            _copyButton = transform.Find("CopyButton").gameObject;

            _idLabel = transform.Find("IdLabel").GetComponent<UILabel>();
            _titleShow = transform.Find("TitleShowExtend");
            _honorShow = transform.Find("HonorShowExtend");

            _chatButton = transform.Find("ChatButton").GetComponent<UIWidget>();
            _chatCdLabel = _chatButton.transform.Find("CdLabel").GetComponent<UILabel>();
        }

        public void Init()
        {
            // The head icon component is added once and reused by later Init calls.
            if (_head == null)
            {
                _head = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Head").gameObject);
            }

            _nameLabel.text = UserManager.nickname;
            _levelLabel.text = "Lv:" + UserManager.level;
            _idLabel.text = UserManager.roleId.ToString();
            // With no code yet, the label shows the level needed to get one, and both buttons are
            // hidden because there is nothing to copy or share.
            if (string.IsNullOrEmpty(InvitationManager.code)) {
                _codeLabel.text = string.Format(LangDefined.GetText("{0}级生成邀请码"),HotProjectDefined.invitationLevel);
                _copyButton.SetActive(false);
                _chatButton.gameObject.SetActive(false);
            } else {
                _codeLabel.text = InvitationManager.code;
                _copyButton.SetActive(true);
                _chatButton.gameObject.SetActive(true);
            }

            _head.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath);

            UIUtil.AddTitle(_titleShow, HotfixUserManager.titleId, false, 2, TitleMonoState.Suit);
            HotfixUIUtil.AddHonor(_honorShow, HotfixUserManager.honorId, false, 2, TitleMonoState.Suit);

            // Removing before adding keeps repeated Init calls from stacking the same callback;
            // the direct RefreshCd call makes the label correct before the first tick.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            RefreshCd();
        }

        private void SecondsInvoke() {
            RefreshCd();
        }


        private void RefreshCd() {
            // Elapsed whole seconds since the code was last shared, on the server clock,
            // subtracted from the cooldown. Example: chatShareCd 60 and elapsed 45 give leftTime
            // 15, so the button is grey and shows the formatted 15 seconds; elapsed 61 gives -1,
            // so ticking stops and the share text returns.
            var cd = (int)(TimeManager.GetServerLocalDateTime() - HotChatManager.codeTime).TotalSeconds;
            var leftTime = HotProjectDefined.chatShareCd - cd;

            // At exactly zero the button stays grey and clears on the next tick. Once the
            // countdown is stopped, only Init or OnChatSpecialSend start it again.
            if (leftTime < 0) {
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                _chatButton.SetGray(false);
                _chatCdLabel.text = LangDefined.GetText("分享");
            } else {
                _chatButton.SetGray(true);
                _chatCdLabel.text = TimeUtil.Format((uint)leftTime);
            }
        }

        /// <summary>
        /// Checks the cooldown again instead of trusting the grey state, so a click during the
        /// cooldown or with no code sends nothing.
        /// </summary>
        void OnChatClick(GameObject go) {
            if (!string.IsNullOrEmpty(InvitationManager.code)) {
                var result = (TimeManager.GetServerLocalDateTime() - HotChatManager.codeTime).TotalSeconds;
                if (result > HotProjectDefined.chatShareCd) {
                    ChatManager.SendChatMessage(InvitationManager.code, ChatType.ShareInvitationPeopleCode);
                }
            }
        }

        /// <summary>
        /// Copies only when a code exists, then shows a one-second tip.
        /// </summary>
        void OnCopyClick(GameObject go) {
            if (!string.IsNullOrEmpty(InvitationManager.code)) {
                Channel.ChannelManager.CopyToClipboard(InvitationManager.code);
                UIManager.ShowFloatTips(LangDefined.GetText("复制完成"), 1f);
            }
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        /// <summary>
        /// Undoes everything OnEnable registered, plus the tick, so repeated enable and disable
        /// cycles do not pile up handlers.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_copyButton).onClick -= OnCopyClick;
            UIEventListener.Get(_chatButton.gameObject).onClick -= OnChatClick;
            HotChatManager.OnChatSpecialSend -= OnChatSpecialSend;
        }

        public override void OnEnable()
        {
            UIEventListener.Get (_copyButton).onClick += OnCopyClick;
            UIEventListener.Get(_chatButton.gameObject).onClick += OnChatClick;
            HotChatManager.OnChatSpecialSend += OnChatSpecialSend;
        }

        /// <summary>
        /// The uint argument is not used. The countdown is restarted here because RefreshCd removes
        /// the tick once a cooldown has ended.
        /// </summary>
        private void OnChatSpecialSend(uint obj) {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            RefreshCd();

            UIManager.ShowFloatTips(LangDefined.GetText("成功分享至全服频道"), 1f);
        }

        public override void Start()
        {

        }
    }
}
