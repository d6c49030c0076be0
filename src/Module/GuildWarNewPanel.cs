/*
 * Runs the guild war main screen: it builds six sub-panels as hotfix items and lays them out
 * according to the war status. Init refreshes the board, requests members and fight status
 * depending on the status, and in the Over status shows the result buttons and picks the log and
 * match sprites through RefreshFightPanel. After that, manager events drive updates: a fight
 * status reply re-runs that layout along with any deferred fort request, a fort list rebuilds the
 * fight panel, and a fort selection toggles the fort formation view and the player's formation
 * panel. Clicking the background clears the fort selection.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Guild;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewPanel : IGameHotFixPanelInterface
    {
        GuildWarNewBoardSubPanel _boardPanel;
        GuildWarNewUserListSubPanel _userListPanel;
        GuildWarNewFormationSubPanel _formationPanel;
        GuildWarNewFightSubPanel _fightPanel;
        GuildWarNewLogSubPanel _logPanel;
        GuildWarNewFormationPanel _fortFormationPanel;

        GameObject _helpButton;
        GameObject _awardButton;
        GameObject _statusButton;
        GameObject _rankButton;

        TextureMount _textureMount;
        /// <summary>
        /// Set when the war is Over but no positive match type is known at Init, so the fort
        /// request can be retried in OnFightStatus.
        /// </summary>
        bool _needRequestLater;
        GameObject _matchSprite;
        GameObject _luckySprite;
        GameObject _closeClickArena;

        public override void Awake()
        {
            maskClickClose = false;
            _textureMount = transform.GetComponent<TextureMount>();
            // Each sub-panel is made by adding a HotfixItem to its named child, initialising it
            // with the sub-panel's type name and casting the resulting panel to that type.
            _boardPanel = transform.Find("BoardPanel")
                .AddComponent<HotfixItem>()
                .InitWithHotfixName(typeof(GuildWarNewBoardSubPanel).Name)
                .panel as GuildWarNewBoardSubPanel;

            _userListPanel = transform.Find("UserListPanel")
                .AddComponent<HotfixItem>()
                .InitWithHotfixName(typeof(GuildWarNewUserListSubPanel).Name)
                .panel as GuildWarNewUserListSubPanel;

            _formationPanel = transform.Find("FormationPanel")
                .AddComponent<HotfixItem>()
                .InitWithHotfixName(typeof(GuildWarNewFormationSubPanel).Name)
                .panel as GuildWarNewFormationSubPanel;

            _fightPanel = transform.Find("FightPanel")
                .AddComponent<HotfixItem>()
                .InitWithHotfixName(typeof(GuildWarNewFightSubPanel).Name)
                .panel as GuildWarNewFightSubPanel;

            _logPanel = transform.Find("LogPanel")
                .AddComponent<HotfixItem>()
                .InitWithHotfixName(typeof(GuildWarNewLogSubPanel).Name)
                .panel as GuildWarNewLogSubPanel;

            _fortFormationPanel = transform.Find("GuildWarNewFormationPanel")
                .AddComponent<HotfixItem>()
                .InitWithHotfixName(typeof(GuildWarNewFormationPanel).Name)
                .panel as GuildWarNewFormationPanel;

            _helpButton = transform.Find("Title/HelpButton").gameObject;
            _awardButton = transform.Find("AwardButton").gameObject;
            _rankButton = transform.Find("RankButton").gameObject;
            _statusButton = transform.Find("StatusButton").gameObject;
            _luckySprite = transform.Find("LuckySprite").gameObject;
            _matchSprite = transform.Find("MatchSprite").gameObject;
            _closeClickArena = transform.Find("Bg").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            int status = GuildWarNewManager.GetStatus();
            // Records the master-click key and dispatches GuildWarMasterChange with 0 before
            // anything is shown.
            HotfixPlayerPrefsUtil.SetCLickOnceType("App.GuildWarMasterClick");
            NotifyManager.DispatchNotify(NotifyTypes.GuildWarMasterChange, 0);
            _boardPanel.RefreshUI();

            // Member data is requested only in the Fight, Action and Over statuses.
            if (status == GuildWarNewStatus.Fight ||
                status == GuildWarNewStatus.Action ||
                status == GuildWarNewStatus.Over)
            {
                GuildWarNewManager.RequestMember(true, -1, true);
            }

            // Both formation views are hidden on every Init; they open only through
            // OnShowFortFormation.
            _fortFormationPanel.gameObject.SetActive(false);
            _formationPanel.gameObject.SetActive(false);            
            // The fight panel is initialised with the texture mount whatever the status;
            // OnFortList does this again when forts arrive.
            _fightPanel.Init(_textureMount);

            // Fight status is requested only in Action and Over; its reply comes back through
            // OnFightStatus.
            if (status == GuildWarNewStatus.Action ||
                status == GuildWarNewStatus.Over)
            {
                GuildWarNewManager.RequestFightStatus();
            }

            if (status == GuildWarNewStatus.Over)
            {
                // Forts are requested only for a positive match type. Otherwise the request waits:
                // for example, type -1 at Init sets the flag, and a later fight status with type 3
                // sends RequestFort.
                if (GuildWarNewManager.currentMatchType > 0)
                {
                    GuildWarNewManager.RequestFort();
                }
                else
                {
                    _needRequestLater = true;
                }

                _rankButton.SetActive(true);
                _awardButton.SetActive(true);
                _statusButton.SetActive(true);
                RefreshFightPanel();
            }
            else
            {
                // Before Over, the user list takes the place of the log, the match sprites and the
                // result buttons.
                _luckySprite.SetActive(false);
                _matchSprite.SetActive(false);

                _userListPanel.gameObject.SetActive(true);
                // The user list receives the raw status so it can adapt to the current phase.
                _userListPanel.Init(status);

                _logPanel.gameObject.SetActive(false);

                _rankButton.SetActive(false);
                _awardButton.SetActive(false);
                _statusButton.SetActive(false);
            }
        }

        /// <summary>
        /// Lays out the Over view by match type. The user list and player formation are hidden, and
        /// the log is shown for every type except -1, -2 and 0, so -3 and positive types show it.
        /// The lucky sprite is shown for -1, the match sprite for 0, -2 and -3, and neither for
        /// positive types. Any other negative value leaves both sprites as they were.
        /// </summary>
        private void RefreshFightPanel()
        {
            _userListPanel.gameObject.SetActive(false);
            _formationPanel.gameObject.SetActive(false);

            if (GuildWarNewManager.currentMatchType == -1 ||
                GuildWarNewManager.currentMatchType == -2 ||
                GuildWarNewManager.currentMatchType == 0)
            {
                _logPanel.gameObject.SetActive(false);
            }
            else
            {
                _logPanel.gameObject.SetActive(true);
                _logPanel.Init();
            }

            if (GuildWarNewManager.currentMatchType == -1)
            {
                _matchSprite.SetActive(false);
                _luckySprite.SetActive(true);
            }
            else if (GuildWarNewManager.currentMatchType == 0 ||
                GuildWarNewManager.currentMatchType == -2 ||
                GuildWarNewManager.currentMatchType == -3)
            {
                _matchSprite.SetActive(true);
                _luckySprite.SetActive(false);
            }
            else if (GuildWarNewManager.currentMatchType > 0)
            {
                _matchSprite.SetActive(false);
                _luckySprite.SetActive(false);
            }
        }

        public override void OnClose(GameObject button = null)
        {}

        public override void OnDestory()
        {}

        public override void OnDisable()
        {
            // Removes exactly what OnEnable adds, including the background click handler.
            GuildWarNewManager.OnRequestMember -= OnRequestMember;
            GuildWarNewManager.OnRequestInfo -= OnRequestInfo;
            GuildWarNewManager.OnShowFortFormation -= OnShowFortFormation;
            GuildWarNewManager.OnFortList -= OnFortList;
            GuildWarNewManager.OnFightStatus -= OnFightStatus;

            UIEventListener.Get(_helpButton).onClick -= OnHelpButtonClick;
            UIEventListener.Get(_awardButton).onClick -= OnAwardButtonClick;
            UIEventListener.Get(_rankButton).onClick -= OnRankButtonClick;
            UIEventListener.Get(_statusButton).onClick -= OnStatusButtonClick;

            UIEventListener.Get(_closeClickArena).onClick -= OnClickMapClose;
        }

        public override void OnEnable()
        {
            GuildWarNewManager.OnRequestMember += OnRequestMember;
            GuildWarNewManager.OnRequestInfo += OnRequestInfo;
            GuildWarNewManager.OnShowFortFormation += OnShowFortFormation;
            GuildWarNewManager.OnFortList += OnFortList;
            GuildWarNewManager.OnFightStatus += OnFightStatus;

            UIEventListener.Get(_helpButton).onClick += OnHelpButtonClick;
            UIEventListener.Get(_awardButton).onClick += OnAwardButtonClick;
            UIEventListener.Get(_rankButton).onClick += OnRankButtonClick;
            UIEventListener.Get(_statusButton).onClick += OnStatusButtonClick;
            UIEventListener.Get(_closeClickArena).onClick += OnClickMapClose;
        }

        private void OnStatusButtonClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.GuildWarNewStatusPanel);
        }

        private void OnRankButtonClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.GuildWarNewRankPanel);
        }

        private void OnAwardButtonClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.GuildWarNewShowAwardPanel);
        }

        private void OnFightStatus()
        {
            // Fight status replies change the layout only while the war is Over. The deferred fort
            // request is sent if a positive match type is now known, and the flag is cleared
            // either way, so the retry happens at most once.
            if (GuildWarNewManager.GetStatus() == GuildWarNewStatus.Over)
            {
                RefreshFightPanel();
                if (_needRequestLater)
                {
                    if (GuildWarNewManager.currentMatchType > 0)
                    {
                        GuildWarNewManager.RequestFort();
                    }
                    _needRequestLater = false;
                }
            }
        }

        private void OnHelpButtonClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("GuildWarTip"));
        }

        private void OnFortList()
        {
            // A new fort list rebuilds the fight panel with the same texture mount.
            _fightPanel.Init(_textureMount);
        }

        private void OnShowFortFormation(GuildWarNewFortInfo info)
        {
            // A null fort, which OnClickMapClose dispatches, closes both formation views.
            if (info == null)
            {
                _formationPanel.gameObject.SetActive(false);
                _fortFormationPanel.gameObject.SetActive(false);
            }
            else
            {
                // A hidden view, or a fort that differs from the one shown, opens that fort's
                // formation. Choosing the fort that is already open closes both views, so repeated
                // clicks toggle.
                if (_fortFormationPanel.gameObject.activeSelf == false || _fortFormationPanel.Info != info)
                {
                    _fortFormationPanel.gameObject.SetActive(true);
                    _fortFormationPanel.Init(info);
                    // The player's own formation panel opens beside the fort only while the war is
                    // not Over.
                    if (GuildWarNewManager.GetStatus() != GuildWarNewStatus.Over)
                    {
                        _formationPanel.gameObject.SetActive(true);
                        _formationPanel.RefreshUI();
                    }
                    else
                    {
                        _formationPanel.gameObject.SetActive(false);
                    }
                }
                else
                {
                    _formationPanel.gameObject.SetActive(false);
                    _fortFormationPanel.gameObject.SetActive(false);
                }
            }
        }

        private void OnRequestInfo()
        {
            _boardPanel.RefreshUI();
        }

        private void OnRequestMember(bool isMy, int pos)
        {
        }

        public override void Start()
        { }

        private void OnClickMapClose(GameObject go)
        {
            // A background click dispatches a null fort, which routes through OnShowFortFormation
            // and closes the formation views.
            GuildWarNewManager.DispatchShowFortFormation(null);
        }
    }
}
