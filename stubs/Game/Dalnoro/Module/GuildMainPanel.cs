// Stand-in for the client's GuildMainPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing); RefreshUI, BaseAwake, AddRedPoint, ShowRedNotify, OnApplyClick, OnGuildUserCountChanged (no src job reaches them).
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

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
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
