/*
 * A tip panel that closes when its mask is clicked. When opened it records a click-once key, and
 * its button opens PayPanel.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{

    public class PrivilegeDueTipsPanel : IGameHotFixPanelInterface
    {
        GameObject _goToButton;
        public override void Awake()
        {
            maskClickClose = true;
            _goToButton = transform.Find("GoToButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The key is recorded in Init, so it is set as soon as the panel is shown, even if the
            // button is never pressed.
            HotfixPlayerPrefsUtil.SetCLickOnceType("App.PrivilegeDueTips");
        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_goToButton).onClick -= OnGotoClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_goToButton).onClick += OnGotoClick;
        }

        private void OnGotoClick(GameObject go)
        {
            UIManager.ShowModule("PayPanel", 2);
        }

        public override void Start()
        {
        }
    }
}
