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
        }

        public void Init(GuildResearchLevelInfo levelInfo)
        {
            info = levelInfo;
            currentLevel = levelInfo != null ? levelInfo.level : 0;
        }

        public void SetGray(bool isSet)
        {
            _gray = isSet;
        }
    }
}
