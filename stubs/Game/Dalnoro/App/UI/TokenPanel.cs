// Stand-in for the client's TokenPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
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

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnLoginClick(GameObject go)
        {
        }
    }
}
