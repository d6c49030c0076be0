// Stand-in for the client's GuildResearchPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init, OnEnable, OnDisable (src's patches replace them whole); BaseAwake, BaseOnEnable, BaseOnDisable (the base panel's own steps: drawing).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildResearchPanel : BasePanel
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

        private void BaseOnEnable()
        {
        }

        private void BaseOnDisable()
        {
        }
    }
}
