// Stand-in for the client's HeroGetPanel: a UI panel; its parts are filled on Awake, Init keeps the hero got, and its patched methods have plain bodies.
// Left empty: OnSkipGachaClik (src's patch replaces it whole).
// _skipGachaButton is the stand-in's own name (src names none).
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroGetPanel : BasePanel
    {
        private HeroInfo _heroInfo;
        private UISprite _proSprite;
        private GameObject _skipGachaButton;

        // The prefab's parts; the skip button skips the draw.
        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_skipGachaButton).onClick += OnSkipGachaClik;
        }

        // Opened with a hero or a list of heroes got; shows the first.
        public override void Init(System.Object obj = null, bool isResume = false)
        {
            List<HeroInfo> list = obj as List<HeroInfo>;
            _heroInfo = list != null && list.Count > 0 ? list[0] : obj as HeroInfo;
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
