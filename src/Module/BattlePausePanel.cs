/*
 * Pause overlay for battle. Its one button resumes the time scale and then hides this module; the
 * click handler is attached in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class BattlePausePanel : IGameHotFixPanelInterface
    {
        private GameObject playBtn;

        public override void Awake()
        {
            playBtn = transform.Find("PlayButton").gameObject;
            // Clears the inherited maskClickClose flag, which leaves the play button as the only
            // way of dismissing the panel that this class sets up.
            maskClickClose = false;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(playBtn).onClick -= OnClickPlayButton;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(playBtn).onClick += OnClickPlayButton;
        }

        public override void Start()
        {
        }

        void OnClickPlayButton(GameObject go)
        {
            TimeScaleManager.Resume();
            UIManager.HideModule((HotfixUIModuleName.BattlePausePanel));
        }
    }
}
