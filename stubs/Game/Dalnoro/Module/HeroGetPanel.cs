// Stand-in for the client's HeroGetPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroGetPanel : BasePanel
    {
        private HeroInfo _heroInfo;
        private UISprite _proSprite;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(System.Object obj = null, bool isResume = false)
        {
        }

        public void OnSkipGachaClik(GameObject go)
        {
        }

        public override void OnClose(GameObject go = null)
        {
            base.OnClose(go);
        }
    }
}
