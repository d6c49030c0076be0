// Stand-in for the client's ActivityTabItem: an activity's tab, holding the activity it opens; its parts are filled on Awake, and
// Init shows the activity's flags (ShowActivityFlag).
// Left empty: ShowActivityFlag (drawing of the tab's flags).
using System;
using System.Collections.Generic;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Module;
using Qingame;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class ActivityTabItem : MonoBehaviour
    {
        private Transform _flagGroup;
        private Dictionary<int, GameObject> _flagDict;

        public ActivityInfo Info;
        public int notifyType;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(ActivityInfo info)
        {
            Info = info;
            ShowActivityFlag();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ShowActivityFlag()
        {
        }
    }
}
