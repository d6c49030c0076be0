// Stand-in for the client's GuildResearchItem: the view of one guild research level.
using System;
using System.Collections.Generic;
using Dalnoro.App.Guild;
using Dalnoro.Defined;
using Dalnoro.Mount;
using UnityEngine;
using wxb;

namespace Dalnoro.App.UI
{
    public class GuildResearchItem : MonoBehaviour
    {
        private UITexture _icon;
        private ToggleButton _open;
        private GuildResearchLevelInfo _info;

        public GuildResearchLevelInfo info;
        public uint currentLevel;
        private bool _gray;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(GuildResearchLevelInfo levelInfo)
        {
            _info = levelInfo;
            RefreshUI();
        }

        private void RefreshUI()
        {
            info = _info;
            currentLevel = _info != null ? _info.level : 0;
        }

        public void SetGray(bool isSet)
        {
            _gray = isSet;
        }
    }
}
