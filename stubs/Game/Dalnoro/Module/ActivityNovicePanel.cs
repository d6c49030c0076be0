// Stand-in for the client's ActivityNovicePanel: a UI panel; its parts are filled on Awake, Init keeps the activity; a tab chosen
// (OnSelectIndexChanged) shows that tab's group, made on first choice (CreateGroup), and hides the others.
// Left empty: CreateGroup (src's patch replaces it whole); RefreshModel (the unit model on screen: drawing).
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
            if (index >= 0 && !_dic.ContainsKey(index))
            {
                CreateGroup(index);
            }
            foreach (KeyValuePair<int, NoviceBaseGroup> pair in _dic)
            {
                pair.Value.gameObject.SetActive(pair.Key == index);
            }
        }

        public void RefreshModel(uint resId)
        {
        }

        public static Action<ActivityNoviceDefinition> ActivityNoviceRefreshInfoEvent;
    }
}
