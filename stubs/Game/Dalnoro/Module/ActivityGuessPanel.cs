// Stand-in for the client's ActivityGuessPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnDisable (the client's own event hooks and effects: src's patch reads nothing it sets).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityGuessPanel : BasePanel
    {
        public void OnDisable()
        {
        }
    }
}
