// Stand-in for the client's SkillTipsSkin: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (src's patch replaces it whole); BaseAwake (the tips' mask on screen; src sets what it reads after it).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class SkillTipsSkin : BaseTipsSkin
    {
        private UIWidget _bg;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        private void BaseAwake()
        {
        }
    }
}
