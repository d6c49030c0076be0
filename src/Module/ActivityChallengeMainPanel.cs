/*
 * Hosts a challenge activity with mask-click closing turned off, through a
 * HotfixActivityUsualPanel attached to "ActivityChallengePanel". Init logs and stops on a
 * non-ActivityInfo argument. It hides this module if the activity state is End, and otherwise
 * forwards the info.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityChallengeMainPanel : IGameHotFixPanelInterface
    {
        private HotfixActivityUsualPanel _panel;

        public override void Awake()
        {
            maskClickClose = false;

            Transform trans = transform.Find("ActivityChallengePanel");
            _panel = trans.AddComponent<HotfixActivityUsualPanel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            ActivityInfo info = obj as ActivityInfo;
            if (info == null)
            {
                UnityEngine.Debug.LogError("没有配独立展示活动");
                return;
            }
            // Only the End state closes the window; other non-Open states are still forwarded to
            // the panel.
            if (ActivityManager.GetActivityOpenState(info) == ActivityOpenState.End)
            {
                UnityEngine.Debug.LogError("活动已结束");
                UIManager.HideModule(HotfixUIModuleName.ActivityChallengeMainPanel);
                return;
            }
            _panel.Init(info);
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
