// Stand-in for the client's GuildResearchResetPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init, OnResetClick (src's patches replace them whole).
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildResearchResetPanel : BasePanel
    {
        private GuildResearchInfo _info;
        private bool _isPro;
        private UILabel _costLabel;
        private UILabel _desLabel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnResetClick(UnityEngine.GameObject go)
        {
        }
    }
}
