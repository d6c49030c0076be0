// Stand-in for the client's BaseAlertPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BaseAlertPanel : BasePanel
    {
        protected AlertInfo _alertInfo;

        private void Awake()
        {
            ViewParts.Fill(this);
        }
    }
}
