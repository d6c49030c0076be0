// Stand-in for the client's GuildHallPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// While shown its elite action button opens GuildEliteActionPanel (as src's elite fight goes back to the hall and it).
// Left empty: Init (drawing).
using Dalnoro.App.Loader;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildHallPanel : BasePanel
    {
        private GameObject _closeButton;
        private UIDynamicLoader _bgLoader;
        private GuildInfoGroup _infoGroup;
        private UIGrid _buttonGrid;
        private ToggleButton _signInButton;
        private GameObject _eliteActionButton;
        private GameObject _storeButton;
        private GameObject _helpButton;
        private PreviewLoad _bgLoad;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnEnable()
        {
            UIEventListener.Get(_eliteActionButton).onClick += OnEliteActionClick;
        }

        public void OnDisable()
        {
            UIEventListener.Get(_eliteActionButton).onClick -= OnEliteActionClick;
        }

        private void OnEliteActionClick(GameObject go)
        {
            UIManager.ShowModule("GuildEliteActionPanel");
        }

        // Shows the red dot of the notify type on the object, as the client's notify widget does.
        private void AddRedPoint(GameObject go, int type, int x, int y)
        {
            NotifyInfo.Show("NotifyRoundTip", type + name, go, type, x, y);
        }
    }
}
