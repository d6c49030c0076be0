// Stand-in for the client's BaseTipsSkin: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class BaseTipsSkin : BaseAdaptiveMaskPanel
    {
        private Coroutine _posCoroutine;

        private void Awake()
        {
            ViewParts.Fill(this);
        }
    }
}
