/*
 * Adds an ActivityCarnivalPanel to the child of the same name in Awake and hands each Init
 * argument to it.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class ActivityCarnivalSinglePanel : IGameHotFixPanelInterface
    {
        public ActivityCarnivalPanel panel;
        public override void Awake()
        {
            panel = transform.Find("ActivityCarnivalPanel").AddComponent<ActivityCarnivalPanel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A non-ActivityInfo argument is passed on as null, with no check here.
            panel.Init(obj as ActivityInfo);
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
