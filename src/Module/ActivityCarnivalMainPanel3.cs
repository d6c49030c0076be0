/*
 * Hosts a HotfixActivityUsualPanel on the child named ActivityCarnivalPanel3 and hands it the
 * ActivityInfo received by Init. The mask click is set not to close the module.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityCarnivalMainPanel3 : IGameHotFixPanelInterface
    {
        private HotfixActivityUsualPanel _panel;
        
        public override void Awake()
        {
            maskClickClose = false;
            _panel = transform.Find("ActivityCarnivalPanel3").AddComponent<HotfixActivityUsualPanel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A null or non-ActivityInfo argument is logged as an error, and the inner panel is
            // not initialised.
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
