/*
 * Renders one received team invitation in a recycled list: team name, member count out of 3, and
 * the inviting leader's head, level, title and honor. Init pulls the invite out of the list
 * entry's extended dictionary and RefreshUI draws it. The agree and ignore buttons, wired in
 * OnEnable and unwired in OnDisable, answer the invite through FriendTeamManager.
 */
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Loader;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Utils;
using Dalnoro.Module;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    internal class FriendTeamInviteItem : IGameHotFixLoopItemInterface
    {
        UILabel teamNameLabel;
        UILabel nameLabel;
        UILabel levelLabel;
        UILabel numLabel;
        PlayerHeadIcon playerHeadIcon;
        UnityEngine.GameObject playerHeadRoot;
        UnityEngine.Transform titleRoot;
        UnityEngine.Transform honorRoot;
        UnityEngine.GameObject agreeBtn;
        UnityEngine.GameObject ignoreBtn;
        UIPanel leaderPanel;

        FriendTeamInviteInfo info;

        public override void Awake()
        {
            teamNameLabel = gameObject.transform.Find("TeamNameLabel").GetComponent<UILabel>();
            nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            levelLabel = gameObject.transform.Find("Level/LevelLabel").GetComponent<UILabel>();
            numLabel = gameObject.transform.Find("NumberLabel").GetComponent<UILabel>();
            playerHeadRoot = gameObject.transform.Find("PlayerHead").gameObject;
            titleRoot = gameObject.transform.Find("Title");
            honorRoot = gameObject.transform.Find("Honor");
            agreeBtn = gameObject.transform.Find("AgreeBtn").gameObject;
            ignoreBtn = gameObject.transform.Find("IgnoreBtn").gameObject;
            leaderPanel = gameObject.transform.Find("Leader").GetComponent<UIPanel>();
        }

        public override void Init(object obj)
        {
            // The leader panel's order is updated each time the item is initialized, before the
            // new data is read.
            UIUtil.UpdatePanelOrder(leaderPanel, 1);
            var baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // If obj is not a HotfixCurrencyLoopBaseInfo, info is left unchanged and RefreshUI
            // shows whatever invite the item held before.
            if (baseInfo != null)
            {
                info = baseInfo.hotfixExtendedDict["Info"] as FriendTeamInviteInfo;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(agreeBtn).onClick -= OnClickAgreeBtn;
            UIEventListener.Get(ignoreBtn).onClick -= OnClickIgnoreBtn;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(agreeBtn).onClick += OnClickAgreeBtn;
            UIEventListener.Get(ignoreBtn).onClick += OnClickIgnoreBtn;
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {
            teamNameLabel.text = info.teamName;
            nameLabel.text = info.leaderInfo.Nickname;
            levelLabel.text = info.leaderInfo.Level.ToString();
            numLabel.text = string.Format("{0}/{1}", info.number, 3);
            // The head icon component is created once per item and reused on later refreshes.
            if (playerHeadIcon == null)
            {
                playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(playerHeadRoot);
            }
            playerHeadIcon.Init(info.leaderInfo.HeadImgId, info.leaderInfo.HeadBorder, string.Empty, 1);
            // A title or honor id of 0 or below hides that slot, so a recycled item does not keep
            // the previous leader's title or honor.
            if (info.leaderInfo.TitleId > 0)
            {
                UIUtil.AddTitle(titleRoot, info.leaderInfo.TitleId, false, 2);
            }
            else
            {
                UIUtil.HideTitle(titleRoot);
            }
            if (info.leaderInfo.HonorId > 0)
            {
                HotfixUIUtil.AddHonor(honorRoot, info.leaderInfo.HonorId, false, 2);
            }
            else
            {
                HotfixUIUtil.HideHonor(honorRoot);
            }
        }

        public override void Start()
        {

        }

        void OnClickAgreeBtn(UnityEngine.GameObject go)
        {
            // Checks run in order and each can stop the accept: the feature must be open, the
            // player must have a formation (otherwise a prompt to open the formation panel is
            // shown), and the invite must not have expired.
            if (!FriendTeamManager.IsOpen(true))
            {
                return;
            }
            if (!FriendTeamManager.HasFormation())
            {
                FriendTeamManager.ConfirmOpenFormationPanel();
                return;
            }
            // An invite expires InviteTimeLimit seconds after info.time, compared with server
            // time. Example: sent at 12:00:00 with a limit of 300 gives a deadline of 12:05:00;
            // clicking at 12:05:01 shows the expired tip and dispatches
            // FriendTeamRefreshInviteList instead of sending a request.
            if (info.time.AddSeconds(FriendTeamManager.InviteTimeLimit) < TimeManager.GetServerLocalDateTime())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("邀请已失效"), 1);
                HotfixEventUtil.DispatchEvent("FriendTeamRefreshInviteList", null);
                return;
            }
            FriendTeamManager.ReqAcceptInvite(info.id, true);
        }

        void OnClickIgnoreBtn(UnityEngine.GameObject go)
        {
            // Ignoring skips all the checks above and sends the same request with false.
            FriendTeamManager.ReqAcceptInvite(info.id, false);
        }
    }
}
