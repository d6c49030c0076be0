// Stand-in for the client's LabHeroChoosePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnDisable (drawing: the client's hero list of its own view).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class LabHeroChoosePanel : BasePanel
    {
        public void OnDisable()
        {
        }
    }
}
