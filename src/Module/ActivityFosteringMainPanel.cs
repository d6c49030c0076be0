/*
 * Hosts the fostering activity as a popup: Awake turns off closing on mask click and attaches a
 * HotfixActivityUsualPanel to the "ActivityFosteringPanel" child, and Init passes the ActivityInfo
 * on to it, logging an error and stopping when the argument is not an ActivityInfo.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    public class ActivityFosteringMainPanel : IGameHotFixPanelInterface
    {
        private HotfixActivityUsualPanel _panel;
        public override void Awake()
        {
            maskClickClose = false;
            _panel = transform.Find("ActivityFosteringPanel").AddComponent<HotfixActivityUsualPanel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            ActivityInfo info = obj as ActivityInfo;
            if (info == null)
            {
                Debug.LogError("没有配独立展示商店活动");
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
