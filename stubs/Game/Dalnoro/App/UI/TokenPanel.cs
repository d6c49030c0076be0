// Stand-in for the client's TokenPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its login button's name, LoginButton, is the stand-in's own (src names none).
// Left empty: OnLoginClick (src's patch replaces it whole).
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class TokenPanel : BasePanel
    {
        private UIInput _accountInputTxt;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // The login button is wired to OnLoginClick while the panel shows (src's patch replaces it: it hands the typed token to
        // ChannelManager.DispatchTokenDebug, which signs nothing in).
        public void OnDisable()
        {
            UIEventListener.Get(transform.Find("LoginButton").gameObject).onClick -= OnLoginClick;
        }

        public void OnEnable()
        {
            UIEventListener.Get(transform.Find("LoginButton").gameObject).onClick += OnLoginClick;
        }

        public void OnLoginClick(GameObject go)
        {
        }
    }
}
