/*
 * Hosts a shop activity with mask-click closing turned off. Awake attaches a
 * HotfixActivityUsualPanel to the "ActivityCatShopPanel" child. Init forwards the ActivityInfo to
 * it, or logs an error and leaves the panel unchanged when the argument is not an ActivityInfo.
 */
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityCatShopMainPanel : IGameHotFixPanelInterface
    {
        private HotfixActivityUsualPanel _panel;

        public override void Awake()
        {
            maskClickClose = false;

            UnityEngine.Transform trans = transform.Find("ActivityCatShopPanel");
            _panel = trans.AddComponent<HotfixActivityUsualPanel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            ActivityInfo info = obj as ActivityInfo;
            if (info == null)
            {
                UnityEngine.Debug.LogError("没有配独立展示商店活动");
                return;
            }

            _panel.Init(info);
        }

        public override void OnClose(UnityEngine.GameObject button = null)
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
