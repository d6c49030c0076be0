/*
 * Thin module wrapper: it sets a nearly opaque background mask and hosts a
 * HotfixActivityUsualPanel on the "ActivitySignin2Panel" child, passing it the ActivityInfo given
 * to Init.
 */
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;
using UnityEngine;
namespace Dalnoro.Module{
    internal class ActivitySignin2NewPanel : IGameHotFixPanelInterface
    {
        private ActivityInfo _activityInfo;
        /// <summary>
        /// 新活动组件
        /// </summary>
        private HotfixActivityUsualPanel _newGroup;

        public override void Awake()
        {
            maskAlpha = 0.95f;
            _newGroup = (transform.Find("ActivitySignin2Panel") as Transform).AddComponent<HotfixActivityUsualPanel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj != null)
            {
                // Any argument that is not an ActivityInfo is ignored, so the inner panel keeps
                // its earlier state.
                if (obj is ActivityInfo)
                {
                    _activityInfo = obj as ActivityInfo;
                    _newGroup.Init(_activityInfo);
                }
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
