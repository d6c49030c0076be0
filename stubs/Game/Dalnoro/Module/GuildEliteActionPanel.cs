// Stand-in for the client's GuildEliteActionPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (Unity messages); OnSelectChanging (src's patch replaces it whole).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildEliteActionPanel : BasePanel
    {
        private GuildSvTargetGroup _svGroup;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public bool OnSelectChanging(int index)
        {
            return default;
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }
    }
}
