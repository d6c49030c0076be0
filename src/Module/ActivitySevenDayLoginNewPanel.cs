/*
 * Hosts the seven-day login group. Awake sets the mask alpha and attaches a
 * HotfixActivityUsualPanel to the ActivitySevenDayLoginNewGroup child, and Init forwards an
 * ActivityInfo argument to it. Any other argument, null included, leaves the group as it was.
 */
using Qingame;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    class ActivitySevenDayLoginNewPanel : IGameHotFixPanelInterface
    {
        ActivityInfo _activityInfo;
        HotfixActivityUsualPanel _newGroup;

        public override void Awake()
        {
            maskAlpha = 0.95f;

            // The group child is driven through this wrapper, and Init passes the activity to it.
            var select0 = transform.Find("ActivitySevenDayLoginNewGroup").AddComponent<HotfixActivityUsualPanel>();
            _newGroup = select0;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj != null && obj is ActivityInfo)
            {
                _activityInfo = obj as ActivityInfo;
                _newGroup.Init(_activityInfo);
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
