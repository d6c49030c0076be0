/*
 * Module wrapper that hosts a HotfixActivityUsualPanel on the "ActivityRankPanel" child and turns
 * off closing by mask click.
 */
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;
using UnityEngine;
namespace Dalnoro.Module
{
    internal class ActivitySingleRankPanel : IGameHotFixPanelInterface
    {
        private HotfixActivityUsualPanel panel;

        public override void Awake()
        {
            maskClickClose = false;
            this.panel = (transform.Find("ActivityRankPanel") as Transform).AddComponent<HotfixActivityUsualPanel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The as-cast yields null for anything that is not an ActivityInfo, and that null is
            // still passed to the inner panel.
            ActivityInfo  info = obj as ActivityInfo;
            this.panel.Init(info);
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
