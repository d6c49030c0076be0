// Stand-in for the client's HeroMainPanelTipsSkin: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init, OnEnable, OnDisable (src's patch replaces them whole); BaseAwake, InitBg, BaseOnEnable, BaseOnDisable (drawing:
// the panel's mask, background and opening tween).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroMainPanelTipsSkin : BaseTipsSkin
    {
        public void Awake()
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        private void BaseAwake()
        {
        }

        private void InitBg()
        {
        }

        private void BaseOnEnable()
        {
        }

        private void BaseOnDisable()
        {
        }
    }
}
