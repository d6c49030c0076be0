// Stand-in for the client's GuildMainPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// The guild screen: without a guild it shows its join and create groups; with one, its member group, and its set group
// in the management view (opened with true). The groups' names (_memberGroup, _setGroup, _joinGroup, _createGroup) are the
// stand-in's own.
// Left empty: RefreshUI, BaseAwake, AddRedPoint, ShowRedNotify, OnApplyClick, OnGuildUserCountChanged (no src job
// reaches them).
using System.Collections.Generic;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildMainPanel : BasePanel
    {
        private GuildInfo _info;
        private GameObject _applyBtn;
        private UILabel _nameLabel;
        private UIInput _input;
        private GameObject _noSearchedSign;
        private List<GuildInfo> _infoList;
        private UILabel _timeLabel;
        private UILabel _messageLabel;
        private TabBar _tabContainer;
        private GameObject _memberButton;
        private GameObject _closeButton;
        private UIDynamicLoader _bgLoader;
        private GuildInfoGroup _infoGroup;
        private UIGrid _buttonGrid;
        private ToggleButton _signInButton;
        private GameObject _eliteActionButton;
        private GameObject _storeButton;
        private GameObject _helpButton;
        private PreviewLoad _bgLoad;
        private GuildMemberGroup _memberGroup;
        private GuildSetGroup _setGroup;
        private GuildJoinGroup _joinGroup;
        private GuildCreateGroup _createGroup;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            bool inGuild = GuildManager.currentGuildInfo != null;
            _memberGroup.gameObject.SetActive(inGuild);
            _setGroup.gameObject.SetActive(inGuild && obj is bool && (bool)obj);
            _joinGroup.gameObject.SetActive(!inGuild);
            _createGroup.gameObject.SetActive(!inGuild);
            if (!inGuild)
            {
                _joinGroup.Init(false);
                _createGroup.Init();
            }
        }

        private void RefreshUI()
        {
        }

        private void BaseAwake()
        {
        }

        private void AddRedPoint(object arg0, object arg1, int arg2, object arg3)
        {
        }

        private void ShowRedNotify(object arg0, object arg1, string arg2, object arg3, object arg4)
        {
        }

        private void OnApplyClick()
        {
        }

        private void OnGuildUserCountChanged(int arg0)
        {
        }
    }
}
