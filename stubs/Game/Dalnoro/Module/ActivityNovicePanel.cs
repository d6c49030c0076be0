// Stand-in for the client's ActivityNovicePanel: a UI panel; its parts are filled on Awake, Init keeps the activity, and its patched methods have plain bodies.
using System.Collections.Generic;
using System;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityNovicePanel : BasePanel
    {
        private UIPanel _infoGroup;
        private UILabel _nameLabel;
        private UIModelView _modelView;
        private ActivityInfo _activityInfo;
        private Dictionary<int, NoviceBaseGroup> _dic;
        private PrefabMount _mount;
        private uint _currentModelId;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void CreateGroup(int index)
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _activityInfo = obj as ActivityInfo;
        }

        public void OnSelectIndexChanged(int index)
        {
        }

        public void RefreshModel(uint resId)
        {
        }

        public static Action<ActivityNoviceDefinition> ActivityNoviceRefreshInfoEvent;
    }
}
